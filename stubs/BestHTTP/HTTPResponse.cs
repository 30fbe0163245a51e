// A small working replacement of the BestHTTP library: the answer to a request.
using System;
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
        {
            StatusCode = statusCode;
            Message = message ?? string.Empty;
            Data = data ?? Array.Empty<byte>();
            Headers = new Dictionary<string, List<string>>();
            if (headers != null)
            {
                foreach (var pair in headers)
                {
                    foreach (var value in pair.Value) AddHeader(pair.Key, value);
                }
            }
        }

        /// <summary>The HTTP status code, e.g. 200.</summary>
        public int StatusCode { get; private set; }

        /// <summary>The reason phrase of the status line, e.g. "OK".</summary>
        public string Message { get; private set; }

        /// <summary>True for a 2xx status code.</summary>
        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        /// <summary>The body's bytes (empty, never null, when there was no body).</summary>
        public byte[] Data { get; private set; }

        private string m_Text;

        /// <summary>The body as UTF-8 text.</summary>
        public string DataAsText
        {
            get
            {
                if (m_Text == null) m_Text = Data.Length == 0 ? string.Empty : Encoding.UTF8.GetString(Data);
                return m_Text;
            }
        }

        /// <summary>Response headers (content headers included); keys in lower case, as BestHTTP keeps them.</summary>
        public Dictionary<string, List<string>> Headers { get; private set; }

        internal void AddHeader(string name, string value)
        {
            string key = name.ToLowerInvariant();
            List<string> values;
            if (!Headers.TryGetValue(key, out values))
            {
                values = new List<string>();
                Headers[key] = values;
            }
            values.Add(value);
        }

        /// <summary>All values of a header (name in any case), or null when there is none.</summary>
        public List<string> GetHeaderValues(string name)
        {
            List<string> values;
            return name != null && Headers.TryGetValue(name.ToLowerInvariant(), out values) && values.Count > 0 ? values : null;
        }

        /// <summary>The first value of a header (name in any case), or null when there is none.</summary>
        public string GetFirstHeaderValue(string name)
        {
            var values = GetHeaderValues(name);
            return values == null ? null : values[0];
        }

        public bool HasHeader(string name)
        {
            return GetHeaderValues(name) != null;
        }
    }
}
