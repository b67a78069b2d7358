// The platform names the cloud-save code tests BuildSettings.Market against.
public static class PlatformMarket
{
	public const TargetMarket GooglePlay = TargetMarket.GOOGLE_PLAY;
}
