// Stand-in for UnityEngine.WWW, WWWForm and UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP requests, done when made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    internal static class Http
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        // Sends synchronously; a request that never reaches a server answers code 0 and the reason as its error.
        internal static (long code, byte[] body, string error) Send(string method, string url, byte[] body, string contentType, IDictionary headers)
        {
            try
            {
                // This machine has no network beyond itself: a request for another host is never sent.
                if (!new Uri(url).IsLoopback)
                {
                    return (0, new byte[0], "Cannot resolve destination host");
                }
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                    request.Content.Headers.ContentType = contentType != null ? new MediaTypeHeaderValue(contentType) : null;
                }
                foreach (DictionaryEntry h in headers ?? new Hashtable())
                {
                    if (request.Content != null && string.Equals((string)h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse((string)h.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation((string)h.Key, h.Value?.ToString());
                    }
                }
                using var response = s_client.Send(request);
                var stream = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(stream);
                return ((long)response.StatusCode, stream.ToArray(), response.IsSuccessStatusCode ? null : $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}");
            }
            catch (Exception e)
            {
                return (0, new byte[0], e.InnerException?.Message ?? e.Message);
            }
        }

        internal const string FormType = "application/x-www-form-urlencoded";

        internal static byte[] Form(IEnumerable<KeyValuePair<string, string>> fields) =>
            Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Http.Form(m_fields);
    }

    public class WWW : CustomYieldInstruction
    {
        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, null)
        {
        }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            (_, bytes, error) = Http.Send(postData != null ? "POST" : "GET", url, postData, Http.FormType, headers);
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone => true;
        public override bool keepWaiting => false;

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(8, 8);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data != null ? Encoding.UTF8.GetString(data) : null;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest
    {
        private readonly byte[] m_body;
        private readonly string m_contentType;
        private readonly Hashtable m_headers = new Hashtable();

        public UnityWebRequest(string url, string method, byte[] body = null, string contentType = null)
        {
            this.url = url;
            this.method = method;
            m_body = body;
            m_contentType = contentType;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => isDone && responseCode == 0;
        public bool isHttpError => responseCode >= 400;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE");
        public static UnityWebRequest Put(string uri, string bodyData) => new UnityWebRequest(uri, "PUT", Encoding.UTF8.GetBytes(bodyData));
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) => new UnityWebRequest(uri, "POST", Http.Form(formFields), Http.FormType);

        public void SetRequestHeader(string name, string value) => m_headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            byte[] body;
            (responseCode, body, error) = Http.Send(method, url, m_body, m_contentType, m_headers);
            downloadHandler.data = body;
            isDone = true;
            return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true, progress = 1 };
        }

        public UnityWebRequestAsyncOperation Send() => SendWebRequest();
    }
}
