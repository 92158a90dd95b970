// Stand-in for the Unity engine (UnityEngine): WWW, an HTTP GET run in the background that a coroutine can yield on.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// new WWW(url) starts a GET with one shared HttpClient (which honours HTTP_PROXY / HTTPS_PROXY / NO_PROXY);
    /// `yield return www` waits until isDone. error: null on success, else "&lt;status&gt; &lt;reason&gt;" or the
    /// failure's message; text and bytes hold the body (also on an HTTP error status).
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly object _lock = new object();
        private bool _done;
        private string _error;
        private byte[] _bytes;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(url));
        }

        public string url { get; }

        public override bool keepWaiting => !isDone;

        public bool isDone
        {
            get { lock (_lock) { return _done; } }
        }

        public string error
        {
            get { lock (_lock) { return _done ? _error : null; } }
        }

        public byte[] bytes
        {
            get { lock (_lock) { return _bytes ?? new byte[0]; } }
        }

        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>A new texture from the downloaded image bytes.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void Dispose()
        {
        }

        private async Task Fetch(string address)
        {
            string err = null;
            byte[] body = null;
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(address).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        err = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                err = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            lock (_lock)
            {
                _bytes = body;
                _error = err;
                _done = true;
            }
        }
    }
}
