// What this build is: the Google Play market, free with ads; debug tools in debug builds only.
public static class BuildSettings
{
	public static TargetMarket Market { get { return TargetMarket.GOOGLE_PLAY; } }

	public static bool isFree { get { return true; } }

#if DEBUG
	public static bool isDebug { get { return true; } }
#else
	public static bool isDebug { get { return false; } }
#endif
}
