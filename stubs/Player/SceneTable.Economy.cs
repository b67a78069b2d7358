// The scene table's economy parts (shop, sales, offers' reward panel, roulette, daily reward, rewarded chest): the
// inspector arrays and templates their code cannot run without, and the calls their buttons' inspector wiring makes.
using System;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Roulette;
using Survival.Interface.RewardedChest;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Shop;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The shop page of PanelOption: its three tabs (items, gold packs, egg packs), the item view with its five category
    // tabs and buttons, the pack list's slot template and the ingredient rows; the sales addon's five category markers.
    static void ShopPage(GameObject page)
    {
        var shop = page.GetComponent<PanelShop>();
        var tabs = page.Add("Tabs", typeof(ToggleGroup));
        shop.toggleGroup = tabs.Many<Toggle>("Tab", 3, typeof(Image), typeof(Toggle));
        var gold = page.Add("shopGold", typeof(PanelShopGold)).Inactive();
        var item = page.Add("shopItem", typeof(PanelShopItem));
        shop.shopGold = gold.GetComponent<PanelShopGold>();
        shop.shopItem = item.GetComponent<PanelShopItem>();
        foreach (var t in shop.toggleGroup) { t.group = tabs.GetComponent<ToggleGroup>(); t.onValueChanged.AddListener(on => { if (on) shop.SetSelectType(); }); }

        var content = gold.Add("Content", typeof(RectTransform));
        var slot = gold.Add("SlotTemplate", typeof(Image), typeof(Button), typeof(PanelShopSlotTemplate)).Inactive();
        slot.Set<PanelShopSlotTemplate>(s => { s.panelShop = shop.shopGold; s.bestPurchase = new GameObject[0]; });
        UIHost.AddPersistentListener(slot.GetComponent<Button>().onClick, (UnityEngine.Events.UnityAction)slot.GetComponent<PanelShopSlotTemplate>().ClickItem);
        gold.Set<PanelShopGold>(g => { g.panelContentRectTransform = (RectTransform)content.transform; g.panelTemplateRectTransform = (RectTransform)slot.transform; });

        var shopItem = shop.shopItem;
        shopItem.panelShop = shop;
        var categories = item.Add("Categories", typeof(ToggleGroup));
        shopItem.toggleGroup = categories.Many<Toggle>("Category", 5, typeof(Image), typeof(Toggle));
        foreach (var t in shopItem.toggleGroup) { t.group = categories.GetComponent<ToggleGroup>(); t.onValueChanged.AddListener(on => { if (on) shopItem.SetSelectType(); }); }
        var select = item.Add("panelSelectItem", typeof(PanelShopItemSelect)).GetComponent<PanelShopItemSelect>();
        shopItem.panelSelectItem = select;
        select.panelShopItem = shopItem;
        select.btnBuy = ClickButton(select.gameObject, "btnBuy", select.Buy);
        select.btnNext = ClickButton(select.gameObject, "btnNext", select.btnNextClick);
        select.btnPrev = ClickButton(select.gameObject, "btnPrev", select.btnPrevClick);
        select.btnInfo = ClickButton(select.gameObject, "btnInfo", select.ShowInfo);
        var rows = item.Add("panelShopItemIngredients", typeof(PanelShopItemIngredients)).Inactive();
        var rowContent = rows.Add("Content", typeof(RectTransform));
        var row = rows.Add("RowTemplate", typeof(PanelShopItemIngredientTemplate)).Inactive();
        rows.Set<PanelShopItemIngredients>(r => { r.panelContentRectTransform = (RectTransform)rowContent.transform; r.panelTemplateRectTransform = (RectTransform)row.transform; });
        select.panelShopItemIngredients = rows.GetComponent<PanelShopItemIngredients>();

        var markers = page.Add("SaleMarkers");
        var images = markers.Many<Image>("Marker", 5, typeof(Image));
        var texts = new Text[5];
        for (int i = 0; i < 5; i++) texts[i] = images[i].gameObject.Add("Text", typeof(Text)).GetComponent<Text>();
        page.Set<SalesPanelAddon>(a => { a.GroupSaleImages = images; a.GroupSaleText = texts; });
    }

    // The reward panel that purchases, offers and rewards show (RewardPanel.Instance): on a canvas of its own in SceneOffer's
    // scene, so that it shows while the offer window's canvas is switched off; six reward boxes, each with its rays (four ray
    // images).
    static RewardPanel RewardCanvas(Build b)
    {
        var panel = b.Root("RewardCanvas", typeof(Canvas)).Add("RewardPanel", typeof(RewardPanel)).Inactive();
        var boxes = panel.Add("Boxes", typeof(GridLayoutGroup)).Many<OfferRewardBox>("Box", 6, typeof(Image), typeof(OfferRewardBox));
        var rays = panel.Add("Rays").Many<RetroRaysReward>("Ray", 6, typeof(Image), typeof(RetroRaysReward));
        foreach (var r in rays)
        {
            var go = r.gameObject;
            r.RayMain = go.Add("RayMain", typeof(Image)).transform;
            r.RayBack = go.Add("RayBack", typeof(Image)).transform;
            r.RayFront = go.Add("RayFront", typeof(Image)).transform;
            r.RayAditional = go.Add("RayAditional", typeof(Image)).transform;
        }
        var reward = panel.GetComponent<RewardPanel>();
        reward.OfferRewardBoxes = boxes;
        reward.RaysImage = Array.ConvertAll(rays, r => (RectTransform)r.transform);
        reward.grids = new[] { boxes[0].transform.parent.GetComponent<GridLayoutGroup>() };
        reward.RewardTable = (RectTransform)panel.Add("RewardTable", typeof(RectTransform)).transform;
        reward.GetButton = ClickButton(panel, "GetButton", reward.ClaimReward).GetComponent<RectTransform>();
        return reward;
    }

    // The offer window's buttons, each variant's under its variant, with the calls their inspector wiring makes: buy and
    // watch (BtnBuy takes the selected offer, by its currency), the subscription variant's claim (BtnClaimCard; the other
    // variants' claim buttons get their call at run time), next and previous, close.
    static void OfferButtons(PanelOfferBuy offers)
    {
        for (int i = 0; i < offers.InterfaceVariants.Length; i++)
            foreach (var b in new[] { offers.BuyButtons[i], offers.WatchButton[i], offers.ClaimButtons[i] })
                b.transform.SetParent(offers.InterfaceVariants[i].transform, false);
        foreach (var b in offers.BuyButtons) UIHost.AddPersistentListener(b.onClick, (UnityEngine.Events.UnityAction)offers.BtnBuy);
        foreach (var b in offers.WatchButton) UIHost.AddPersistentListener(b.onClick, (UnityEngine.Events.UnityAction)offers.BtnBuy);
        UIHost.AddPersistentListener(offers.ClaimButtons[9].onClick, (UnityEngine.Events.UnityAction)offers.BtnClaimCard);
        offers.BtnNext = ClickButton(offers.gameObject, "BtnNext", offers.BtnNextClick);
        offers.BtnPrev = ClickButton(offers.gameObject, "BtnPrev", offers.BtnPrevClick);
        ClickButton(offers.gameObject, "BtnClose", offers.Hide);
    }

    // SceneOther's economy parts. The daily reward: its content (shown with a reward: seven day slots, the collect button)
    // and the no-connection note; its inspector's isTest is on, so that Show checks every second whether the reward is due
    // (Show is its only way in). The rewarded chest: the chest that falls over the HUD (a tap on the chest or its parachute
    // opens the parachute panel), and the parachute panel on a canvas of its own (watch the video, close), which
    // CanvasSwitcher switches on and off.
    static GameObject OtherEconomy(Build b, GameObject root)
    {
        var daily = root.Add("DailyReward", typeof(DailyRewardManager)).Inactive();
        var manager = daily.GetComponent<DailyRewardManager>();
        var content = daily.Add("Content").Inactive();
        manager.slots = content.Many<PanelDailyRewardSlot>("Day", 7);
        manager.Content = content;
        manager.NotConnection = daily.Add("NotConnection", typeof(Text)).Inactive();
        manager.CollectButton = ClickButton(content, "CollectButton", manager.TakeReward);
        manager.isTest = true;
        root.Set<SceneOther>(o => o.dailyRewardManager = manager);

        var checker = root.GetComponent<RewardedVideoChecker>();
        var chest = root.Add("RewardChest");
        checker.RewardChest = chest;
        var parachute = chest.Add("Parachute", typeof(Image), typeof(UniRx.Triggers.ObservablePointerClickTrigger));
        var box = chest.Add("Chest", typeof(Image), typeof(UniRx.Triggers.ObservablePointerClickTrigger));
        checker.Parachute = parachute.GetComponent<Image>();
        checker.ParachuteTrigger = parachute.GetComponent<UniRx.Triggers.ObservablePointerClickTrigger>();
        checker.Chest = box.GetComponent<Image>();
        checker.ChestTrigger = box.GetComponent<UniRx.Triggers.ObservablePointerClickTrigger>();
        var canvas = b.Root("ParachuteCanvas", typeof(Canvas));
        checker.Black = canvas.Add("Black", typeof(Image)).Inactive();
        checker.ParachutePanel = canvas.Add("ParachutePanel", typeof(Image)).Inactive();
        ClickButton(checker.ParachutePanel, "BtnWatch", checker.ShowVideo).onClick.AddListener(checker.OnCloseClick);
        ClickButton(checker.ParachutePanel, "BtnClose", checker.OnCloseClick);
        return root;
    }

    // SceneRoulette: the roulette panel (its close button) with its two eggs (gold, crystal eggs; left and right browse
    // them), each with its crack buttons and its day's milestones (a slider, a milestone template that opens the
    // milestone's info); the shared milestone info (rows, take), egg info (rows) and take (rows) panels.
    static void RouletteScene(Build b)
    {
        var root = Canvas(b, "SceneRoulette").AddComponents(typeof(SceneRoulette));
        var panel = root.Add("PanelRoulette", typeof(PanelRoulette)).Inactive();
        var roulette = panel.GetComponent<PanelRoulette>();
        roulette.bntLeft = ClickButton(panel, "BtnLeft", roulette.BtnClickLeft);
        roulette.bntRight = ClickButton(panel, "BtnRight", roulette.BtnClickRight);
        ClickButton(panel, "BtnClose", roulette.Hide);
        var info = ListPanel<PanelRouletteDayAwardInfo, PanelRouletteDayAwardInfoTemplate>(panel, "DayAwardInfo");
        info.Set<PanelRouletteDayAwardInfo>(i => i.btnTake = ClickButton(info, "BtnTake", i.BtnTakeClick));
        ListPanel<PanelRouletteEggInfo, PanelRouletteEggInfoTemplate>(panel, "EggInfo");
        ListPanel<PanelRouletteTake, PanelRouletteTakeTemplate>(panel, "Take");
        var currencies = new[] { Currency.GOLD, Currency.CRYSTAL_EGG };
        roulette.slots = new GameObject[currencies.Length];
        var btns = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < currencies.Length; i++)
        {
            var slot = panel.Add("Egg" + currencies[i], typeof(Animator), typeof(PanelRouletteEgg));
            var egg = slot.GetComponent<PanelRouletteEgg>();
            egg.currency = currencies[i];
            egg.panelRoulette = roulette;
            btns.Add(ClickButton(slot, "BtnCrash1", egg.BtnCrash1Egg).gameObject);
            btns.Add(ClickButton(slot, "BtnCrash10", egg.BtnCrash10Egg).gameObject);
            var day = slot.Add("DayAward", typeof(PanelRouletteDay));
            var slider = day.Add("Slider", typeof(Slider));
            var template = day.Add("DayAwardTemplate", typeof(Image), typeof(Button), typeof(PanelRouletteDayAward)).Inactive();
            UIHost.AddPersistentListener(template.GetComponent<Button>().onClick, (UnityEngine.Events.UnityAction)template.GetComponent<PanelRouletteDayAward>().ShowAwardInfo);
            day.Set<PanelRouletteDay>(d => { d.slider = slider.GetComponent<Slider>(); d.sliderTransform = (RectTransform)slider.transform; d.dayAwardTemplate = template; });
            egg.dayAward = day.GetComponent<PanelRouletteDay>();
            roulette.slots[i] = slot;
        }
        roulette.btns = btns.ToArray();
        root.Set<SceneRoulette>(s => s.panelRoulette = roulette);
    }

    // A pop-up list: hidden, with its rows' content and row template (set by the fields panelContentRectTransform and
    // panelTemplateRectTransform); the rest is auto-wired.
    static GameObject ListPanel<TPanel, TRow>(GameObject parent, string name) where TPanel : Component where TRow : Component
    {
        var go = parent.Add(name, typeof(TPanel)).Inactive();
        var content = go.Add("Content", typeof(RectTransform));
        var row = go.Add("RowTemplate", typeof(TRow)).Inactive();
        go.Field<TPanel>("panelContentRectTransform", content.transform);
        go.Field<TPanel>("panelTemplateRectTransform", row.transform);
        return go;
    }

    static Button ClickButton(GameObject parent, string name, UnityEngine.Events.UnityAction click)
    {
        var b = parent.Add(name, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }
}
