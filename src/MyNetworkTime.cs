using System;
using System.Threading;

// The trusted "now" of offers, sales, daily rewards and timers: the clock of an NTP server
// (NISTDate), queried off the main thread when first asked for and again every few minutes. Until a
// server has answered, isNetworkTime is false and the time is this device's clock.
public class MyNetworkTime
{
	private const int RESYNC_MS = 5 * 60 * 1000;
	private const int RETRY_MS = 30 * 1000;

	private static MyNetworkTime _instance;
	private static readonly object _lock = new object();

	public static MyNetworkTime Instance
	{
		get
		{
			lock (_lock)
			{
				if (_instance == null)
				{
					_instance = new MyNetworkTime();
					_instance.StartSync();
				}
				return _instance;
			}
		}
	}

	private volatile bool _isNetworkTime;
	private long _offsetTicks;

	public bool isNetworkTime { get { return _isNetworkTime; } }

	public DateTime GetTimeUTC()
	{
		return DateTime.UtcNow.AddTicks(Interlocked.Read(ref _offsetTicks));
	}

	// Seconds since 1970-01-01 UTC.
	public long GetTimeUTCSecond()
	{
		return (long)(GetTimeUTC() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	private void StartSync()
	{
		var thread = new Thread(SyncLoop) { IsBackground = true, Name = "MyNetworkTime" };
		thread.Start();
	}

	private void SyncLoop()
	{
		while (true)
		{
			Thread.Sleep(Sync() ? RESYNC_MS : RETRY_MS);
		}
	}

	// One NTP query. A success keeps the server's clock as an offset to this device's clock.
	private bool Sync()
	{
		DateTime net;
		try
		{
			net = NISTDate.GetNetworkTime();
		}
		catch (Exception)
		{
			return false;
		}
		if (!NISTDate.IsNetworkTime(net))
			return false;
		Interlocked.Exchange(ref _offsetTicks, (net.ToUniversalTime() - DateTime.UtcNow).Ticks);
		_isNetworkTime = true;
		return true;
	}
}
