/*
 * Runs a repeating ad countdown. TimerEnd polls each second until ads are enabled and an
 * interstitial is ready, then waits TIMER seconds and shows the panel, which counts down from
 * TIMER_SHOW and shows the interstitial at zero before the cycle starts over. A purchase that
 * turns ads off cancels all pending steps and hides the panel.
 */
using UnityEngine;
using Survival.Interface.Game.Offer;

public class NoAdsOffer : MonoBehaviour
{
	public GameObject panel;
	public UnityEngine.UI.Text textTimer;
	float TIMER = 10f;
	float TIMER_SHOW = 9f;

	float time = 0;

	void Awake()
	{
		Events.instance.AddListener<EventBuyItemEnd>(BuyItemListener);

		TIMER = ParseObjects.instance.defaultValue.ADS_TIMER;
		TIMER_SHOW = ParseObjects.instance.defaultValue.ADS_TIMER_SHOW;
		TimerEnd();

	}

	void OnDestroy()
	{
		Events.instance.RemoveListener<EventBuyItemEnd>(BuyItemListener);
	}

	void BuyItemListener(EventBuyItemEnd arg)
	{
		if(!Balance.showAds)
		{
			// Invoke targets are method names given as strings, so renaming a timer method breaks
			// both scheduling and cancelling.
			CancelInvoke("TimerStart");
			CancelInvoke("TimerWait");
			CancelInvoke("TimerEnd");
			panel.SetActive(false);
		}
	}

	public void BtnNoAdsClick()
	{
		if (OfferChecker.Instance.HasOffers.Value)
		{
            CanvasSwitcher.SwitchOnCanvas(SceneOffer.Instance.PanelOffer.transform.root.GetComponent<Canvas>(), () => { });
            
		}
    }

	void TimerStart()
	{
		panel.SetActive(true);
		time = TIMER_SHOW;
		UpdateTextTimer();
		Invoke("TimerWait", 1);
	}
	
	void TimerWait()
	{
		// Counts down one per second; with TIMER_SHOW 9 the panel shows 9 down to 0, and the ad
		// appears nine seconds after the panel.
		time --;
		UpdateTextTimer();
		if(time <= 0)
		{
			MyAppodeal.showInterstitial("No Ads Offer");
			TimerEnd();
		}
		else
		{
			Invoke("TimerWait", 1);
		}
	}
	
	void TimerEnd()
	{
		if(Balance.showAds && MyAppodeal.statusInterstitial())
		{
			Invoke("TimerStart", TIMER);
		}
		else
		{
			Invoke("TimerEnd", 1);
		}
		panel.SetActive(false);
	}
	
	void UpdateTextTimer()
	{
		textTimer.text = string.Format(Localization.GetText("#AdStartedIn") + " {0}", time);
	}
	
	
}
