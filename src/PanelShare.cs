/*
 * Share dialog. Show pauses the game, loads the promo texture and fills the text with the player's
 * day count. Buttonshare builds a localized post from that count, GameName and GameUrl and hands
 * it to ShareSheet with the texture, then closes the dialog. Closing unpauses the game and drops
 * the texture. StartShareScreenShot follows a separate path: a screenshot coroutine calls back
 * into ShareScreenShot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelShare : MonoBehaviour {
    public Text Main;

    ushort DaysCount;
    public string GameName;
    public string GameUrl;

    private Texture2D shareTexture;


    public void Init() {
    }
    void OnDestroy() {
    }
    void ShowShareListener(EventShowShare res) {
        Show();
    }
    public void Show() {
        MApplication.pause = true;

        shareTexture = Resources.Load<Texture2D>("Image/PromoArt");

        // The day count is read only here, so Buttonshare relies on Show having run first for both
        // DaysCount and shareTexture.
        DaysCount = (ushort)MyPlayer.instance.statistic.daysCount;
        if (Main != null) {
            Main.text = string.Format(Localization.GetText("#ShareMainText"), DaysCount);
        }

        gameObject.SetActive(true);
    }

    public void Buttonshare() {
        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        string title = Localization.GetText("#Share");
        // The post text is the formatted localized string, then a newline, then the game URL.
        string body = string.Format(Localization.GetText("#SharePostText"), DaysCount, GameName) + "\n" + GameUrl;
        ShareSheet.Share(title, body, shareTexture, OnShareIntentListener);
        // The texture has already been passed to ShareSheet; CloseWindow then clears this field
        // and asks Unity to unload unused assets.
        CloseWindow();
    }

    public void CloseWindow() {
        MApplication.pause = false;
        gameObject.SetActive(false);
        shareTexture = null;
        Resources.UnloadUnusedAssets();
    }

    public void StartShareScreenShot() {
        MenuSound.TakeScreenshot();
        // The coroutine runs on the save manager's MonoBehaviour, with ShareScreenShot as its
        // callback and 1 as its second argument.
        SceneIsland.instance.saveManager.StartCoroutine(SceneIsland.instance.saveManager.TakeScreanShot(ShareScreenShot, 1));
    }

    public void ShareScreenShot(Texture2D tex) {
        string title = Localization.GetText("#Share");
        string body = Localization.GetText("#DinoShareScreenShot") + "\n" + GameUrl;
        ShareSheet.Share(title, body, tex, OnShareIntentListener);
    }

    /// <summary>
    /// The share result and app name are only logged.
    /// </summary>
    void OnShareIntentListener(bool result, String appName) {
        Debug.Log(result + " " + appName);
    }
}
