// What this build is: the Google Play market, free with ads; debug tools in debug builds only.
public static class BuildSettings
{
	public static TargetMarket Market { get { return TargetMarket.GOOGLE_PLAY; } }

	public static bool isFree { get { return true; } }

	// A development build (Unity's Debug.isDebugBuild), not the compiler's DEBUG symbol: the README's builds are none.
	public static bool isDebug { get { return UnityEngine.Debug.isDebugBuild; } }
}
