// Stand-in for the download engine behind UnityEngine.WWW and UnityWebRequest (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // One GET: http/https through a shared HttpClient on a background task; file:// URLs and plain paths read from disk.
    // The worker fills the fields, then sets the volatile done flag last; readers check done first.
    internal sealed partial class WebTransfer
    {
        /// <summary>
        /// The client keeps HttpClient's default 100-second timeout, which ends a slow request as
        /// "Request timeout"; Unity's UnityWebRequest has no timeout by default, since its timeout
        /// of 0 means none.
        /// </summary>
        static readonly HttpClient client = CreateClient();

        static HttpClient CreateClient()
        {
            var c = new HttpClient(new SocketsHttpHandler { AutomaticDecompression = DecompressionMethods.All });
            c.DefaultRequestHeaders.UserAgent.ParseAdd("UnityPlayer/1.0");
            return c;
        }

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        volatile bool done;
        volatile float progressValue;
        byte[] data = Array.Empty<byte>();
        string failure;
        long code;
        string reason;
        Version version;
        Dictionary<string, string> headers;

        public readonly string url;
        public readonly bool isLocal;

        public WebTransfer(string url)
        {
            this.url = url;
            string mapped = WebHost.Resolve(url);
            string kind = mapped != null ? "file" : Classify(url);
            isLocal = kind == "file";
            // A local file is read at once, as a file:// request finishes within its first frame; the network runs aside.
            task = isLocal ? Run(kind, mapped) : Task.Run(() => Run(kind, mapped));
        }

        public bool isDone => done;
        public float progress => done ? 1f : progressValue;
        public byte[] bytes => done ? data : Array.Empty<byte>();
        public long responseCode => done ? code : 0;
        // Null on success; a transport message, or the status and reason for an HTTP status >= 400.
        public string Failure(bool withHttpVersion)
        {
            if (!done) return null;
            if (failure != null) return failure;
            if (code >= 400) return (withHttpVersion ? "HTTP/" + (version ?? new Version(1, 1)).ToString(2) + " " : "") + code + " " + reason;
            return null;
        }
        public string statusLine => done && headers != null ? "HTTP/" + (version ?? new Version(1, 1)).ToString(2) + " " + code + " " + reason : null;
        public Dictionary<string, string> Headers() => done && headers != null ? new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase) : null;

        // Local files finish by waiting; a network request that is still running does not.
        public bool WaitIfPossible()
        {
            if (done) return true;
            if (!isLocal) return false;
            try { task.Wait(); } catch (AggregateException) { }
            return done;
        }

        public void Abort()
        {
            if (!done) cancel.Cancel();
        }

        static string Classify(string url)
        {
            if (string.IsNullOrEmpty(url)) return "bad";
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return "http";
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return "file";
            int s = url.IndexOf("://", StringComparison.Ordinal);
            if (s > 0 && url.IndexOfAny(new[] { '/', '\\' }) > s) return "scheme";
            return "file";
        }

        static string LocalPath(string url)
        {
            if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return url;
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri u) && u.IsFile) return u.LocalPath;
            string p = url.Substring(5);
            while (p.StartsWith("//", StringComparison.Ordinal)) p = p.Substring(1);
            return Uri.UnescapeDataString(p);
        }

        async Task Run(string kind, string mapped)
        {
            byte[] d = Array.Empty<byte>();
            string e = null;
            long c = 0;
            string r = null;
            Version v = null;
            Dictionary<string, string> h = null;
            try
            {
                if (kind == "bad")
                    e = "Malformed URL";
                else if (kind == "scheme")
                    e = "Unsupported protocol: " + url;
                else if (kind == "file")
                {
                    string path = mapped ?? LocalPath(url);
                    if (!File.Exists(path)) e = "Cannot open file: " + path;
                    else d = File.ReadAllBytes(path);
                }
                else
                {
                    using var request = new HttpRequestMessage(HttpMethod.Get, url);
                    using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token).ConfigureAwait(false);
                    c = (long)response.StatusCode;
                    r = response.ReasonPhrase ?? response.StatusCode.ToString();
                    v = response.Version;
                    h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var kv in response.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                    foreach (var kv in response.Content.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                    long? length = response.Content.Headers.ContentLength;
                    using var stream = await response.Content.ReadAsStreamAsync(cancel.Token).ConfigureAwait(false);
                    using var buffer = new MemoryStream();
                    var chunk = new byte[81920];
                    int n;
                    while ((n = await stream.ReadAsync(chunk, cancel.Token).ConfigureAwait(false)) > 0)
                    {
                        buffer.Write(chunk, 0, n);
                        if (length > 0) progressValue = Math.Min(0.99f, buffer.Length / (float)length.Value);
                    }
                    d = buffer.ToArray();
                }
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested) { e = "Request aborted"; }
            catch (TaskCanceledException) { e = "Request timeout"; }
            catch (HttpRequestException x) { e = "Cannot connect to destination host: " + x.Message; }
            catch (Exception x) { e = x.Message; }
            finally
            {
                data = d;
                failure = e;
                code = c;
                reason = r;
                version = v;
                headers = h;
                done = true;
            }
        }
    }
}
