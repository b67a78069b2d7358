/*
 * Menu variant that survives scene loads along with its big canvas, starts showing a banner one
 * second after Start, and closes after ten seconds if none was shown; a UI-loaded event makes
 * Showing use the in-menu display.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;


public class BannerLoaderMenu : BannerLoader {
	public static BannerLoaderMenu Instance;

	public GameObject BigCanvas;

	override
	public void Start () {
		Invoke("InvokeStart", 1f);
		DontDestroyOnLoad(this);
		DontDestroyOnLoad(BigCanvas);
		Events.instance.AddListener<EventUILoaded>(UILoadedListener);
		Instance = this;
	}

	protected new void OnDestroy() {
		base.OnDestroy();
		Events.instance.RemoveListener<EventUILoaded>(UILoadedListener);
	}

	void UILoadedListener(EventUILoaded e) {
		_gameLoaded = true;
	}

	void InvokeStart() {
		base.Start();
		Show();
		Invoke("InvokeCloseBanner", 10f);
	}

	public void HideAll() {
		ImageBannerBigBack.gameObject.SetActive(false);
		ImageBannerSmall.gameObject.SetActive(false);
	}

	void InvokeCloseBanner() {
		if(!isShow) {
			 CloseBanner();
		}
	}
}
