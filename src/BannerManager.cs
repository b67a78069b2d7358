/*
 * Loads the banner list for the current store from a remote text config and hands out random
 * banners. Awake keeps one instance across scenes, maps the build's market to a MarketName and
 * starts ParseJSON. isInit turns true only after a response without an error, and BannerLoader
 * waits for it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class BannerManager : MonoBehaviour {

	public List<MyBanner> Banners = new List<MyBanner>();

	public bool isInit = false;

	private MarketName MarketID;
	
	public string BundleID;

	void Awake () {
		if(!DontDestroyOnLoad()) {
			return;
		}

		switch(BuildSettings.Market) 
		{
			case TargetMarket.GOOGLE: MarketID = MarketName.google; break;
			case TargetMarket.AMAZON: MarketID = MarketName.amazon; break;
			case TargetMarket.IOS: MarketID = MarketName.ios; break;
		}

		// A random number is appended as a query so each request uses a fresh URL.
		string ConfigUrl = MarketSettings.Config + BundleID + ".txt?" + UnityEngine.Random.Range(0, int.MaxValue);
		StartCoroutine(ParseJSON(ConfigUrl));
	}

	IEnumerator ParseJSON(string jsonURL) {
		WWW w = new WWW(jsonURL);

		while (!w.isDone) {
			yield return w;
		}

		// On error the error event is raised and isInit stays false.
		if (w.error != null) {
			Events.instance.Raise(new EventsBannerError());
			Debug.LogError("BannerManager ParseConfig don't load" + w.error);
			yield return null;
		} else {
			if (w.text != null) {
				JSONNode j = JSON.Parse(w.text);
				var count = j[MarketID.ToString()].Count;
				for (int i = 0; i < count; i++) {
					MyBanner banner = new MyBanner();
					JSONNode jsonNode =  j[MarketID.ToString()][i];
					string AppName = jsonNode["AppName"];
					string AppURl = jsonNode["AppURl"];
					// AppName names a PNG in the market's folder under the Banners path; AppURl is
					// joined to the market's prefix.
					banner.imageURL = MarketSettings.Banners + MarketID + "/" +  AppName + ".png";
					banner.bannerURL = MarketSettings.GetMarketPrefix(MarketID) + AppURl;
					Banners.Add(banner);
				}
				
			}
			isInit = true;
		}
	}

	public MyBanner GetBanner() {
		if(Banners.Count == 0) {
			return null;
		}
		// The integer Random.Range excludes its upper bound, so indices 0 to Count - 1 can be
		// picked.
		return Banners[UnityEngine.Random.Range(0, Banners.Count)];
	}

	bool DontDestroyOnLoad() {
		if(FindObjectsOfType(typeof(BannerManager)).Length > 1) {
			Destroy(gameObject);
			return false;
		}

		DontDestroyOnLoad(this);
		return true;
	}
}
