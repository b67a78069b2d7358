// GOOGLE and GOOGLE_PLAY name the one Google Play build: the menu and banners test GOOGLE,
// the store links and cloud saves GOOGLE_PLAY.
public enum TargetMarket
{
	GOOGLE_PLAY, AMAZON, IOS, GOOGLE = GOOGLE_PLAY
}
