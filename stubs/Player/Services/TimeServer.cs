// Stand-in for the NTP time servers NISTDate asks (ntp1..5.stratum2.ru): a small SNTP responder on this machine
// (UDP, 127.0.0.1) answering every request with this machine's clock.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public sealed class TimeServer : IDisposable
{
    static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    readonly UdpClient udp;
    volatile bool disposed;

    public int Port { get; }

    // Port 0 takes a free port.
    public TimeServer(int port = 0)
    {
        udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        Port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        new Thread(Serve) { IsBackground = true, Name = "TimeServer" }.Start();
    }

    void Serve()
    {
        var client = new IPEndPoint(IPAddress.Any, 0);
        while (!disposed)
        {
            try
            {
                byte[] request = udp.Receive(ref client);
                if (request.Length >= 48) udp.Send(Answer(request), 48, client);
            }
            catch (SocketException) { }   // e.g. a client gone before the answer; after Dispose the loop ends
            catch (ObjectDisposedException) { return; }
        }
    }

    static byte[] Answer(byte[] request)
    {
        var a = new byte[48];
        a[0] = (byte)((request[0] & 0x38) | 4);   // no leap warning, the client's version, mode 4 (server)
        a[1] = 1;                                   // stratum 1: its own clock
        a[2] = request[2];
        a[3] = 0xEC;                                // precision 2^-20 s
        "LOCL"u8.CopyTo(a.AsSpan(12));
        Buffer.BlockCopy(request, 40, a, 24, 8);    // originate = the client's transmit time
        byte[] now = Stamp(DateTime.UtcNow);
        foreach (int at in new[] { 16, 32, 40 }) Buffer.BlockCopy(now, 0, a, at, 8);   // reference, receive, transmit
        return a;
    }

    // NTP timestamp: seconds since 1900 and a 32-bit fraction, big-endian.
    static byte[] Stamp(DateTime utc)
    {
        long ticks = (utc - Epoch).Ticks;
        ulong seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
        ulong fraction = ((ulong)(ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
        byte[] b = BitConverter.GetBytes(seconds << 32 | fraction);
        if (BitConverter.IsLittleEndian) Array.Reverse(b);
        return b;
    }

    public void Dispose() { disposed = true; udp.Dispose(); }
}
