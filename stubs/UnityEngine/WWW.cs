// Stand-in for UnityEngine.WWW: a real HTTP request (HttpClient) run on a pool thread; coroutines yield on it until isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string urlValue;
        volatile bool done;
        byte[] data = new byte[0];
        string errorValue;
        Texture2D textureValue;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            urlValue = url;
            Task.Run(() => Fetch(url, postData, headers));
        }

        void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7));
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else errorValue = "Couldn't open file " + path;
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult())
                {
                    data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                while (e.InnerException != null) e = e.InnerException;
                errorValue = e.Message;
            }
            finally { done = true; }
        }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        /// <summary>
        /// This jumps from 0 to 1 here, while Unity reports download progress in between.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string url { get { return urlValue; } }
        public string error { get { return done ? errorValue : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }

        public string text
        {
            get
            {
                if (!done) return "";
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // A placeholder texture sized from the reply when it is a PNG (8x8 otherwise).
        public Texture2D texture
        {
            get
            {
                if (textureValue == null)
                {
                    textureValue = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(urlValue) };
                    textureValue.LoadImage(bytes);
                }
                return textureValue;
            }
        }

        // The bundle a URL names holds one main asset: the prefab of the file's name.
        public AssetBundle assetBundle
        {
            get
            {
                if (!done || errorValue != null) return null;
                string name = Path.GetFileNameWithoutExtension(new Uri(urlValue, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(urlValue).AbsolutePath : urlValue);
                return new AssetBundle { name = name, mainAsset = Engine.LoadPrefab(name) };
            }
        }

        /// <summary>
        /// The body is empty, so a request that is still running carries on, while Unity's Dispose
        /// aborts it.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }

    public partial class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }
        /// <summary>
        /// This does nothing here, while Unity frees the bundle's data and, when the argument is
        /// true, also the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
