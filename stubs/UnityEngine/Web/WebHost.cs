// Host API of the web stand-in (not Unity's): serves the game's file servers from folders on this machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // MapHost("server.example", folder): a WWW or UnityWebRequest for http(s)://server.example/a/b.txt?q reads folder/a/b.txt.
    public static class WebHost
    {
        static readonly Dictionary<string, string> hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static void MapHost(string host, string folder)
        {
            lock (hosts)
            {
                if (folder == null) hosts.Remove(host);
                else hosts[host] = Path.GetFullPath(folder);
            }
        }

        // The file a mapped http(s) URL reads, or null when its host is not mapped.
        internal static string Resolve(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u) || (u.Scheme != Uri.UriSchemeHttp && u.Scheme != Uri.UriSchemeHttps)) return null;
            string folder;
            lock (hosts) if (!hosts.TryGetValue(u.Host, out folder)) return null;
            return Path.Combine(folder, Uri.UnescapeDataString(u.AbsolutePath).TrimStart('/'));
        }
    }
}
