// Stand-in for the Unity engine: AsyncOperation and UnityEngine.Networking. Requests go out for
// real through HttpClient (which honours http_proxy); the player loop raises completion on a later
// frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal static readonly List<AsyncOperation> Pending = new List<AsyncOperation>();

        public event Action<AsyncOperation> completed;

        internal virtual bool Ready => true;

        internal virtual void Finish()
        {
        }

        /// <summary>
        /// Called by the player loop once a frame.
        /// </summary>
        internal static void CompleteReady()
        {
            foreach (var operation in Pending.ToArray())
            {
                if (operation.Ready)
                {
                    Pending.Remove(operation);
                    operation.Finish();
                    operation.completed?.Invoke(operation);
                }
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static HttpClient _client;

        public string url;
        public DownloadHandler downloadHandler;
        public Result result { get; internal set; }
        public string error { get; internal set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerBuffer() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Every request times out after 30 seconds, unlike Unity, where a timeout of 0 means
            // none.
            _client ??= new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            var operation = new UnityWebRequestAsyncOperation(this, Task.Run(async () =>
            {
                using var response = await _client.GetAsync(url);
                return ((int)response.StatusCode, await response.Content.ReadAsByteArrayAsync());
            }));
            AsyncOperation.Pending.Add(operation);
            return operation;
        }

        /// <summary>
        /// Releases the downloaded data.
        /// </summary>
        public void Dispose()
        {
            // Only drops the downloaded bytes, unlike Unity, which also releases the request and
            // its handlers.
            if (downloadHandler != null)
            {
                downloadHandler.data = null;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest _request;
        private readonly Task<(int status, byte[] data)> _task;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request, Task<(int, byte[])> task)
        {
            _request = request;
            _task = task;
        }

        internal override bool Ready => _task.IsCompleted;

        internal override void Finish()
        {
            if (!_task.IsCompletedSuccessfully)
            {
                _request.result = UnityWebRequest.Result.ConnectionError;
                _request.error = _task.Exception?.GetBaseException().Message ?? "Request timed out";
                return;
            }
            _request.downloadHandler.data = _task.Result.data;
            if (_task.Result.status >= 400)
            {
                _request.result = UnityWebRequest.Result.ProtocolError;
                _request.error = "HTTP/1.1 " + _task.Result.status;
            }
            else
            {
                _request.error = _request.downloadHandler.Decode();
                _request.result = _request.error == null ? UnityWebRequest.Result.Success : UnityWebRequest.Result.DataProcessingError;
            }
        }
    }

    public class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerTexture() };
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        /// <summary>
        /// Returns an error message when the data cannot be used.
        /// </summary>
        internal virtual string Decode() => null;
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D _texture;

        /// <summary>
        /// Reads the width and height from the PNG header.
        /// </summary>
        internal override string Decode()
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47 };
            // Accepts only PNG, unlike Unity, which also decodes JPG.
            if (data.Length < 24 || data[0] != signature[0] || data[1] != signature[1] || data[2] != signature[2] || data[3] != signature[3])
            {
                return "Not a PNG image";
            }
            // Only the size is read, so the texture holds no pixels, unlike Unity, which decodes
            // the image.
            _texture = new Texture2D(ReadInt(16), ReadInt(20));
            return null;
        }

        private int ReadInt(int offset) => data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];

        public static Texture2D GetContent(UnityWebRequest request)
        {
            if (request.result != UnityWebRequest.Result.Success)
            {
                throw new InvalidOperationException(request.error);
            }
            return ((DownloadHandlerTexture)request.downloadHandler)._texture;
        }
    }
}
