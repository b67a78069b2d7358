/// <summary>
/// Picks store and community links from BuildSettings.Market. The more-apps and review links each
/// have Google Play, Amazon and iOS variants, and only Google Play honours inApp by choosing the
/// app-scheme form over the web form; any other market yields an empty string. The help, VK and
/// Facebook links ignore the market and only choose between the app-scheme and web forms based on
/// inApp. For example, a Google Play build calling urlReview(true) gets the in-app review link,
/// while an Amazon build gets its single web link whatever inApp is.
/// </summary>
public class GameURL
{
	private static string urlMoreAppsGoogleApp = "market://search?q=pub%3AMibeRen&c=apps";

	private static string urlMoreAppsGoogle = "https://play.google.com/store/search?q=pub%3AMibeRen&c=apps";

	private static string urlMoreAppsAmazone = "https://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=miberen&node=2350149011";

	private static string urlMoreAppsIOS = string.Empty;

	private static string urlReviewGoogleApp = "market://details?id=com.tordarix.arkofcraftsdinosaurs";

	private static string urlReviewGoogle = "https://play.google.com/store/apps/details?id=com.tordarix.arkofcraftsdinosaurs";

	private static string urlReviewIOS = "https://itunes.apple.com/us/app/the-ark-of-craft-dinosaurs/id1195766931";

	private static string urlReviewAmazone = "https://www.amazon.com/The-Ark-of-Craft-Dinosaurs/dp/B01N7XULW0/";

	private static string urlVKHelpApp = "vk://vk.com/islandsurv";

	private static string urlVKHelp = "https://vk.com/islandsurv";

	private static string urlVKGroupApp = "vk://vk.com/islandsurv";

	private static string urlVKGroup = "https://vk.com/islandsurv";

	private static string urlFBGroupApp = "fb://fb.com/tordarix.prod";

	private static string urlFBGroup = "http://fb.com/tordarix.prod";

	public static string urlMoreApps(bool inApp)
	{
		TargetMarket market = BuildSettings.Market;

		switch (market)
		{
		case TargetMarket.GOOGLE_PLAY:
			if (!inApp)
			{
				return urlMoreAppsGoogle;
			}
			return urlMoreAppsGoogleApp;
		case TargetMarket.AMAZON:
			return urlMoreAppsAmazone;
		case TargetMarket.IOS:
			return urlMoreAppsIOS;
		default:
			return string.Empty;
		}
	}

	public static string urlReview(bool inApp)
	{
		TargetMarket market = BuildSettings.Market;

		switch (market)
		{
		case TargetMarket.GOOGLE_PLAY:
			if (!inApp)
			{
				return urlReviewGoogle;
			}
			return urlReviewGoogleApp;
		case TargetMarket.AMAZON:
			return urlReviewAmazone;
		case TargetMarket.IOS:
			return urlReviewIOS;
		default:
			return string.Empty;
		}
	}

	public static string urlHelp(bool inApp)
	{
		if (!inApp)
		{
			return urlVKHelp;
		}
		return urlVKHelpApp;
	}

	public static string urlVK(bool inApp)
	{
		if (!inApp)
		{
			return urlVKGroup;
		}
		return urlVKGroupApp;
	}

	public static string urlFB(bool inApp)
	{
		if (!inApp)
		{
			return urlFBGroup;
		}
		return urlFBGroupApp;
	}
}
