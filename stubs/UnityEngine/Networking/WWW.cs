// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET through HttpClient on a task; a coroutine waits for it (yield or isDone), and a failed request ends with its error text.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly Task _request;
        private byte[] _bytes = new byte[0];
        private string _error;

        public WWW(string url)
        {
            _request = Task.Run(() => Get(url));
        }

        public bool isDone
        {
            get { return _request.IsCompleted; }
        }

        /// <summary>
        /// Null while running and after a successful request.
        /// </summary>
        public string error
        {
            get { return isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? _bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// A new texture sized from the downloaded image (8x8 when the bytes are not a PNG or JPEG).
        /// </summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.TakeImageSize(bytes);
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        private async Task Get(string address)
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(address).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                _error = inner.Message;
            }
        }
    }
}
