// Stands in for UnityEngine.Networking.UnityWebRequest and its handlers (Unity engine): the exchange is handed on to System.Net.Http.HttpClient and runs in the background; the AsyncOperation it answers finishes when the exchange ends.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        /// <summary>
        /// Every request here gives up after 30 seconds, or 10 seconds while connecting, unlike
        /// Unity, where a request has no time limit until its timeout is set.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(10) }) { Timeout = TimeSpan.FromSeconds(30) };

        // The background exchange writes the results under this lock; the game reads them under it.
        private readonly object gate = new object();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private AsyncOperation operation;
        private bool done;
        private bool networkError;
        private long code;
        private string errorText;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool isDone
        {
            get { lock (gate) { return done; } }
        }

        public bool isNetworkError
        {
            get { lock (gate) { return networkError; } }
        }

        public bool isHttpError
        {
            get { lock (gate) { return !networkError && code >= 400; } }
        }

        public string error
        {
            get { lock (gate) { return errorText; } }
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent");
            }
            operation = new AsyncOperation();
            Task.Run(Exchange);
            return operation;
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        private async Task Exchange()
        {
            bool failed = false;
            long status = 0;
            string message = null;
            byte[] body = null;
            try
            {
                using (HttpRequestMessage request = BuildMessage())
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    status = (long)response.StatusCode;
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (status >= 400)
                    {
                        message = "HTTP/1.1 " + status + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failed = true;
                // Any failure other than a timed-out request is reported as a failed connection
                // here, whereas Unity gives separate errors, such as for a host name it cannot
                // resolve.
                message = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            lock (gate)
            {
                networkError = failed;
                code = status;
                errorText = message;
                if (downloadHandler != null && body != null)
                {
                    downloadHandler.Receive(body);
                }
                done = true;
                // Runs on the exchange's thread: the operation's completed event is raised there.
                operation.Finish();
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }
    }

    public class DownloadHandler
    {
        private byte[] received;

        public string text
        {
            // This stub always decodes the bytes as UTF-8, whereas Unity uses the charset named in
            // the response's Content-Type when there is one.
            get { return received == null ? null : System.Text.Encoding.UTF8.GetString(received); }
        }

        internal void Receive(byte[] bytes)
        {
            received = bytes;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
