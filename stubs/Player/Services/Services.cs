// The Player's settings that point the game's outside services at this machine (call Install after each EngineHost.Reset):
// - file servers: each folder <host> in the file-server folder (default: FileServer beside the Player) serves http(s)://<host>/...
//   through WWW (stubs/FileServer: server.example is MarketSettings.ServerURL, downloads.example the agreement texts of AboutUI);
// - network time: NISTDate asks a TimeServer on 127.0.0.1 (ntpHostPort null or "": one on a free port, kept for the process;
//   "127.0.0.1:<port>" or "localhost:<port>": one on that port; "off": none, so isNetworkTime stays false; another
//   "host:port": that server); the game's clock (MyNetworkTime) starts its first query then;
// - the native SDK behind UnityCallSDK (NativeSdk, registered for the Java class UnityCallSDK calls).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class Services
{
    static TimeServer timeServer;

    public static void Install(string fileServerFolder = null, string ntpHostPort = null)
    {
        string folder = Path.GetFullPath(fileServerFolder ?? Path.Combine(AppContext.BaseDirectory, "FileServer"));
        if (Directory.Exists(folder))
            foreach (string host in Directory.GetDirectories(folder)) WebHost.MapHost(Path.GetFileName(host), host);
        else
            Debug.LogWarning("Services: no file-server folder " + folder);
        PointTime(ntpHostPort);
        AndroidJavaHost.Register(NativeSdk.JavaClass, NativeSdk.Call);
        NativeSdk.Start();
    }

    static void PointTime(string ntpHostPort)
    {
        string host = "127.0.0.1";
        int port = 0;
        if (ntpHostPort == "off")
        {
            StopTime();
            port = FreeUdpPort();
        }
        else
        {
            if (!string.IsNullOrEmpty(ntpHostPort))
            {
                int colon = ntpHostPort.LastIndexOf(':');
                host = ntpHostPort.Substring(0, colon);
                port = int.Parse(ntpHostPort.Substring(colon + 1));
            }
            bool local = host == "127.0.0.1" || host == "localhost";
            if (local && (timeServer == null || (port != 0 && timeServer.Port != port)))
            {
                StopTime();
                timeServer = new TimeServer(port);
            }
            if (local) { host = "127.0.0.1"; port = timeServer.Port; }
        }
        NISTDate.servers = new[] { host };
        NISTDate.port = port;
        // The game's clock starts asking now, so that it holds network time (when there is a server) by the time the
        // island's panels first check it, as on a device that is online.
        _ = MyNetworkTime.Instance;
    }

    static void StopTime()
    {
        timeServer?.Dispose();
        timeServer = null;
    }

    static int FreeUdpPort()
    {
        using var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
    }
}
