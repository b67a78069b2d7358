/// <summary>
/// Times a code section with one shared, lazily created Stopwatch: Start resets and starts it, and
/// Stop halts it and logs the prefix with the elapsed milliseconds, so overlapping measurements
/// overwrite each other.
/// </summary>
public class MyStopWatch
{
	System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();


	static MyStopWatch _instance;
	public static MyStopWatch instance 
	{
		get
		{
			if (_instance == null)
				_instance = new MyStopWatch ();
			return _instance;
		}
	}

	void StopwatchStart()
	{
		stopWatch.Reset();
		stopWatch.Start();
	}
	
	void StopwatchStop(string prefix)
	{
		stopWatch.Stop();
		MyDebug.Log(prefix + " " + stopWatch.ElapsedMilliseconds + " mSec");
	}

	public static void Start()
	{
		instance.StopwatchStart ();
	}
	public static void Stop(string prefix)
	{
		instance.StopwatchStop (prefix);
	}
}
