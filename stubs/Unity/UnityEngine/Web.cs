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
        /// <summary>
        /// Redirects are not followed in this stub, unlike UnityWebRequest, which follows up to 32
        /// by default.
        /// </summary>
        private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseProxy = false }) { Timeout = TimeSpan.FromSeconds(20) };

        // Sends synchronously; a request that never reaches a server answers code 0 and the reason as its error.
        internal static (long code, byte[] body, string error) Send(string method, string url, byte[] body, string contentType, IDictionary headers)
        {
            try
            {
                // This machine has no network beyond itself: a request for another host is never sent, nor redirected or proxied.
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
            (_, m_bytes, error) = Http.Send(postData != null ? "POST" : "GET", url, postData, Http.FormType, headers);
        }

        private readonly byte[] m_bytes;

        public string error { get; }
        public string text => Encoding.UTF8.GetString(m_bytes);
        public override bool keepWaiting => false;

        /// <summary>
        /// The downloaded bytes are not decoded in this stub: texture is a new 8 by 8 texture each
        /// time and LoadImageIntoTexture only fills a blank, unlike Unity, which decodes PNG or JPG
        /// data.
        /// </summary>
        public Texture2D texture => new Texture2D(8, 8);

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadBlank();
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_data;

        public string text => m_data != null ? Encoding.UTF8.GetString(m_data) : null;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest
    {
        private readonly string m_url;
        private readonly string m_method;
        private readonly byte[] m_body;
        private readonly string m_contentType;
        private long m_code;
        private bool m_done;

        public UnityWebRequest(string url, string method, byte[] body = null, string contentType = null)
        {
            m_url = url;
            m_method = method;
            m_body = body;
            m_contentType = contentType;
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError => m_done && m_code == 0;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE");
        public static UnityWebRequest Put(string uri, string bodyData) => new UnityWebRequest(uri, "PUT", Encoding.UTF8.GetBytes(bodyData));
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) => new UnityWebRequest(uri, "POST", Http.Form(formFields), Http.FormType);

        public UnityWebRequestAsyncOperation Send()
        {
            (m_code, downloadHandler.m_data, error) = Http.Send(m_method, m_url, m_body, m_contentType, null);
            m_done = true;
            return new UnityWebRequestAsyncOperation { isDone = true, progress = 1 };
        }
    }
}
