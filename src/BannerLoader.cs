/*
 * Shows a promotional banner from BannerManager and then loads nextScene. Show either runs Showing
 * or closes at once. Showing waits for the manager's config, picks a banner, downloads its image
 * until a sprite exists, sets both images, then either moves on to the next scene or, once the
 * game is loaded, reveals the panels through ShowInMenu. _noBanner stays true until an image is
 * ready, and a config error sets it back, which keeps ShowInMenu from showing anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.UI;

public class BannerLoader : MonoBehaviour {
	public string nextScene = "Menu";

	public BannerManager bannerManager;

	public GameObject PanelBanner;
	public GameObject PanelBannerBig;
	public Image ImageBannerSmall;
	public Image ImageBannerBig;
	public GameObject ImageBannerBigBack;
	private MyBanner thisBanner;
	public GameObject LogoBack;

	public bool ShowBanner;
	public bool isShow;

	protected bool _noBanner = true;
	protected bool _gameLoaded = false;

	void ParseErrorAction(EventsBannerError res) {
		Debug.LogError("BannerLoader Error");
		_noBanner = true;
	}

	public virtual void Start () {
	}

	void OnEnable() {
		Events.instance.AddListener<EventsBannerError>(ParseErrorAction);
	}

	protected void OnDestroy() {
		Events.instance.RemoveListener<EventsBannerError>(ParseErrorAction);
	}
	
	public void Show() {
		if(ShowBanner) {
			StartCoroutine(Showing());
		} else {
			CloseBanner();
		}
	}

	/// <summary>
	/// Hides both panels and starts loading nextScene.
	/// </summary>
	public void CloseBanner() {
		PanelBanner.SetActive(false);
		PanelBannerBig.SetActive(false);
		gameObject.SetActive(true);
		StartCoroutine(SkipBanner());
	}

	public void ClickBanner() {
		if(thisBanner != null) {
			Application.OpenURL(thisBanner.bannerURL);
		}
	}

	IEnumerator Showing() {
		isShow = false;
		PanelBanner.SetActive(false);
		PanelBannerBig.SetActive(false);

		if(bannerManager == null)
			yield break;
		while(!bannerManager.isInit) {
			yield return null;
		}
		thisBanner = bannerManager.GetBanner();
		if( thisBanner == null) {
			yield break;
		}

		// LoadImage sets IsLoading only when a texture arrives, so a failed download is tried
		// again.
		while(!thisBanner.IsLoading) {
			yield return StartCoroutine(LoadImage(thisBanner));
		}
		isShow = true;
		PanelBanner.SetActive(false);
		PanelBannerBig.SetActive(false);

		if(ImageBannerSmall) {
			ImageBannerSmall.sprite = thisBanner.appSprite;
			ImageBannerSmall.preserveAspect = true;
			ImageBannerSmall.color = new Color(1f, 1f, 1f, 1f);

			ImageBannerBig.sprite = thisBanner.appSprite;
			ImageBannerBig.preserveAspect = true;
			ImageBannerBig.color = new Color(1f, 1f, 1f, 1f);
		}
		_noBanner = false;
		// Before the game UI has loaded this moves on to the next scene; after that it shows the
		// banner in the menu.
		if(!_gameLoaded) {
			ContinueLoad();
		} else {
			ShowInMenu();
		}

	}

	public void ShowInMenu() {
		if(_noBanner) {
			return;
		}
		PanelBanner.SetActive(true);
		PanelBannerBig.SetActive(true);
		ImageBannerBigBack.SetActive(false);
		ImageBannerSmall.gameObject.SetActive(true);
	}

	protected void ShowBigBanner() {
		ImageBannerBigBack.gameObject.SetActive(true);
		ImageBannerSmall.gameObject.SetActive(false);
	}

	private void ContinueLoad() {
		StartCoroutine(SkipBanner());
	}

	IEnumerator LoadImage(MyBanner banner) {
		WWW imageURLWWW = new WWW(banner.imageURL);
		while (!imageURLWWW.isDone) {
			yield return imageURLWWW;
		}

		if (imageURLWWW.error != null && imageURLWWW.error != string.Empty) {
			Debug.LogError("BannerManager Load Image Error" + imageURLWWW.error);
		} else {
			if (imageURLWWW.texture != null) {
				// Pivot (0,0) puts the sprite's origin at its bottom-left corner.
				banner.appSprite = Sprite.Create(imageURLWWW.texture,
				                                 new Rect (0, 0, imageURLWWW.texture.width, imageURLWWW.texture.height),
				                                 new Vector2(0,0));
				banner.IsLoading = true;
			}
		}
		yield return null;
	}

	public IEnumerator SkipBanner() {
		// An empty nextScene means no scene is loaded.
		if(nextScene != string.Empty) {
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextScene);

			yield return null;
		}
	}
}
