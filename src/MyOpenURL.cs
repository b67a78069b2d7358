using System.Threading;
using UnityEngine;

// Opens the store, review and social pages of GameURL. The app link (market://, fb://, vk://) is
// tried first; if the game keeps the focus for FALLBACK_MS, no app took it and the web page opens.
public static class MyOpenURL
{
	private const int FALLBACK_MS = 1000;

	private static string fallbackUrl;
	private static Timer fallbackTimer;

	public static void OpenUrlReview() { Open(GameURL.urlReview(true), GameURL.urlReview(false)); }

	public static void OpenUrlFacebook() { Open(GameURL.urlFB(true), GameURL.urlFB(false)); }

	public static void OpenUrlVKontakte() { Open(GameURL.urlVK(true), GameURL.urlVK(false)); }

	// Leaving the game means the app link worked.
	public static void OnApplicationFocus(bool focus)
	{
		if (!focus)
			fallbackUrl = null;
	}

	private static void Open(string appUrl, string webUrl)
	{
		if (string.IsNullOrEmpty(appUrl) || appUrl == webUrl)
		{
			if (!string.IsNullOrEmpty(webUrl))
				Application.OpenURL(webUrl);
			return;
		}
		fallbackUrl = webUrl;
		Application.OpenURL(appUrl);
		if (fallbackTimer != null)
			fallbackTimer.Dispose();
		fallbackTimer = new Timer(_ => DoOnMainThread.AddAction(OpenFallback), null, FALLBACK_MS, Timeout.Infinite);
	}

	private static void OpenFallback()
	{
		var url = fallbackUrl;
		fallbackUrl = null;
		if (!string.IsNullOrEmpty(url))
			Application.OpenURL(url);
	}
}
