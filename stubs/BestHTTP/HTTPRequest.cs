// A small working replacement of the BestHTTP library: an HTTP request sent for real with
// System.Net.Http. It honours the method, headers, form fields (url-encoded) or raw data,
// Timeout, ConnectTimeout and Abort, and calls its callback exactly once, on the engine's main
// thread (queued with UnityEngine.Engine.RunOnMainThread, so it runs inside the next frame of
// UnityEngine.Engine.Step). On a timeout, a network error or an abort the response is null and
// State and Exception say why.
//
// Host map: the environment variable MMAF_HOST_MAP, read on each Send, is a comma-separated list
// "host=address:port" (e.g. "api.fight-server.example=127.0.0.1:5080,www.google.com=127.0.0.1:5080").
// A request whose host is listed goes over plain http to that address with the same path and
// query (its Host header stays the original host); any other host is sent as is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public class HTTPRequest
    {
        /// <summary>The environment variable that maps hosts to addresses on this machine.</summary>
        public const string HostMapVariable = UnityEngine.Engine.HostMapVariable;

        private static readonly HttpRequestOptionsKey<TimeSpan> ConnectTimeoutKey = new HttpRequestOptionsKey<TimeSpan>("BestHTTP.ConnectTimeout");
        private static readonly HttpRequestOptionsKey<StrongBox<bool>> ConnectTimedOutKey = new HttpRequestOptionsKey<StrongBox<bool>>("BestHTTP.ConnectTimedOut");
        private static readonly HttpClient s_Client = CreateClient();

        private readonly List<KeyValuePair<string, List<string>>> m_Headers = new List<KeyValuePair<string, List<string>>>();
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        private byte[] m_FormData;
        private string m_FormContentType;
        private CancellationTokenSource m_Abort;
        private int m_Completed;
        private readonly object m_Lock = new object();

        #region Construct
        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
            MethodType = methodType;
            Callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
            State = HTTPRequestStates.Initial;
        }
        #endregion

        #region Properties
        /// <summary>The address as the caller gave it (before any host mapping).</summary>
        public Uri Uri { get; private set; }

        /// <summary>The address actually requested (after host mapping); null before Send.</summary>
        public Uri CurrentUri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        /// <summary>The whole request's time limit (BestHTTP's default: 60 s).</summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>The time limit to open the connection (BestHTTP's default: 20 s).</summary>
        public TimeSpan ConnectTimeout { get; set; }

        /// <summary>Bytes sent as the body instead of the form fields, when set.</summary>
        public byte[] RawData { get; set; }

        public HTTPRequestStates State { get; private set; }

        /// <summary>Why a request ended without a response: TimeoutException on a timeout, the
        /// SocketException of a refused or lost connection, or another exception.</summary>
        public Exception Exception { get; private set; }

        /// <summary>The response once finished (null on a timeout, an error or an abort).</summary>
        public HTTPResponse Response { get; private set; }

        public object Tag { get; set; }

        public bool IsDone
        {
            get { return Volatile.Read(ref m_Completed) != 0; }
        }
        #endregion

        #region Headers and fields
        /// <summary>Adds a value to a header (a header may have several values).</summary>
        public void AddHeader(string name, string value)
        {
            foreach (var pair in m_Headers)
            {
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    pair.Value.Add(value);
                    return;
                }
            }
            m_Headers.Add(new KeyValuePair<string, List<string>>(name, new List<string> { value }));
        }

        /// <summary>Sets a header to this one value, replacing any it had.</summary>
        public void SetHeader(string name, string value)
        {
            RemoveHeader(name);
            m_Headers.Add(new KeyValuePair<string, List<string>>(name, new List<string> { value }));
        }

        public bool RemoveHeader(string name)
        {
            return m_Headers.RemoveAll(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        public bool HasHeader(string name)
        {
            return m_Headers.Any(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
        }

        public string GetFirstHeaderValue(string name)
        {
            var pair = m_Headers.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
            return pair.Value != null && pair.Value.Count > 0 ? pair.Value[0] : null;
        }

        /// <summary>Adds a form field: the body becomes application/x-www-form-urlencoded.</summary>
        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// <summary>Takes the fields of a Unity WWWForm (its encoded "data" and "headers", as in Unity).</summary>
        public void SetFields(UnityEngine.WWWForm wwwForm)
        {
            if (wwwForm == null) return;
            m_FormData = wwwForm.data;
            string contentType;
            m_FormContentType = wwwForm.headers != null && wwwForm.headers.TryGetValue("Content-Type", out contentType) ? contentType : null;
        }
        #endregion

        #region Send and abort
        /// <summary>Sends the request; the callback comes later, in a frame of the engine's loop.</summary>
        public HTTPRequest Send()
        {
            if (State != HTTPRequestStates.Initial) throw new InvalidOperationException("This request was already sent.");
            State = HTTPRequestStates.Queued;
            CurrentUri = UnityEngine.Engine.MapHost(Uri);
            m_Abort = new CancellationTokenSource();
            HttpRequestMessage message;
            try
            {
                message = BuildMessage();
            }
            catch (Exception e)
            {
                Complete(HTTPRequestStates.Error, null, e);
                return this;
            }
            _ = Task.Run(() => RunAsync(message));
            return this;
        }

        /// <summary>Stops a request in flight: the callback runs once, with a null response and State Aborted.</summary>
        public void Abort()
        {
            lock (m_Lock)
            {
                if (Interlocked.CompareExchange(ref m_Completed, 1, 0) != 0) return;
                State = HTTPRequestStates.Aborted;
                Exception = null;
            }
            try { m_Abort?.Cancel(); } catch (ObjectDisposedException) { }
            QueueCallback(null);
        }

        private async Task RunAsync(HttpRequestMessage message)
        {
            var connectTimedOut = new StrongBox<bool>(false);
            message.Options.Set(ConnectTimeoutKey, Positive(ConnectTimeout));
            message.Options.Set(ConnectTimedOutKey, connectTimedOut);
            using (var timeout = new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, m_Abort.Token))
            {
                if (Timeout > TimeSpan.Zero) timeout.CancelAfter(Timeout);
                try
                {
                    lock (m_Lock)
                    {
                        if (!IsDone) State = HTTPRequestStates.Processing;
                    }
                    using (var answer = await s_Client.SendAsync(message, HttpCompletionOption.ResponseContentRead, linked.Token).ConfigureAwait(false))
                    {
                        byte[] data = await answer.Content.ReadAsByteArrayAsync(linked.Token).ConfigureAwait(false);
                        var headers = new Dictionary<string, List<string>>();
                        foreach (var h in answer.Headers) headers[h.Key] = h.Value.ToList();
                        foreach (var h in answer.Content.Headers) headers[h.Key] = h.Value.ToList();
                        var response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data, headers);
                        Complete(HTTPRequestStates.Finished, response, null);
                    }
                }
                catch (Exception e) when (m_Abort.IsCancellationRequested)
                {
                    // Abort already ended it (and queued the callback).
                    GC.KeepAlive(e);
                }
                catch (Exception e) when (timeout.IsCancellationRequested || connectTimedOut.Value || IsTimeout(e))
                {
                    var state = connectTimedOut.Value ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.TimedOut;
                    Complete(state, null, new TimeoutException((state == HTTPRequestStates.TimedOut ? "Request timed out: " : "Connection timed out: ") + Uri, e));
                }
                catch (Exception e)
                {
                    Complete(HTTPRequestStates.Error, null, Unwrap(e));
                }
                finally
                {
                    message.Dispose();
                }
            }
        }

        private void Complete(HTTPRequestStates state, HTTPResponse response, Exception exception)
        {
            if (Interlocked.CompareExchange(ref m_Completed, 1, 0) != 0) return;
            QueueCallback(() =>
            {
                if (exception != null)
                {
                    UnityEngine.Debug.Log("[BestHTTP] " + MethodType + " " + Uri + " ended " + state + ": " + exception.Message);
                }
                State = state;
                Response = response;
                Exception = exception;
            });
        }

        private void QueueCallback(Action before)
        {
            UnityEngine.Engine.RunOnMainThread(() =>
            {
                before?.Invoke();
                Callback?.Invoke(this, Response);
            });
        }

        private static bool IsTimeout(Exception e)
        {
            for (Exception x = e; x != null; x = x.InnerException)
            {
                if (x is TimeoutException) return true;
            }
            return false;
        }

        private static Exception Unwrap(Exception e)
        {
            for (Exception x = e; x != null; x = x.InnerException)
            {
                if (x is SocketException) return x;
            }
            return e is HttpRequestException && e.InnerException != null ? e.InnerException : e;
        }

        private static TimeSpan Positive(TimeSpan t)
        {
            return t > TimeSpan.Zero ? t : System.Threading.Timeout.InfiniteTimeSpan;
        }
        #endregion

        #region Building
        private HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodName(MethodType)), CurrentUri);
            if (!ReferenceEquals(CurrentUri, Uri))
            {
                // A mapped host keeps its original Host header.
                message.Headers.Host = Uri.IsDefaultPort ? Uri.Host : Uri.Authority;
            }

            HttpContent content = null;
            if (RawData != null)
            {
                content = new ByteArrayContent(RawData);
            }
            else if (m_FormData != null)
            {
                content = new ByteArrayContent(m_FormData);
                content.Headers.TryAddWithoutValidation("Content-Type", m_FormContentType ?? "application/x-www-form-urlencoded");
            }
            else if (m_Fields.Count > 0)
            {
                var body = new StringBuilder();
                foreach (var field in m_Fields)
                {
                    if (body.Length > 0) body.Append('&');
                    body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value));
                }
                content = new ByteArrayContent(Encoding.UTF8.GetBytes(body.ToString()));
                content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            else if (MethodType == HTTPMethods.Post || MethodType == HTTPMethods.Put || MethodType == HTTPMethods.Patch || MethodType == HTTPMethods.Merge)
            {
                content = new ByteArrayContent(Array.Empty<byte>());
            }

            foreach (var pair in m_Headers)
            {
                bool isContent = pair.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase);
                if (isContent && content != null)
                {
                    content.Headers.Remove(pair.Key);
                    content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }
                else if (!isContent)
                {
                    if (string.Equals(pair.Key, "Host", StringComparison.OrdinalIgnoreCase)) message.Headers.Host = pair.Value[0];
                    else message.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }
            }
            message.Content = content;
            return message;
        }

        private static string MethodName(HTTPMethods method)
        {
            switch (method)
            {
                case HTTPMethods.Get: return "GET";
                case HTTPMethods.Head: return "HEAD";
                case HTTPMethods.Post: return "POST";
                case HTTPMethods.Put: return "PUT";
                case HTTPMethods.Delete: return "DELETE";
                case HTTPMethods.Patch: return "PATCH";
                case HTTPMethods.Merge: return "MERGE";
                case HTTPMethods.Options: return "OPTIONS";
                default: return method.ToString().ToUpperInvariant();
            }
        }

        private static HttpClient CreateClient()
        {
            var handler = new SocketsHttpHandler
            {
                AllowAutoRedirect = true,
                UseCookies = false,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                PooledConnectionLifetime = TimeSpan.FromMinutes(2),
                ConnectCallback = ConnectAsync,
            };
            return new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        /// <summary>Opens the connection within the request's ConnectTimeout (a miss is marked as a connection timeout).</summary>
        private static async ValueTask<System.IO.Stream> ConnectAsync(SocketsHttpConnectionContext context, CancellationToken token)
        {
            TimeSpan limit;
            if (!context.InitialRequestMessage.Options.TryGetValue(ConnectTimeoutKey, out limit)) limit = System.Threading.Timeout.InfiniteTimeSpan;
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            try
            {
                using (var connect = CancellationTokenSource.CreateLinkedTokenSource(token))
                {
                    if (limit != System.Threading.Timeout.InfiniteTimeSpan) connect.CancelAfter(limit);
                    try
                    {
                        await socket.ConnectAsync(context.DnsEndPoint, connect.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException) when (!token.IsCancellationRequested)
                    {
                        StrongBox<bool> timedOut;
                        if (context.InitialRequestMessage.Options.TryGetValue(ConnectTimedOutKey, out timedOut)) timedOut.Value = true;
                        throw new TimeoutException("Connection timed out: " + context.DnsEndPoint);
                    }
                }
                return new NetworkStream(socket, ownsSocket: true);
            }
            catch
            {
                socket.Dispose();
                throw;
            }
        }
        #endregion
    }
}
