using BestHTTP;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ServerResponse
    {
        public ServerResponse() { }

        /// <summary>
        /// Used when no reply arrived: SoftError false, status RequestTimeout, no data.
        /// </summary>
        public ServerResponse(string url)
        {
            SoftError = false;
            Status = StatusCode.RequestTimeout;
            Data = null;
            Message = "Timeout on " + url + " Not retrieved";
        }

        public ServerResponse(WWW request)
        {
            string error = request.error;
            // SoftError is true when the transport reported no error, even if the server reports a
            // logical failure in the body.
            SoftError = string.IsNullOrEmpty(error);

            if (SoftError)
            {
                Debug.Log("Request return with data: " + request.text);

                // The body must be JSON with "message", "status" and "data"; the numeric "status"
                // is mapped to StatusCode.
                JsonObject json = request.text.ParseJson();
                Message = json["message"].String;
                Status = json["status"].Int.ToEnum<StatusCode>();
                Data = json["data"];
            }
            else
            {
                Debug.LogError("Request returned with error: " + error);

                // Expects the error to start with a three-digit code and one separator. Example:
                // "404 Not Found" gives status from "404" and message "Not Found". Errors shorter
                // than four characters, or any failed conversion, fall into the catch.
                try
                {
                    Status = error.Substring(0, 3).ToEnum<StatusCode>();
                    Message = error.Substring(4, error.Length - 4);
                }
                catch
                {
                    Status = StatusCode.Unknown;
                    Message = error;
                }

                Data = null;
            }
        }

        /// <summary>
        /// Returns true when we got data, even if those data are invalid (login failed e.g.)
        /// False if a code or network exception occured.
        /// </summary>
        public bool SoftError { get; protected set; }

        /// <summary>
        /// A cumulation of http codes (kind of) and internal server codes.
        /// The internal codes are used for error management, those recv when a soft error
        /// occured.
        /// </summary>
        public StatusCode Status { get; protected set; }

        /// <summary>
        /// Grabs the message sent with this response.
        /// Used if there was an error.
        /// </summary>
        public string Message { get; protected set; }

        /// <summary>
        /// Returns the data (wether its corrupt or not). Usually when a soft/logic error
        /// happens, this will hold some information (json format). When a network/code exception
        /// occured, data will be null.
        /// </summary>
        public JsonObject Data { get; protected set; }
    }
}
