using BestHTTP;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Wraps one HTTP request with success and fail callbacks. A builder method creates the
    /// request, SetRequest stores it, and Send sends it. HandleOutput runs on completion, and each
    /// of its paths ends in Stop, which removes this nugget from the server's list.
    /// </summary>
    public class TempNugget
    {
        /// <summary>
        /// Response headers are looked up by this exact lowercase key.
        /// </summary>
        private const string PoweredBy = "x-powered-by";

        #region Properties
        public CallType Type { get; protected set; }

        public HTTPRequest RequestToSend { get; private set; }

        /// <summary>
        /// Decides whether Fail runs for aborts, timeouts and socket exceptions. Other exceptions
        /// call Fail regardless.
        /// </summary>
        public bool FailOnException { get; private set; }

        public Action<HTTPResponse> Success { get; protected set; }

        public Action Fail { get; protected set; }

        /// <summary>
        /// Subclasses return false to keep the network icon showing after the response.
        /// </summary>
        public virtual bool DisableIcon
        {
            get { return true; }
        }
        #endregion
        
        #region Construct
        /// <summary>
        /// failOnException defaults to true.
        /// </summary>
        public TempNugget(CallType type, Action<HTTPResponse> callback, Action fail, bool failOnException = true)
        {
            Type = type;
            Success = callback;
            Fail = fail;
            FailOnException = failOnException;
        }
        #endregion

        #region Http Protocol
        /// <summary>
        /// Create the standard HTTP request with the standard headers
        /// </summary>
        public HTTPRequest Request(HTTPMethods method, string url)
        {
            // Every request built here reports back through HandleOutput of this nugget.
            HTTPRequest request = new HTTPRequest(new Uri(url), method, HandleOutput);

            //Add the username to the Http Header if possible
            if (GameState.User != null && GameState.User.Network.LoggedIn)
            {
                // User-Agent carries the user name only while logged in.
                request.AddHeader("User-Agent", GameState.User.Name);
            }


            return request;
        }

        /// <summary>
        /// Creates a standard HTTP Request using the a WWW Form as data.
        /// Useful for POST's and UPDATE.
        /// </summary>
        public HTTPRequest Request(HTTPMethods method, string url, WWWForm form)
        {
            // Request already sets User-Agent. SetHeader after SetFields overwrites it instead of
            // adding a second value.
            HTTPRequest request = Request(method, url);
            request.SetFields(form);
            
            if (GameState.User != null && GameState.User.Network.LoggedIn) {
                request.SetHeader("User-Agent", GameState.User.Name);
            }

            return request;
        }

        public virtual HTTPRequest AddTimeout(HTTPRequest request, float timeOut)
        {
            // A zero or negative timeout leaves the library's defaults in place. Otherwise the
            // same value is used for both connecting and the whole request.
            if (timeOut > 0)
            {
                request.Timeout = TimeSpan.FromSeconds(timeOut);
                request.ConnectTimeout = TimeSpan.FromSeconds(timeOut);
            }

            return request;
        }

        public HTTPRequest Head(string url, float timeOut = 30)
        {
            HTTPRequest request = Request(HTTPMethods.Head, url);

            request = AddTimeout(request, timeOut);

            return request;
        }

        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Get(string url, float timeOut = 30, bool accessToken = true)
        {
            HTTPRequest request = Request(HTTPMethods.Get, url);

            // Get skips an empty token, while the Post, Put, Delete and Lock builders add the
            // header whenever accessToken is true.
            if (accessToken && !string.IsNullOrEmpty(GameState.User.Network.AccessToken))
            {
                request.AddHeader("X-API-Key", GameState.User.Network.AccessToken);
            }

            request = AddTimeout(request, timeOut);

            return request;
        }

        /// <summary>
        /// Static keys for Gets, bypasses the client forced request
        /// </summary>
        public HTTPRequest Get(string url, List<string> keys, float timeOut = 30, bool accessToken = true)
        {
            HTTPRequest request = Get(url, timeOut, accessToken);

            // Keys are sent as one comma-separated header value.
            request.AddHeader("X-Filter", LinkKeys(keys));

            return request;
        }

        /// <summary>
        /// Static keys for Gets, bypasses the client forced request
        /// </summary>
        public HTTPRequest Get(string url, List<string> keys, string value, float timeOut = 30, bool accessToken = true)
        {
            // Null or empty keys send no X-Filter header. X-Search is always added.
            HTTPRequest request = (keys !=  null && keys.Count > 0) ? Get(url, keys, timeOut, accessToken) : Get(url, timeOut, accessToken);
            request.AddHeader("X-Search", value);

            return request;
        }

        /// <summary>
        /// Sends a Get, with a custom header
        /// Used for legacy headers currently
        /// </summary>
        public HTTPRequest Get(string url, string header, string headerValue, float timeOut = 30, bool accessToken = true)
        {
            HTTPRequest request = Get(url, timeOut, accessToken);

            request.AddHeader(header, headerValue);

            return request;
        }

        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Post(string url, float timeOut = 60, bool accessToken = true)
        {
            HTTPRequest request = Request(HTTPMethods.Post, url);

            if (accessToken)
            {
                request.AddHeader("X-API-Key", GameState.User.Network.AccessToken);
            }

            request = AddTimeout(request, timeOut);

            return request;
        }

        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Post(string url, WWWForm form, float timeOut = 60, bool accessToken = true)
        {
            HTTPRequest request = Request(HTTPMethods.Post, url, form);

            if (accessToken)
            {
                request.AddHeader("X-API-Key", GameState.User.Network.AccessToken);
            }

            request = AddTimeout(request, timeOut);

            return request;
        }

        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Post(string url, WWWForm form, List<string> keys, float timeOut = 60, bool accessToken = true)
        {
            HTTPRequest request = Post(url, form, timeOut, accessToken);

            request.AddHeader("X-Filter", LinkKeys(keys));

            return request;
        }

        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Put(string url, WWWForm form, float timeOut = 60, bool accessToken = true)
        {
            HTTPRequest request = Request(HTTPMethods.Put, url, form);

            if (accessToken)
            {
                request.AddHeader("X-API-Key", GameState.User.Network.AccessToken);
            }

            request = AddTimeout(request, timeOut);

            return request;
        }
        
        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Merge(string url, WWWForm form, float timeOut = 60, bool accessToken = true)
        {
            // Merge is a PUT marked with an X-Merge header of "true".
            HTTPRequest request = Put(url, form, timeOut, accessToken);

            request.AddHeader("X-Merge", "true");

            return request;
        }

        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Delete(string url, float timeOut = 60, bool accessToken = true)
        {
            HTTPRequest request = Request(HTTPMethods.Delete, url);

            if (accessToken)
            {
                request.AddHeader("X-API-Key", GameState.User.Network.AccessToken);
            }

            request = AddTimeout(request, timeOut);

            return request;
        }

        /// <summary>
        /// Use accessToken for the Api access, remove for server or login side access
        /// </summary>
        public HTTPRequest Lock(string url, float timeOut = 60, bool accessToken = true)
        {
            // Lock sends a PUT without a form or extra header, so only the URL tells it apart from
            // other PUTs.
            HTTPRequest request = Request(HTTPMethods.Put, url);

            if (accessToken)
            {
                request.AddHeader("X-API-Key", GameState.User.Network.AccessToken);
            }

            request = AddTimeout(request, timeOut);

            return request;
        }
        #endregion

        #region Standard Castings
        /// <summary>
        /// Joins keys with commas. Example: ["id", "name"] gives "id,name"; an empty list gives an
        /// empty string; ["", "b"] gives "b".
        /// </summary>
        public string LinkKeys(List<string> keys)
        {
            string filter = string.Empty;

            for (int i = 0; i < keys.Count; i++)
            {
                if (filter != string.Empty)
                {
                    filter += ",";
                }


                filter += keys[i];
            }

            return filter;
        }

        /// <summary>
        /// Must be called after all external add on requests and header concats
        /// </summary>
        public void SetRequest(HTTPRequest request)
        {
            // Send, Stop and HandleOutput all read RequestToSend, so this must run before Send.
            RequestToSend = request;
        }

        public void Send()
        {
            if (Kimura.AllowLogs)
            {
                Debug.Log("SENDING REQUEST ~~~ Url: " + RequestToSend.Uri +"\n Setting timeout : " + RequestToSend.Timeout.TotalSeconds);
            }

            RequestToSend.Send();
        }
        #endregion

        /// <summary>
        /// Handles the output used type specific stuff first, then asset wide
        /// </summary>
        private void HandleOutput(HTTPRequest request, HTTPResponse response)
        {
            if (this != null)
            {
                ///Unlock the server if it is still alive
                if (CanvasSingleton<Server>.IsAlive)
                {
                    CanvasSingleton<Server>.Instance.ToggleMasterLock(false);

                    if (DisableIcon)
                    {
                        CanvasSingleton<Server>.Instance.ToggleNetworkIcon(false);
                    }
                }

                // No response and no exception means the request was aborted. Fail runs only when
                // FailOnException is true.
                if (response == null && request.Exception == null)
                {
                    ///No response and no exception (aborted), so call the Fail if Fail on Exception is true
                    if (FailOnException)
                    {
                        Fail.AttemptInvoke();
                    }


                    if (this != null)
                    {
                        Stop();
                        return;
                    }
                }


                ///If we have a fail on exception set to false, and we had an exception
                ///Then we juse finish this and report it
                ///But we also can check timeout or other exceptions and log them
                if (request.Exception == null)
                {
                    ///Grab the powered by and set it to the indicator
                    if (response.Headers != null && response.Headers.ContainsKey(PoweredBy))
                    {
                        List<string> values = response.Headers[PoweredBy];

                        //Set the powered by indicator
                        if (values.Count > 0)
                        {
                            // The first x-powered-by value is shown as the server name.
                            CanvasSingleton<Server>.Instance.SetServerName(values[0]);
                        }
                    }

                    if (Kimura.AllowLogs)
                    {
                        string text = "Null Text";

                        if (response.Message != null)
                        {
                            text = response.DataAsText;
                        }

                        Debug.Log("RECIEVED RESPONSE  ~~~ Status: " + response.StatusCode + " ~ Url: " + RequestToSend.Uri + "\n### Message: " + text);
                    }

                    // During maintenance, when Kimura.Allow is set, Success is held back until the
                    // dialog's primary or close button is pressed. Both buttons destroy the dialog
                    // and then pass the same response. Stop still runs right away, so that later
                    // callback must not depend on this nugget being in the server's list.
                    if (response.StatusCode.ToEnum<StatusCode>() == StatusCode.Maintenance && Kimura.Allow)
                    {
                        CanvasSingleton<Server>.Instance.StartMaintenance();
                        PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                        Dialog dialog = CanvasSingleton<Dialogger>.Instance.Info();
                        dialog.SetTitle("server-maintenance");
                        dialog.SetText("server-maintenance");
                        dialog.BtnPrimary += () => { CanvasSingleton<Dialogger>.Instance.DestroyDialog(null); Success.AttemptInvoke(response); };
                        dialog.BtnClose += () => { CanvasSingleton<Dialogger>.Instance.DestroyDialog(null); Success.AttemptInvoke(response); };
                    }
                    else
                    {
                        ///Process actual data
                        Success.AttemptInvoke(response);

                        if (Type == CallType.Connection)
                        {
                            Stop();
                            return;
                        }
                    }
                }
                else
                {
                    Exception exception = request.Exception;

                    ///Handle time out standardly (should be used as a common basis), then
                    ///Allow custom things to be handled seperately/wherever
                    if (exception is TimeoutException)
                    {
                        ///GET TIMEOUT
                        MMAFAnalytics.Instance.ServerTimeout("URL : " + request.Uri + " At: " + Game.Time + " on : " + Game.Version);
                        // Timeouts are reported to analytics, logged, and mark the connection as
                        // lost. Fail then runs only when FailOnException is true.
                        Kimura.Instance.Log(1, "server-timeout", true, true, true);
                        Kimura.Instance.Log(1, "URL : " + request.Uri, true, false, false);
                        CanvasSingleton<Server>.Instance.ToggleConnection(false);

                        ///Call the custom non service Fail
                        if (FailOnException)
                        {
                            Fail.AttemptInvoke();
                        }
                    }
                    else
                    {
                        ///Socket exceptions like lost connection or temporary outage skip the direct Fail
                        if (!(exception is SocketException))
                        {
                            ///Call the custom non service Fail
                            Debug.LogError("Exception : " + exception.ToString());
                            // Exceptions other than socket exceptions call Fail regardless of
                            // FailOnException.
                            Fail.AttemptInvoke();
                        }

                        Kimura.Instance.Log(1, "server-output-exception", true, true, true);

                        // Socket exceptions call Fail only when FailOnException is true, so each
                        // branch calls Fail at most once.
                        if (FailOnException && exception is SocketException)
                        {
                            Fail.AttemptInvoke();
                        }
                    }
                }

                Stop();
            }
        }

        public void Stop()
        {
            // Relies on HTTPRequestStates ordering every active state before Finished.
            if (RequestToSend.State < HTTPRequestStates.Finished)
            {
                RequestToSend.Abort();
            }

            if (CanvasSingleton<Server>.IsAlive && this != null)
            {
                CanvasSingleton<Server>.Instance.Nuggets.Remove(this);
            }
        }
    }
}
