// Stand-in for UnityEngine.Networking.UnityWebRequest, DownloadHandler and UnityWebRequestAsyncOperation (Unity engine), written from the calls src/ makes.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        WebTransfer transfer;

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => transfer != null && transfer.isDone;
        public string error => transfer?.Failure(true);
        /// <summary>
        /// Stays 0 here until the whole body has arrived; Unity fills responseCode as soon as the
        /// response headers come in.
        /// </summary>
        public long responseCode => transfer?.responseCode ?? 0;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            transfer = new WebTransfer(url);
            if (downloadHandler != null) downloadHandler.transfer = transfer;
            var op = new UnityWebRequestAsyncOperation(this);
            Action poll = null;
            poll = () =>
            {
                op.SetProgress(transfer.progress);
                if (!transfer.isDone) return;
                EngineHost.OnUpdate -= poll;
                op.Finish();
            };
            EngineHost.OnUpdate += poll;
            return op;
        }

        public string GetResponseHeader(string name)
        {
            // Gives null here until the transfer is done, while Unity answers from the response
            // headers once they have arrived.
            var headers = transfer?.Headers();
            return headers != null && name != null && headers.TryGetValue(name, out string value) ? value : null;
        }

        public void Abort() => transfer?.Abort();

        public void Dispose() => Abort();
    }

    public partial class DownloadHandler
    {
        internal WebTransfer transfer;

        public byte[] data => transfer != null && transfer.isDone ? transfer.bytes : null;

        public string text
        {
            get
            {
                byte[] b = data;
                if (b == null) return null;
                using var reader = new StreamReader(new MemoryStream(b), Encoding.UTF8, true);
                return reader.ReadToEnd();
            }
        }
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; }
    }
}
