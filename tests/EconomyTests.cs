/*
 * Drives the running game through the command runner, using Run with click, call, frames and
 * seconds, and checks the economy from the player's side: shop purchases, paid packs, sales,
 * promotions, ads, the reward chest, daily rewards, the egg roulette, offers and subscriptions.
 * Most tests start a fresh game through NewGame, which waits for network time first. Balances are
 * set directly on Balance before a purchase, so each cost shows up as an exact difference. Paid
 * packs and real offers grant nothing until the test SDK and billing are both switched to paid.
 * The sale checker and the network-time instance carry over between tests, so tests reset them
 * explicitly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Shop;
using UnityEngine;
using Xunit;

public class EconomyTests : GameTest
{
    // A new game on slot 0 from the menu, as the menu's buttons start it, with network time; the offers the tutorial's end
    // opens are closed as their close button does.
    void NewGame(Action inMenu = null)
    {
        // inMenu runs after the network-time wait and before the slot is clicked, so data tweaks
        // such as J27's ad timers are in place when the game starts.
        BootToMenu();
        WaitForNetworkTime();
        inMenu?.Invoke();
        // These are the slot, difficulty 0 and no-tutorial calls the menu buttons make, in the
        // same order.
        Run("call PanelNewGameSlot.ClickSlot");
        Run("call PanelNewGame.SetDifficult 0");
        Run("call PanelNewGame.NoTutorial");
        // Sixty frames let the game scene load and the tutorial's end open its offers before they
        // are hidden.
        Run("frames 60");
        Run("call PanelOfferBuy.Hide");
        Run("frames 20");
        // A game is running only once the player has left the menu.
        Assert.False(MyPlayer.instance.inMenu);
    }

    /// <summary>
    /// Clears the private static _instance by reflection, so the next MyNetworkTime.Instance read
    /// creates a new instance.
    /// </summary>
    static void ForgetNetworkTime() => typeof(MyNetworkTime).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    // The network-time singleton outlives a test: one that a test left without a server is started again.
    static void WaitForNetworkTime()
    {
        // A leftover instance that never reached a server is dropped rather than waited on.
        if (!MyNetworkTime.Instance.isNetworkTime)
            ForgetNetworkTime();
        // Polls up to 100 times at 50 ms, about five seconds in all, before the assert fails.
        for (int i = 0; i < 100 && !MyNetworkTime.Instance.isNetworkTime; i++) Thread.Sleep(50);
        Assert.True(MyNetworkTime.Instance.isNetworkTime);
    }

    /// <summary>
    /// Item counts are read before and after each action, and the tests compare the two.
    /// </summary>
    static int Count(string item) => MyPlayer.instance.items.GetItemCountByTemplateId(item);

    /// <summary>
    /// Includes inactive objects, so hidden panels can be checked; First throws if no such
    /// component exists.
    /// </summary>
    static T Live<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>(true).First();

    // Runs a sale of the data (by name) from now on, as SalesChecker starts one after its pause.
    static void StartSale(string name)
    {
        // Setting StartTime to now makes the sale's duration run from this moment, and setting
        // ActiveSale skips the pause SalesChecker would otherwise wait out.
        var sale = ParseObjects.instance.Sales.AutoSales.First(s => s.Name == name);
        sale.StartTime = MyNetworkTime.Instance.GetTimeUTC();
        SalesChecker.Instance.CurrentSale.ActiveSale = sale;
    }

    /// <summary>
    /// Clears any active sale and starts a pause of 3600 s from now, so no sale opens mid-test; J25
    /// later backdates this start to end the pause.
    /// </summary>
    static void NoSale()
    {
        SalesChecker.Instance.CurrentSale.ActiveSale = null;
        SalesChecker.Instance.CurrentSale.CurrentDownTime = 3600;
        SalesChecker.Instance.CurrentSale.CurrentDownTimeStart = MyNetworkTime.Instance.GetTimeUTC();
    }

    [Fact]
    public void J22_ShopSellsAnItemForGoldThroughTheRewardPanel()
    {
        NewGame();
        NoSale();
        Assert.StartsWith("clicked", Run("click PanelSliderMenu/BtnShop"));
        Assert.Equal("20", Live<PanelShopItemSelect>().textCost.text);   // shop_wood: 20 Wood for 20 gold

        // One gold short of the 20: Buy must leave the balance unchanged and keep the reward panel
        // closed.
        Balance.golds = 19;
        Run("call PanelShopItemSelect.Buy");
        Assert.Equal(19, Balance.golds);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);

        // With 50 gold the 20 are taken at once (50 − 20 = 30), but the Wood arrives only when the
        // reward panel's claim runs, giving Wood + 20.
        Balance.golds = 50;
        int wood = Count("Wood");
        Run("call PanelShopItemSelect.Buy");
        Assert.Equal(30, Balance.golds);
        Assert.True(RewardPanel.Instance.gameObject.activeSelf);
        Assert.Equal(wood, Count("Wood"));
        // Run returns a status text, and "done" confirms the claim call ran.
        Assert.Equal("RewardPanel.ClaimReward done", Run("call RewardPanel.ClaimReward"));
        Assert.Equal(wood + 20, Count("Wood"));
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void J23_GoldAndEggPacksArriveOnlyWhenPaidAndOnce()
    {
        NewGame();
        NoSale();
        Run("call PanelSliderMenu.OpenShop");
        Run("call PanelShop.AddGold");
        // Both balances are recorded once the gold tab is open, and every total below is checked
        // against them.
        float gold = Balance.golds, eggs = Balance.crystalEgg;

        // Unpaid, the click grants nothing and no receipt is stored.
        Assert.StartsWith("clicked", Run("click shopGold/Content/Item_0"));   // coinpack1: 1200 gold
        Frames(2);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
        Assert.Empty(IAPData.Load().buyList);

        // Both the native SDK and billing must report paid before a pack is granted.
        NativeSdk.SetPaidForTest(true);
        Billing.SetPaidForTest(true);
        Run("click shopGold/Content/Item_0");
        Frames(2);
        Run("call RewardPanel.ClaimReward");
        Assert.Equal(gold + 1200, Balance.golds);
        // Exactly one receipt is kept, and it is marked issued so that reopening the packs does
        // not grant it again.
        var receipt = Assert.Single(IAPData.Load().buyList);
        Assert.True(receipt.isIssued);

        // Opening the packs again grants kept receipts that were not granted: none.
        Run("call PanelShop.AddGold");
        Frames(2);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
        Assert.Equal(gold + 1200, Balance.golds);

        // noAds starts false, so the flag seen after claiming comes from coinpack6.
        Assert.False(Balance.noAds);
        Run("click shopGold/Content/Item_5");   // coinpack6: 84000 gold and no ads
        Frames(2);
        Run("call RewardPanel.ClaimReward");
        Assert.Equal(gold + 1200 + 84000, Balance.golds);
        Assert.True(Balance.noAds);

        // The egg tab after the gold tab: the gold tab goes off, and the list holds the egg packs.
        Assert.StartsWith("clicked", Run("click PanelShop/Tabs/Tab3"));
        Assert.False(Live<PanelShop>().toggleGroup[1].isOn);
        Run("click shopGold/Content/Item_2");   // eggpack3: 10 eggs
        // The last SDK call must be the ten-egg product id, which shows the click reached this egg
        // pack.
        Assert.Equal(ADsID.CrystalEgg_10, NativeSdk.Calls[NativeSdk.Calls.Count - 1]);
        Frames(2);
        Run("call RewardPanel.ClaimReward");
        // The egg total is 10 from eggpack3 plus one essence egg per 1200 gold bought: 1200 / 1200
        // = 1 for coinpack1 and 84000 / 1200 = 70 for coinpack6.
        Assert.Equal(eggs + 10 + 1 + 70, Balance.crystalEgg);   // with the GOLD essence's egg per 1200 gold bought
    }

    [Fact]
    public void J25_ASaleStartsAfterItsPauseShowsItsPriceAndEndsAfterItsDuration()
    {
        NewGame();
        var sales = SalesChecker.Instance;
        NoSale();
        // At the 30 frames a second the tests count with, 100 frames is about 3.3 s, just over one
        // check.
        Frames(100);   // the check runs every 3 s
        Assert.Null(sales.CurrentSale.ActiveSale);
        Assert.False(sales.SalesButton.gameObject.activeSelf);

        // Backdating the pause start by 3601 s puts it one second past the 3600 s pause set by
        // NoSale, so the next check opens a sale.
        sales.CurrentSale.CurrentDownTimeStart = MyNetworkTime.Instance.GetTimeUTC().AddSeconds(-3601);
        Frames(100);
        Assert.NotNull(sales.CurrentSale.ActiveSale);
        Assert.True(sales.SalesButton.gameObject.activeSelf);

        StartSale("sale_resources");   // Resources at half price
        Run("call PanelSliderMenu.OpenShop");
        var addon = Live<SalesPanelAddon>();
        Assert.True(addon.GroupSaleImages[0].gameObject.activeSelf);   // the Resources tab's marker
        Assert.True(addon.NewPricePlank.activeSelf);
        // 20 at −50% shows as 10.
        Assert.Equal("10", addon.NewPriceText.text);   // shop_wood: 20
        Assert.Equal("-50%", addon.PricePercentCoefText.text);
        // Exactly the sale price: the purchase takes all 10 gold.
        Balance.golds = 10;
        Run("call PanelShopItemSelect.Buy");
        Assert.Equal(0, Balance.golds);
        Run("call RewardPanel.ClaimReward");
        Run("call PanelOption.Close");

        // Backdating the start by 3601 s puts the sale past its duration, so the next check ends
        // it and sets a new pause between 300 and 600 s.
        sales.CurrentSale.ActiveSale.StartTime = MyNetworkTime.Instance.GetTimeUTC().AddSeconds(-3601);
        Frames(100);
        Assert.Null(sales.CurrentSale.ActiveSale);
        Assert.InRange(sales.CurrentSale.CurrentDownTime, 300, 600);
        Assert.False(sales.SalesButton.gameObject.activeSelf);
        Run("call PanelSliderMenu.OpenShop");
        // Once no sale runs, the addon hides both the price plank and the tab marker.
        Assert.False(addon.NewPricePlank.activeSelf);
        Assert.False(addon.GroupSaleImages[0].gameObject.activeSelf);
    }

    [Fact]
    public void J26_APurchaseInsideAPromotionsDatesAddsItsBonus()
    {
        NewGame();
        NoSale();
        Run("call PanelSliderMenu.OpenShop");
        // 40 gold pays for two lots of 20 Wood.
        Balance.golds = 40;
        int rope = Count("Rope");
        Run("call PanelShopItemSelect.Buy");   // 20 Wood: the Wood promotion gives a Rope per 20 Wood
        Run("call RewardPanel.ClaimReward");
        Assert.Equal(rope + 1, Count("Rope"));

        // Ending the Wood essence a minute ago puts purchases outside its dates: the second lot
        // still arrives, giving 40 Wood in all, but no second Rope.
        ParseObjects.instance.Essences.GetEssences().First(e => e.Name == "Wood").DateEnd = MyNetworkTime.Instance.GetTimeUTC().AddMinutes(-1);
        Run("call PanelShopItemSelect.Buy");
        Run("call RewardPanel.ClaimReward");
        Assert.Equal(rope + 1, Count("Rope"));
        Assert.Equal(40, Count("Wood"));
    }

    [Fact]
    public void J27_TheNoAdsCountdownShowsAnInterstitialUntilNoAdsIsBought()
    {
        // The countdown values are lowered before the game starts, so the no-ads panel opens after
        // about 5 s and counts 3.
        NewGame(() => { ParseObjects.instance.defaultValue.ADS_TIMER = 5; ParseObjects.instance.defaultValue.ADS_TIMER_SHOW = 3; });
        var noAds = Live<NoAdsOffer>();
        float gold = Balance.golds;
        // Five seconds at 30 frames plus a margin: the panel is up and its timer reads 3.
        Frames(5 * 30 + 5);
        Assert.True(noAds.panel.activeSelf);
        Assert.EndsWith(" 3", noAds.textTimer.text);
        // After the 3 s countdown the interstitial is shown, 10 gold is added and the panel
        // closes.
        Frames(3 * 30 + 5);
        Assert.Contains("Interstitial:No Ads Offer", AdNetwork.Shown);
        Assert.Equal(gold + 10, Balance.golds);
        Assert.False(noAds.panel.activeSelf);

        // After coinpack6 sets noAds, twenty seconds of frames must add no ad and leave the panel
        // closed.
        NativeSdk.SetPaidForTest(true);
        Billing.SetPaidForTest(true);
        Run("call PanelSliderMenu.OpenShop");
        Run("call PanelShop.AddGold");
        Run("click shopGold/Content/Item_5");   // coinpack6 sets no ads
        Frames(2);
        Run("call RewardPanel.ClaimReward");
        Run("call PanelOption.Close");
        Assert.True(Balance.noAds);
        int shown = AdNetwork.Shown.Count;
        Frames(20 * 30);
        Assert.Equal(shown, AdNetwork.Shown.Count);
        Assert.False(noAds.panel.activeSelf);
    }

    [Fact]
    public void J28_AfterItsIntervalTheChestFallsAndItsVideoGivesOneAwardPerGroup()
    {
        NewGame();
        var chest = Survival.Interface.RewardedChest.RewardedVideoChecker.Instance;
        // 175 s leaves the chest hidden, five seconds short of the interval; six more seconds
        // cross it.
        Frames(175 * 30);
        Assert.False(chest.RewardChest.activeSelf);
        Frames(6 * 30);   // three minutes
        Assert.True(chest.RewardChest.activeSelf);

        Assert.StartsWith("clicked", Run("click RewardChest/Chest"));
        Frames(4);
        Assert.True(chest.ParachutePanel.activeInHierarchy);
        float gold = Balance.golds, eggs = Balance.crystalEgg;
        int meat = Count("CookedMeat"), dinoEggs = Count("GalimimEgg") + Count("LionEgg");
        // Watch plays the rewarded video, and GetButton then claims both groups' awards.
        Run("click BtnWatch");
        Frames(2);
        Assert.Contains("RewardedVideo:ParachuteRewardVideo", AdNetwork.Shown);
        Run("click GetButton");
        // Egg group: one of its egg items and its crystal egg; PetReward group: its meat and one of its gold awards.
        Assert.Equal(dinoEggs + 1, Count("GalimimEgg") + Count("LionEgg"));
        Assert.Equal(eggs + 1, Balance.crystalEgg);
        Assert.Equal(meat + 3, Count("CookedMeat"));
        // The gold award comes in one of two sizes, so either difference passes.
        Assert.Contains(Balance.golds - gold, new[] { 50f, 150f });
        // The watch button closed the chest's panel too: the game runs on.
        for (int i = 0; i < 30 && chest.ParachutePanel.activeSelf; i++) Frames(1);
        // With the panel closed, game time runs: five seconds advance Time.time by 5, to one
        // decimal place.
        float time = Time.time;
        Run("seconds 5");
        Assert.Equal(time + 5, Time.time, 1);
    }

    [Fact]
    public void J29_TheDailyRewardBecomesDueIsTakenAdvancesAndResetsAfterAMissedDay()
    {
        NewGame();
        var daily = SceneOther.instance.dailyRewardManager;
        Frames(45);   // its first check sets the first reward an hour ahead
        long now = MyNetworkTime.Instance.GetTimeUTCSecond();
        // NextPushTime is in network-time seconds; an hour ahead lands in 3590..3600 once the
        // frames above have elapsed.
        Assert.InRange(PlayerPrefsX.GetLong("NextPushTime") - now, 3590, 3600);
        Assert.False(daily.gameObject.activeSelf);

        // Due puts the next reward late seconds in the past and gives the manager 35 frames to
        // notice.
        void Due(long late) { PlayerPrefsX.SetLong("NextPushTime", MyNetworkTime.Instance.GetTimeUTCSecond() - late); Frames(35); }
        Due(1);
        Assert.True(daily.gameObject.activeSelf);
        Assert.True(daily.slots[0].CurrentDay.activeSelf);
        float gold = Balance.golds;
        Run("click CollectButton");
        Assert.Equal(gold + 50, Balance.golds);   // day 1
        Assert.False(daily.gameObject.activeSelf);
        Frames(35);
        Assert.False(daily.gameObject.activeSelf);   // the next one is a day ahead

        Due(1);
        Assert.True(daily.slots[1].CurrentDay.activeSelf);
        Assert.True(daily.slots[0].Checkmark.activeSelf);
        Run("click CollectButton");
        // 150 is day 1's 50 plus day 2's 100.
        Assert.Equal(gold + 150, Balance.golds);   // day 2

        Due(86401);   // a day missed: back to day 1
        Assert.True(daily.slots[0].CurrentDay.activeSelf);
        Run("click CollectButton");
        // The total grows by 50, day 1's amount again, so the streak restarted.
        Assert.Equal(gold + 200, Balance.golds);
    }

    [Fact]
    public void J30_CrackingEggsSpendsTheirCostGivesAwardsAndTheDailyMilestoneIsTakenOnce()
    {
        NewGame();
        // 99 is one short of a crack's cost of 100, so nothing is spent and no reward opens.
        Run("click BtnRoulette");
        Frames(5);
        Balance.golds = 99;
        Run("click EggGOLD/BtnCrash1");   // 100 gold a crack
        Assert.Equal(99, Balance.golds);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);

        Balance.golds = 1000;
        Run("click EggGOLD/BtnCrash1");
        Assert.Equal(900, Balance.golds);
        Assert.True(RewardPanel.Instance.gameObject.activeSelf);
        Run("click GetButton");
        Run("click EggGOLD/BtnCrash10");   // 900 gold for ten
        Run("click GetButton");
        // One crack plus ten makes 11, counted per currency in PlayerPrefs. Gold stands at 1000 −
        // 100 − 900 = 0 before any award, so in the sum below the remaining gold divided by 50
        // counts the gold awards.
        Assert.Equal(11, PlayerPrefs.GetInt("RouletteCountGOLD"));
        // One award a crack: 50 gold, a Litopterna or Lion egg, or 3 Meat.
        Assert.Equal(11, (int)Balance.golds / 50 + Count("LitopternaEgg") + Count("LionEgg") + Count("Meat") / 3);

        // The 5-crack milestone: 3 Meat and 100 gold, taken once.
        float gold = Balance.golds;
        int meat = Count("Meat");
        // Item_0 is the 5-crack milestone. Taking it a second time adds nothing, and Item_1's 20
        // cracks are beyond the 11 made.
        Run("click EggGOLD/DayAward/Slider/Item_0");
        Run("click BtnTake");
        Assert.Equal(gold + 100, Balance.golds);
        Assert.Equal(meat + 3, Count("Meat"));
        Run("click EggGOLD/DayAward/Slider/Item_0");
        Run("click BtnTake");
        Assert.Equal(gold + 100, Balance.golds);
        Run("click EggGOLD/DayAward/Slider/Item_1");   // 20 cracks: not reached
        Run("click BtnTake");
        Assert.Equal(gold + 100, Balance.golds);
        // The close button must hide the roulette panel.
        Assert.StartsWith("clicked", Run("click PanelRoulette/BtnClose"));
        Assert.False(Live<Survival.Interface.Game.Roulette.PanelRoulette>().gameObject.activeSelf);
    }

    [Fact]
    public void EachRouletteAwardIsWonAsOftenAsItsWeightGives()
    {
        // Crystal eggs: 2 crystal eggs (weight 3), GalimimEgg (5), PteranodonEgg (1), MosasaurusEgg (1): 10 in all.
        var crystal = ParseObjects.instance.roulette.GetAwardType(Currency.CRYSTAL_EGG);
        // 10000 draws with weights 3, 5, 1 and 1 out of 10 give expected counts of 1000 for each
        // weight-1 egg, 5000 Galimim eggs and 3000 crystal-egg wins. The ranges allow about ±15%,
        // ±6% and ±10%.
        var won = crystal.GetAwards(10000);
        int Items(string name) => won.items.Where(i => i.name == name).Sum(i => i.amount);
        Assert.InRange(Items("MosasaurusEgg"), 850, 1150);
        Assert.InRange(Items("PteranodonEgg"), 850, 1150);
        Assert.InRange(Items("GalimimEgg"), 4700, 5300);
        // Each crystal-egg win is 2 eggs, so half the sum is the win count. Single requires the
        // money wins to come back as one entry.
        Assert.InRange(won.moneys.Single().amount / 2, 2700, 3300);
    }

    static OfferChecker Offers => OfferChecker.Instance;
    /// <summary>
    /// Names are sorted, so comparisons don't depend on the order of presentation.
    /// </summary>
    static string[] Presented => Offers.PresentedOffers.Select(o => o.Name).OrderBy(n => n).ToArray();

    // Opens the offer window as the HUD's offer button does, and selects an offer as its box in the scroll does.
    static void OpenOffers()
    {
        Assert.StartsWith("clicked", Run("click OfferButton"));
        Frames(4);
    }

    // The paid offer's reward panel, once the SDK's answer has shown it, claimed by its button.
    static void ClaimReward()
    {
        // Waits up to 30 frames for the SDK's answer to open the reward panel.
        for (int i = 0; i < 30 && !RewardPanel.Instance.gameObject.activeInHierarchy; i++) Frames(1);
        Assert.StartsWith("clicked", Run("click GetButton"));
    }

    static void Select(string offer)
    {
        // Selects through the panel's own method, then confirms that the checker's selection
        // followed.
        Run("call PanelOfferBuy.UpdateSelectedOffer " + offer);
        Assert.Equal(offer, Offers.SelectedOffer.Value.Name);
    }

    [Fact]
    public void J24_OffersAppearByTheirRulesAndGoldEggAndAdOffersAreRewarded()
    {
        NewGame();
        Assert.True(SceneController.instance.OfferButton.gameObject.activeSelf);
        // A new game with network time presents exactly these eight offers, compared sorted by
        // name.
        Assert.Equal(new[] { "dino_mosasaurus", "dino_pteranodon", "first_purchase_01", "offer_lion", "offer_rope", "offer_tools", "subscription_001", "view_ads_small" }, Presented);
        OpenOffers();

        Balance.golds = 100;
        Select("offer_tools");   // 150 gold: StoneKirk, StoneHammer, Torch
        Run("call PanelOfferBuy.BtnBuy");
        // 100 is short of 150, so the purchase is refused and the go-to-shop prompt opens instead
        // of a reward.
        Assert.Equal(100, Balance.golds);
        Assert.True(Live<GoToShop>().gameObject.activeSelf);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
        Balance.golds = 200;
        Run("call PanelOfferBuy.BtnBuy");
        // 200 − 150 = 50 left.
        Assert.Equal(50, Balance.golds);
        Run("click GetButton");
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Count("StoneKirk"), Count("StoneHammer"), Count("Torch") });
        Assert.DoesNotContain("offer_tools", Presented);   // bought once: hidden

        Balance.crystalEgg = 10;
        Select("offer_lion");   // 10 crystal eggs: a Lion
        Run("call PanelOfferBuy.BtnBuy");
        Assert.Equal(0, Balance.crystalEgg);
        Run("click GetButton");
        Assert.True(MyPlayer.instance.petCollection.pets.ContainsKey("Lion"));

        Balance.ancillary = 5;
        Select("offer_rope");   // 5 ancillary: two Ropes
        Run("call PanelOfferBuy.BtnBuy");
        Assert.Equal(0, Balance.ancillary);
        Run("click GetButton");
        Assert.Equal(2, Count("Rope"));

        Select("view_ads_small");   // an ad: 200 gold
        Run("call PanelOfferBuy.BtnBuy");
        Frames(2);
        // The ad's SDK call is recorded, and claiming brings the gold to 50 + 200 = 250.
        Assert.Contains(ADsID.FreeGold, NativeSdk.Calls);
        Run("click GetButton");
        Assert.Equal(250, Balance.golds);
    }

    [Fact]
    public void J24_RealOffersGoToBillingAndTheSubscriptionIsClaimedOncePerInterval()
    {
        NewGame();
        OpenOffers();
        float gold = Balance.golds, eggs = Balance.crystalEgg;
        Select("first_purchase_01");   // a CrystallSword, 1200 gold, 10 crystal eggs
        Assert.StartsWith("no active object", Run("click ClaimButtons9"));   // the subscription's claim: not this variant's
        // Unpaid, the real-money purchase reaches the SDK with its product but grants nothing, and
        // the offer stays presented.
        Run("call PanelOfferBuy.BtnBuy");
        Frames(2);
        Assert.Contains(ADsID.PrimitiveManGift, NativeSdk.Calls);
        Assert.False(RewardPanel.Instance.gameObject.activeSelf);
        Assert.Equal(gold, Balance.golds);
        Assert.Contains("first_purchase_01", Presented);

        NativeSdk.SetPaidForTest(true);
        Billing.SetPaidForTest(true);
        Run("call PanelOfferBuy.BtnBuy");
        ClaimReward();
        Assert.Equal(gold + 1200, Balance.golds);
        Assert.Equal(eggs + 10, Balance.crystalEgg);
        Assert.Equal(1, Count("CrystallSword"));
        Frames(31);   // the offers' check each second
        Assert.DoesNotContain("first_purchase_01", Presented);

        Select("subscription_001");   // 10 crystal eggs on purchase, then 2 a day
        Run("call PanelOfferBuy.BtnBuy");
        ClaimReward();
        // The total grows by 20: 10 from first_purchase_01 and 10 from the subscription's
        // purchase.
        Assert.Equal(eggs + 20, Balance.crystalEgg);
        var claim = Live<PanelOfferBuy>().ClaimButtons[9];
        // Right after purchase, the first interval can be claimed. Claiming adds 2 eggs and locks
        // the button.
        Assert.Equal(ClaimButtonState.Claim, Offers.ClaimButtonStateCheck());
        Run("call PanelOfferBuy.BtnClaimCard");
        Run("click GetButton");
        Assert.Equal(eggs + 22, Balance.crystalEgg);
        Assert.Equal(ClaimButtonState.Locked, Offers.ClaimButtonStateCheck());
        Assert.False(claim.interactable);

        // A day later the next interval is due.
        var card = Offers.SelectedOffer.Value.Card;
        // The card's start and the stored egg-timer date, in yyyy-MM-dd form, are both moved back
        // a day, and the panel is refreshed so the next interval is due.
        card.CardStart = card.CardStart.AddDays(-1);
        PlayerPrefs.SetString(PlayerPrefsIDS.CrystalEggTimer, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
        Live<PanelOfferBuy>().UpdateSelectOffer();
        Assert.Equal(ClaimButtonState.Claim, Offers.ClaimButtonStateCheck());
        Assert.True(claim.interactable);
        Run("call PanelOfferBuy.BtnClaimCard");
        Run("click GetButton");
        // The total grows by 24, as the second interval adds another 2.
        Assert.Equal(eggs + 24, Balance.crystalEgg);
    }

    [Fact]
    public void WithoutNetworkTimeNoOfferSaleOrDailyRewardStarts()
    {
        // The finally block clears the instance this test leaves without a server even if an
        // assert fails, so the next NewGame waits on a fresh one.
        try
        {
            BootToMenu();
            Services.Install(null, "off");   // as the Player's --ntp off
            // Forgetting the instance after turning time off makes the next one start without a
            // server.
            ForgetNetworkTime();
            Run("call PanelNewGameSlot.ClickSlot");
            Run("call PanelNewGame.SetDifficult 0");
            Run("call PanelNewGame.NoTutorial");
            // 160 frames cover the scene load and a first check of each system.
            Frames(160);
            Assert.False(MyNetworkTime.Instance.isNetworkTime);

            Assert.False(PanelOfferBuy.Instance.transform.parent.gameObject.activeSelf);   // the tutorial's end opens no offers
            Assert.False(SceneController.instance.OfferButton.gameObject.activeSelf);
            Assert.Null(SalesChecker.Instance.CurrentSale.ActiveSale);   // a first sale has no pause: it would have started
            Assert.False(SalesChecker.Instance.SalesButton.gameObject.activeSelf);
            var daily = SceneOther.instance.dailyRewardManager;
            // The daily reward window opens, but shows its no-connection state rather than its
            // content.
            Assert.True(daily.gameObject.activeSelf);
            Assert.True(daily.NotConnection.activeSelf);
            Assert.False(daily.Content.activeSelf);
        }
        finally
        {
            ForgetNetworkTime();
        }
    }

    [Fact]
    public void EveryFifthCloseOfTheMenuShowsAnInterstitial()
    {
        NewGame();
        float gold = Balance.golds;
        // Opens and closes the inventory n times and returns how many Hide_Inventory interstitials
        // have been shown so far in total.
        int Closes(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Run("call PanelSliderMenu.OpenInventory");
                Run("click PanelOption/CloseButton");
                Frames(2);
            }
            return AdNetwork.Shown.Count(a => a == "Interstitial:Hide_Inventory");
        }
        // Four closes show no ad, and the fifth shows one and adds 10 gold; the next four show
        // none and the tenth shows a second.
        Assert.Equal(0, Closes(4));
        Assert.Equal(1, Closes(1));
        Assert.Equal(gold + 10, Balance.golds);
        Assert.Equal(1, Closes(4));
        Assert.Equal(2, Closes(1));
    }
}
