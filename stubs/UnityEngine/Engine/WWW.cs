// Stand-in for UnityEngine.WWW and WWWForm: real HTTP with HttpClient off the main thread; a coroutine that yields a WWW waits until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IEnumerator
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });
        readonly Task _task;
        byte[] _bytes = new byte[0];
        string _error;
        Dictionary<string, string> _headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _task = Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (var h in headers ?? new Dictionary<string, string>())
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using HttpResponseMessage response = await client.SendAsync(request);
                _bytes = await response.Content.ReadAsByteArrayAsync();
                _headers = response.Headers.Concat(response.Content.Headers)
                    .ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
                if (!response.IsSuccessStatusCode) _error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                _error = e.InnerException?.Message ?? e.Message;
            }
        }

        public bool isDone => _task.IsCompleted;
        public string error => isDone ? _error : null;
        byte[] bytes => isDone ? _bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders => isDone ? _headers : new Dictionary<string, string>();
        /// <summary>
        /// Only stored; nothing here reads it, whereas Unity uses it as the priority of the asset
        /// bundle decompression thread.
        /// </summary>
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        // Takes the image's size and pixels; bytes that are no image give Unity's 8x8 "missing" texture.
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (!Images.Decode(bytes, tex)) tex.Resize(8, 8);
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !isDone;
        void IEnumerator.Reset() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));

        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }
}
