/*
 * Runs a one-time rating dialog. Once Init subscribes it, an EventShowRateUs opens the panel, but
 * only while MyGameManager.rateUs is still -1. Opening hides all five stars and locks the rate
 * button until a star is picked. RateButtonClick stores the zero-based star index plus one as the
 * rating, reports it to analytics, and then either opens the store review page or shows the thanks
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRateUs : MonoBehaviour {
    /// <summary>
    /// Static flag kept in PlayerPrefs; PlayerPrefs.Save writes it to disk at once instead of
    /// waiting for the application to quit.
    /// </summary>
    public static bool RateUsDinoSaddle {
        get { return PlayerPrefsX.GetBool("RateUsDinoSaddle", false); }
        set {
            PlayerPrefsX.SetBool("RateUsDinoSaddle", value);
            PlayerPrefs.Save();
        }
    }

    public string[]     starsDescription;
    public GameObject[] stars;

    public GameObject ThanksPanel;
    public Button     RateButton;
    private int       count;
    public Text       StarsDescription;

    public void Init() {
        Events.instance.AddListener<EventShowRateUs>(ShowRateUsListener);
    }

    void OnDestroy() {
        Events.instance.RemoveListener<EventShowRateUs>(ShowRateUsListener);
    }

    private void ShowRateUsListener(EventShowRateUs arg) {
        // -1 means no rating has been stored yet, so any recorded rating keeps the panel from
        // opening again.
        if (MyGameManager.rateUs != -1) return;
        ShowPanel();
    }

    public void ShowPanel() {
        gameObject.SetActive(true);
        count = 0;
        for (int i = 0; i < 5; i++) {
            stars[i].SetActive(false);
        }
        StarsDescription.text = string.Empty;
        RateButton.interactable = false;
    }

    public void HidePanel() {
        gameObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    public void StarButtonClick(int num) {
        count = num;
        for (int i = 0; i < 5; i++) {
            // Lights every star up to and including the clicked one. For example, num 2 lights
            // stars 0, 1 and 2. num must be 0–4 so it can index both stars and starsDescription.
            stars[i].SetActive(i <= count);
        }
        StarsDescription.text = Localization.GetText(starsDescription[count]);
        RateButton.interactable = true;
    }

    public void RateButtonClick() {
        // count is zero-based, so the stored and reported rating runs from 1 to 5.
        MyGameManager.rateUs = count + 1;
        Analytics.RateUs(count + 1);
        if (BuildSettings.Market == TargetMarket.IOS) {
            GoToMarket();
        }
        else {
            // On other markets, ratings 1–3 (count 0–2) get the thanks panel, and ratings 4–5 go
            // to the store page.
            if (count < 3) {
                ThanksPanel.SetActive(true);
            }
            else {
                GoToMarket();
            }
        }
    }

    public void ThanksButtonClick() {
        ThanksPanel.SetActive(false);
        HidePanel();
    }

    void GoToMarket() {
        HidePanel();
        MyOpenURL.OpenUrlReview();
    }
}
