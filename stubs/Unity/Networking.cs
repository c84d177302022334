// Stand-in for the Unity engine (namespace UnityEngine.Networking): a web request sent for real
// through System.Net.Http, which a coroutine yields until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        private static readonly HttpClient client = new HttpClient();
        private readonly string url;
        private readonly string method;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public AsyncOperation SendWebRequest() => new AsyncOperation { task = Send() };

        /// <summary>
        /// A 2xx answer is Success; any other answer a ProtocolError, with its body still read; no
        /// answer at all a ConnectionError.
        /// </summary>
        private async Task Send()
        {
            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data);
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value)) request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            try
            {
                HttpResponseMessage response = await client.SendAsync(request);
                if (downloadHandler != null) downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    result = Result.Success;
                }
                else
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host: " + e.Message;
            }
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Dispose frees the request's native resources
        /// and, by default, its upload and download handlers.
        /// </summary>
        public void Dispose() { }
    }

    public class UploadHandlerRaw
    {
        internal readonly byte[] data;
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandlerBuffer
    {
        public string text { get; internal set; }
    }
}
