// Stand-in for UnityEngine.WWW (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebTransfer transfer;
        Dictionary<string, string> headers;

        public WWW(string url) { transfer = new WebTransfer(url); }

        public string url => transfer.url;
        public bool isDone => transfer.isDone;
        public float progress => transfer.progress;
        public override bool keepWaiting => !transfer.isDone;
        public string error => transfer.Failure(false);

        public byte[] bytes => Ready() ? transfer.bytes : Array.Empty<byte>();

        public string text
        {
            get
            {
                if (!Ready()) return "";
                byte[] b = transfer.bytes;
                if (b.Length == 0) return "";
                using var reader = new StreamReader(new MemoryStream(b), Encoding.UTF8, true);
                return reader.ReadToEnd();
            }
        }

        public Texture2D texture
        {
            get
            {
                if (!Ready()) return null;
                var t = new Texture2D(2, 2);
                byte[] b = transfer.bytes;
                if (b.Length > 0) t.LoadImage(b);
                return t;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!transfer.isDone) return new Dictionary<string, string>();
                if (headers == null)
                {
                    headers = transfer.Headers() ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    if (transfer.statusLine != null) headers["STATUS"] = transfer.statusLine;
                }
                return headers;
            }
        }

        public void Dispose() => transfer.Abort();

        bool Ready()
        {
            if (transfer.WaitIfPossible()) return true;
            Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
            return false;
        }
    }
}
