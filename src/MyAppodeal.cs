/*
 * Each show call asks AdNetwork whether an ad of that kind is loaded, reports the placement to
 * Analytics, then passes a callback that acts only on completion: a finished interstitial calls
 * Balance.AddCoinInterstitial, and a finished rewarded video goes to Reward. Init starts AdNetwork
 * once per run, as isInit is static.
 */
using System;
using Survival.Interface.Game.Offer;
using Survival.Interface.RewardedChest;

// Ads by placement name. Interstitials show only while Balance.showAds holds; a rewarded video that
// completes grants what its placement stands for. After the game itself sends the player out of the
// app (SetShow(true): sign-in, cloud save, share) the return shows no ad; any other return does.
public class MyAppodeal
{
	private static MyAppodeal _instance;

	public static MyAppodeal instance
	{
		get
		{
			if (_instance == null)
				_instance = new MyAppodeal();
			return _instance;
		}
	}

	private static bool isInit;
	private static bool skipFocusAd;

	public void Init()
	{
		if (isInit)
			return;
		isInit = true;
		AdNetwork.Initialize();
	}

	/// <summary>
	/// Arms a one-time skip that the next regained focus clears.
	/// </summary>
	public static void SetShow(bool value)
	{
		skipFocusAd = value;
	}

	public static bool statusInterstitial()
	{
		return Balance.showAds && NetworkHasAd(false);
	}

	public static bool showInterstitial(string placement)
	{
		// False means nothing was shown; true means a show was requested, not that it completed.
		if (!statusInterstitial())
			return false;
		Analytics.ShowAds("Interstitial", placement);
		NetworkShow(false, placement, completed =>
		{
			if (completed)
				Balance.AddCoinInterstitial();
		});
		return true;
	}

	public static bool showRewardedVideo(string placement)
	{
		// No analytics entry is sent when the rewarded ad is not loaded.
		if (!NetworkHasAd(true))
		{
			Events.instance.Raise(new EventVideoNotLoad());
			return false;
		}
		Analytics.ShowAds("RewardedVideo", placement);
		NetworkShow(true, placement, completed =>
		{
			if (completed)
				Reward(placement);
		});
		return true;
	}

	public static void OnApplicationFocus(bool focus)
	{
		if (!focus)
			return;
		if (skipFocusAd)
		{
			skipFocusAd = false;
			return;
		}
		// This Resume interstitial still needs Balance.showAds and a loaded ad.
		showInterstitial("Resume");
	}

	private static void Reward(string placement)
	{
		switch (placement)
		{
			case "ParachuteRewardVideo":
				if (RewardedVideoChecker.Instance != null) RewardedVideoChecker.Instance.VideoHasShown();
				break;
			case "Add_HP":
				if (SlidersController.Instance != null) SlidersController.Instance.RewardVideoAddHp();
				break;
			case "Add_Food":
				if (SlidersController.Instance != null) SlidersController.Instance.RewardVideoAddFood();
				break;
			case "Add_Dino_HP":
				if (SlidersController.Instance != null) SlidersController.Instance.RewardVideoAddDinoHp();
				break;
			case "Offer":
				// A missing checker or selected offer grants nothing, without a log entry.
				if (OfferChecker.Instance != null && OfferChecker.Instance.SelectedOffer != null && OfferChecker.Instance.SelectedOffer.Value != null)
					OfferChecker.Instance.OnAdsShow(OfferChecker.Instance.SelectedOffer.Value);
				break;
			default:
				// Placement names must match a case exactly; any other name grants nothing.
				MyDebug.LogError("MyAppodeal: no reward for placement " + placement);
				break;
		}
	}

	private static bool NetworkHasAd(bool rewarded) { return AdNetwork.IsLoaded(rewarded); }

	private static void NetworkShow(bool rewarded, string placement, Action<bool> onFinished) { AdNetwork.Show(rewarded, placement, onFinished); }
}
