/*
 * Exercises the game's purchase, native SDK, ad, network time, cloud save and banner services, and
 * checks each one through what it leaves behind: grant events, the call and show lists recorded by
 * NativeSdk and AdNetwork, gold balance, timeScale and files on disk. Purchases grant only after
 * the paid flags on Billing (and NativeSdk for SDK payments) are set. The helpers also handle
 * state shared between tests: grant listeners on the shared Events.instance are always removed,
 * and the static MyNetworkTime instance is cleared so each time test builds its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
    /// <summary>
    /// Counts EventBuyItem events for productId raised while act runs, ignoring events for other
    /// products. The finally block detaches the listener even when act throws, so it never goes on
    /// counting in later tests.
    /// </summary>
    static int CountGrants(string productId, Action act)
    {
        int granted = 0;
        Events.EventDelegate<EventBuyItem> listener = e => { if (e.name == productId) granted++; };
        Events.instance.AddListener(listener);
        try { act(); }
        finally { Events.instance.RemoveListener(listener); }
        return granted;
    }

    static UnityCallSDK Sdk()
    {
        Services.Install();
        return new GameObject("UnityCallSDK").AddComponent<UnityCallSDK>();
    }

    static MyNetworkTime FreshNetworkTime()
    {
        // Clears the private static _instance so the next Instance read builds a new object under
        // this test's services, not one left by an earlier test.
        typeof(MyNetworkTime).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return MyNetworkTime.Instance;
    }

    [Fact]
    public void NoPurchaseIsGrantedWhileBillingAnswersUnpaid()
    {
        // With billing unpaid, Buy raises no grant and leaves the status false. Once it is marked
        // paid, the same call grants exactly once.
        Assert.Equal(0, CountGrants("coinpack1", () => MyIAP.instance.Buy("coinpack1")));
        Assert.False(IAPData.Status("coinpack1"));

        Billing.SetPaidForTest(true);
        Assert.Equal(1, CountGrants("coinpack1", () => MyIAP.instance.Buy("coinpack1")));
        Assert.True(IAPData.Status("coinpack1"));
    }

    [Fact]
    public void NativeSdkPaymentIsUnpaidUnlessATestPays()
    {
        var sdk = Sdk();
        // Frames(2) runs inside the counted action so a grant raised on a later frame is still
        // seen by the listener.
        Assert.Equal(0, CountGrants("coinpack1", () => { sdk.BuyCoin1200(null); Frames(2); }));
        Assert.Equal(new[] { ADsID.Gold_1200 }, NativeSdk.Calls);

        // Both flags are set here; the grant count then goes from 0 to 1.
        NativeSdk.SetPaidForTest(true);
        Billing.SetPaidForTest(true);
        Assert.Equal(1, CountGrants("coinpack1", () => { sdk.BuyCoin1200(null); Frames(2); }));
    }

    [Fact]
    public void NativeSdkAdCallsBackItsCodeOnALaterFrame()
    {
        var sdk = Sdk();
        int resurrected = 0;
        sdk.Resurrect(() => resurrected++);
        // The callback doesn't run during Resurrect itself, only after one frame.
        Assert.Equal(0, resurrected);
        Frames(1);
        Assert.Equal(1, resurrected);
        Assert.Equal(NativeSdk.CompanyName, sdk.companyName);

        UnityCallSDK.U3dCallSDKGameProgress("MainPageTimes", null);
        Assert.Equal("MainPageTimes", NativeSdk.Progress.Last()[0]);
    }

    [Fact]
    public void ACompletedRewardedVideoGrantsItsPlacementsReward()
    {
        MyPlayer.instance.NewGame();
        var stats = MyPlayer.instance.stats;
        // Food starts at 1 so the refill to MAX_FOOD is visible.
        stats.SetStatValue(StatEnum.FOOD, 1);
        EngineHost.BeginDefer();
        var sliders = new GameObject("Sliders").AddComponent<SlidersController>();
        sliders.HPBar = new GameObject("HPBar").AddComponent<Image>();
        sliders.FoodBar = new GameObject("FoodBar").AddComponent<Image>();
        sliders.petHPBar = new GameObject("PetHPBar").AddComponent<Image>();
        sliders.HPAddButton = new GameObject("HPAdd");
        sliders.FoodAddButton = new GameObject("FoodAdd");
        sliders.petHPAddButton = new GameObject("PetHPAdd");
        sliders.petHPPad = new GameObject("PetHPPad");
        sliders.panelAddStat = new GameObject("PanelAddStat");
        EngineHost.EndDefer();
        MyAppodeal.instance.Init();

        sliders.AddFoodButton();
        // The add-food offer pauses the game. Accepting it shows one Add_Food rewarded video, and
        // a frame later food is full and time runs again.
        Assert.Equal(0f, Time.timeScale);
        sliders.BtnAddStatYes();
        Frames(1);
        Assert.Equal(stats.GetStatValue(StatEnum.MAX_FOOD), stats.GetStatValue(StatEnum.FOOD));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { "RewardedVideo:Add_Food" }, AdNetwork.Shown);
    }

    [Fact]
    public void NoInterstitialWhileShowAdsIsFalse()
    {
        MyAppodeal.instance.Init();
        float gold = Balance.golds;
        Balance.noAds = true;
        // With noAds set, no interstitial is shown and gold is unchanged. With it cleared, one
        // frame later gold rises by 10.
        Assert.False(MyAppodeal.showInterstitial("Hide_Inventory"));
        Frames(1);
        Assert.Empty(AdNetwork.Shown);
        Assert.Equal(gold, Balance.golds);

        Balance.noAds = false;
        Assert.True(MyAppodeal.showInterstitial("Hide_Inventory"));
        Frames(1);
        Assert.Equal(gold + 10, Balance.golds);
    }

    [Fact]
    public void NetworkTimeIsFalseWithNoServer()
    {
        Services.Install(null, "off");
        var time = FreshNetworkTime();
        // Even after 1.5 s, with services installed as "off", no network time arrives.
        Thread.Sleep(1500);
        Assert.False(time.isNetworkTime);
    }

    [Fact]
    public void NetworkTimeIsTrueWithTheTimeServerUp()
    {
        Services.Install();
        var time = FreshNetworkTime();
        // Polls up to 100 times, 50 ms apart (about 5 s). Duration makes the 0–2 s bound hold
        // whether the server clock is ahead or behind.
        for (int i = 0; i < 100 && !time.isNetworkTime; i++) Thread.Sleep(50);
        Assert.True(time.isNetworkTime);
        Assert.InRange((time.GetTimeUTC() - DateTime.UtcNow).Duration().TotalSeconds, 0, 2);
    }

    [Fact]
    public void CloudSaveAndLoadRunOnSavedGameFiles()
    {
        new GameObject("DoOnMainThread").AddComponent<DoOnMainThread>();
        Social.localUser.Authenticate(null);
        string chosen = null;
        // The slot callback runs before SelectSlotToSave returns, since chosen is checked right
        // away.
        SaveController.SelectSlotToSave(name => chosen = name);
        Assert.NotNull(chosen);
        SaveController.SetCloudFileName(0, chosen);

        SaveController.Save(0, new SaveLoad { playerPosition = new Vector3(1f, 2f, 3f) }, true);
        // Five frames let the save write SavedGames/<name>.bin under DataPath.
        Frames(5);
        Assert.True(File.Exists(Path.Combine(DataPath, "SavedGames", chosen + ".bin")));

        SaveLoad loaded = null;
        // The result is checked with no frames in between, so this load completes within the call.
        SaveController.LoadFromCloud(0, data => loaded = data, url => { });
        Assert.Equal(new Vector3(1f, 2f, 3f), (Vector3)loaded.playerPosition);
    }

    [Fact]
    public void BannersComeFromTheFileServerFolder()
    {
        Services.Install();
        EngineHost.BeginDefer();
        var manager = new GameObject("BannerManager").AddComponent<BannerManager>();
        manager.BundleID = "com.example.survival";
        EngineHost.EndDefer();
        // Waits up to 100 frames, 10 ms apart, for the manager to finish initializing.
        for (int i = 0; i < 100 && !manager.isInit; i++) { Frames(1); Thread.Sleep(10); }

        var banner = Assert.Single(manager.Banners);
        Assert.Equal(MarketSettings.Banners + "google/app1.png", banner.imageURL);
        var image = new WWW(banner.imageURL);
        // Fails with the download error, or with "not done" if no bytes came back. The loaded
        // texture is 2 pixels wide.
        Assert.Null(image.error ?? (image.bytes.Length > 0 ? null : "not done"));
        Assert.Equal(2, image.texture.width);
    }
}
