// Stand-in for Unity's WWW, WWWForm and Caching: real HTTP through one shared HttpClient; a yield on a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, string value)> fields = new List<(string, string)>();
        readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            files.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

        internal HttpContent Content()
        {
            if (files.Count == 0)
            {
                var pairs = new List<KeyValuePair<string, string>>();
                foreach (var f in fields) pairs.Add(new KeyValuePair<string, string>(f.name, f.value));
                return new FormUrlEncodedContent(pairs);
            }
            var multi = new MultipartFormDataContent();
            foreach (var f in fields) multi.Add(new StringContent(f.value, Encoding.UTF8), f.name);
            foreach (var f in files)
            {
                var b = new ByteArrayContent(f.data ?? Array.Empty<byte>());
                b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                multi.Add(b, f.name, f.file);
            }
            return multi;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;
        byte[] data;
        string err;

        public string url { get; }

        public WWW(string url) : this(url, () => new HttpRequestMessage(HttpMethod.Get, url)) { }
        public WWW(string url, WWWForm form) : this(url, () => new HttpRequestMessage(HttpMethod.Post, url) { Content = form.Content() }) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, () => Post(url, postData, headers)) { }

        WWW(string url, Func<HttpRequestMessage> request)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    using var req = request();
                    using var res = await http.SendAsync(req);
                    data = await res.Content.ReadAsByteArrayAsync();
                    if (!res.IsSuccessStatusCode) err = $"{(int)res.StatusCode} {res.ReasonPhrase}";
                }
                catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
                finally { done = true; }
            });
        }

        static HttpRequestMessage Post(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData ?? Array.Empty<byte>()) };
            if (headers != null)
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
            return req;
        }

        // No cache: the bundle is downloaded each time, and a placeholder bundle stands for what it held.
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public override bool keepWaiting => !done;
        public string error => done ? err : null;
        public byte[] bytes => done && data != null ? data : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8) { name = url.Substring(url.LastIndexOf('/') + 1) };
                t.LoadImage(bytes);
                return t;
            }
        }

        public AssetBundle assetBundle => done && err == null ? new AssetBundle { name = url.Substring(url.LastIndexOf('/') + 1) } : null;
        /// <summary>
        /// Nothing is aborted or released here; in Unity, Dispose stops an unfinished download and
        /// frees its data.
        /// </summary>
        public void Dispose() { }
    }

    public static class Caching
    {
        public static bool ready => true;
    }
}
