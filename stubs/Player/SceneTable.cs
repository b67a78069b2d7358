// The scene table: what each scene the code loads holds, as Unity's scene files would (DESIGN.md, "The Player").
// Each object is a list of component types of src/; auto-wiring (Wiring.cs) fills the serialized references;
// only the inspector values the code cannot run without are set here.
using System;
using System.Collections.Generic;
using Survival.Interface.Menu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public static partial class SceneTable
{
    public static void Register()
    {
        var s = EngineHost.Scenes;
        s.Clear();
        s[GamePlayer.FirstScene] = Build.Scene(Logo);
        s["SceneLoader"] = Build.Scene(Loader);
        s["Menu"] = Build.Scene(Menu);
        s["Island"] = s["Island_low"] = Build.Scene(Island);
        foreach (var (name, body) in UiScenes)
            s[name] = s[name + "_low"] = Build.Scene(body);
    }

    static GameObject Camera(Build b) => b.Root("Main Camera", typeof(Camera)).Tagged("MainCamera");
    static GameObject Canvas(Build b, string name = "Canvas") => b.Root(name, typeof(Canvas));
    static GameObject EventSystem(Build b) => b.Root("EventSystem", typeof(EventSystem));

    // The first scene: the logo, and the objects that live on through every scene (native SDK bridge, main-thread queue,
    // cross-promotion banner list, push, Google Play sign-in).
    static void Logo(Build b)
    {
        Camera(b);
        EventSystem(b);
        Canvas(b).Add("Logo", typeof(Image), typeof(Logo));
        var sdk = b.Root("UnityCallSDK", typeof(UnityCallSDK));
        var overlay = sdk.Add("SdkCanvas", typeof(Canvas));
        overlay.Add("MaskMgr", typeof(MaskMgr));
        var dialog = overlay.Add("DialogMgr", typeof(DialogMgr));
        var panel = dialog.Add("Panel", typeof(Image));
        dialog.Set<DialogMgr>(d => { d.panel = panel; d.text = panel.Add("Text", typeof(Text)).GetComponent<Text>(); });
        b.Root("DoOnMainThread", typeof(DoOnMainThread));
        b.Root("BannerManager", typeof(BannerManager)).Set<BannerManager>(m => m.BundleID = "com.example.survival");
        b.Root("AppMetricaPush", typeof(AppMetricaPush));
        b.Root("GPGSLogin", typeof(GPGSLogin));
        LogoInfo(b);
    }

    static void Loader(Build b)
    {
        Camera(b);
        Canvas(b).Add("Loading", typeof(SceneLoader));
    }

    static void Menu(Build b)
    {
        Camera(b);
        EventSystem(b);
        // The banner loader of the menu: shows the cross-promotion banner of the BannerManager that the first scene keeps;
        // first in the scene, so that it listens before the menu's SceneLoadManager reports the UI loaded.
        var bigCanvas = Canvas(b, "BannerCanvas");
        var small = bigCanvas.Add("PanelBanner").Inactive();
        var big = bigCanvas.Add("PanelBannerBig").Inactive();
        var bigBack = big.Add("ImageBannerBigBack", typeof(Image));
        b.Root("BannerLoaderMenu", typeof(BannerLoaderMenu)).Set<BannerLoaderMenu>(l =>
        {
            l.nextScene = "";
            l.ShowBanner = true;
            l.BigCanvas = bigCanvas;
            l.PanelBanner = small;
            l.ImageBannerSmall = small.Add("ImageBannerSmall", typeof(Image), typeof(Button)).GetComponent<Image>();
            l.PanelBannerBig = big;
            l.ImageBannerBigBack = bigBack;
            l.ImageBannerBig = bigBack.Add("ImageBannerBig", typeof(Image), typeof(Button)).GetComponent<Image>();
            l.bannerManager = UnityEngine.Object.FindObjectOfType<BannerManager>();
            l.ImageBannerSmall.GetComponent<Button>().onClick.AddListener(l.ClickBanner);
            l.ImageBannerBig.GetComponent<Button>().onClick.AddListener(l.ClickBanner);
        });
        var root = b.Root("SceneMenu", typeof(SceneMenu), typeof(SceneContext), typeof(Survival.Menu.MenuInstaller), typeof(SceneLoadManager), typeof(SaveManager))
            .Set<SceneContext>(c => c.autoRun = false)
            .NoWire<SaveManager>(nameof(SaveManager.cellLoader), nameof(SaveManager.spawnResourceController), nameof(SaveManager.spawnAnimalController));
        var canvas = Canvas(b);
        var menu = canvas.Add("PanelMenu", typeof(PanelMenu));
        // Three save slots, ids 0 to 2.
        var newGame = canvas.Add("PanelNewGame", typeof(PanelNewGame)).Inactive();
        var slots = newGame.Many<PanelNewGameSlot>("Slot", 3, typeof(Button), typeof(PanelNewGameSlot));
        var load = canvas.Add("PanelLoad", typeof(PanelLoad)).Inactive();
        var loadSlots = load.Many<PanelLoadSlot>("Slot", 3, typeof(Button), typeof(PanelLoadSlot));
        for (int i = 0; i < 3; i++) slots[i].id = loadSlots[i].id = i;
        newGame.Set<PanelNewGame>(p => p.slots = slots);
        load.Set<PanelLoad>(p => p.slots = loadSlots);
        menu.Field<PanelMenu>("PixelOffer", canvas.Add("PixelOffer", typeof(MenuOffer)).Inactive());
        MenuInfo(canvas, menu);
        MenuScreens(menu, newGame.GetComponent<PanelNewGame>(), load.GetComponent<PanelLoad>());
        MenuSaves(canvas, slots, loadSlots);
        b.Root("PushController", typeof(PushController));
    }

    // The UI scenes SceneLoadManager loads additively into the island, in this order (scenelist); the last one also
    // holds the island's Zenject SceneContext, which then sees the installers of all of them.
    public static readonly string[] IslandScenes = { "SceneLoading", "SceneOption", "SceneOther", "SceneRoulette", "SceneTutorial", "SceneNews", "SceneOffer", "SceneQuest" };

    static void Island(Build b)
    {
        EventSystem(b);
        var ground = b.Root("Ground", typeof(BoxCollider)).Set<BoxCollider>(c => { c.center = new Vector3(0, -0.5f, 0); c.size = new Vector3(2000, 1, 2000); });
        Camera(b).AddComponents(typeof(ThirdPersonCameraController), typeof(CameraClipLayer));
        b.Root("Directional Light", typeof(Light));
        var player = b.Root("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(ThirdPersonCharacter), typeof(UserControlPerson),
                typeof(PlayerAutoTarget), typeof(PlayerMoveSound), typeof(PlayerSound), typeof(ShootController))
            .Tagged("Player")
            .Set<UserControlPerson>(u => u.groundPlane = ground.transform);
        player.transform.position = new Vector3(0, 0.1f, 0);
        var island = b.Root("Island", typeof(SceneIsland), typeof(SceneLoadManager), typeof(SaveManager), typeof(AutoSave), typeof(AverageFPS), typeof(PullObjects),
                typeof(MusicController), typeof(MenuSound), typeof(ClickSound), typeof(DistanceToAnimals))
            .Set<SceneIsland>(i => i.player = player.transform)
            .Set<SceneLoadManager>(m => m.scenelist = new List<string>(IslandScenes));
        // The pet is spawned at run time (TameManager.SpawnPet).
        island.Add("TameManager", typeof(TameManager)).NoWire<TameManager>(nameof(TameManager.Pet), nameof(TameManager.petController));
        var rain = b.Root("Rain", typeof(AudioSource), typeof(RainController))
            .Set<RainController>(r => { r.Player = player.transform; r.AFPS = island.GetComponent<AverageFPS>(); });
        rain.Add("RainParticles", typeof(ParticleSystem));
        b.Root("Sky", typeof(TOD_Sky), typeof(TOD_Weather), typeof(WeatherUpdateer), typeof(UpdateGameTime), typeof(StatsCounter), typeof(SkyboxSwap))
            .Set<TOD_Weather>(w => w.rainController = rain.GetComponent<RainController>())
            .Set<SkyboxSwap>(k => { k.DayTextures = Blank(6); k.NightTextures = Blank(6); k.EveningTextures = Blank(6); });

        // The HUD: SceneController holds the in-game panels; what the player sees while playing sits under PanelController,
        // which StartGame shows.
        var canvas = Canvas(b, "HUD").AddComponents(typeof(SceneController));
        // The canvas is the screen's size; a swipe turns the camera by its share of the canvas's width.
        var canvasRect = (RectTransform)canvas.transform;
        canvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.Add("PanelOnPointerEvent", typeof(PanelOnPointerEvent))
            .Set<PanelOnPointerEvent>(p => p.toucheInputDeltaMy = new ToucheInputDelta { mainCanvas = canvasRect });
        var hud = canvas.Add("PanelController", typeof(PanelController)).Inactive();
        // The HUD's joystick controller sits on PanelController itself (ThirdPersonCharacter finds it there when the player swims).
        hud.AddComponents(typeof(JoystickController));
        foreach (var t in new[] { typeof(SlidersController), typeof(PanelJoystick), typeof(PanelInteraction), typeof(TargetUI),
                     typeof(BalanceWindow), typeof(PanelSystemMsg), typeof(Survival.Interface.Game.LowHP.PanelLowHP),
                     typeof(Survival.Interface.Game.PlayerAttacked.PanelPlayerAttacked), typeof(Survival.Interface.Game.TargetHP) })
            hud.Add(t.Name, t);
        var noAds = hud.Add("NoAdsOffer", typeof(NoAdsOffer));
        var noAdsPanel = noAds.Add("Panel", typeof(Image), typeof(Button)).Inactive();
        noAds.Set<NoAdsOffer>(n => { n.panel = noAdsPanel; n.textTimer = noAdsPanel.Add("TextTimer", typeof(Text)).GetComponent<Text>(); });
        var fast = hud.Add("PanelInventoryFast", typeof(Survival.Interface.Game.Inventory.PanelInventoryFast));
        fast.Set<Survival.Interface.Game.Inventory.PanelInventoryFast>(f => f.fastInventoryslot = fast.Many<Survival.Interface.Game.Inventory.PanelFastInventorySlot>("Slot", 6));
        // The HUD's buttons, with the calls their inspector wiring makes.
        var menu = hud.Add("PanelSliderMenu", typeof(Animator), typeof(PanelSliderMenu)).GetComponent<PanelSliderMenu>();
        CallBtn(menu.gameObject, "BtnShop", menu.OpenShop);
        var joystick = hud.GetComponentInChildren<JoystickController>(true);
        GameObject Btn(string name, UnityEngine.Events.UnityAction click = null)
        {
            var go = hud.Add(name, typeof(Image), typeof(Button));
            if (click != null) go.GetComponent<Button>().onClick.AddListener(click);
            return go;
        }
        var action = hud.GetComponentInChildren<PanelInteraction>(true);
        canvas.Set<SceneController>(c =>
        {
            c.panelController = hud.GetComponent<PanelController>();
            c.OfferButton = Btn("OfferButton").GetComponent<Button>();
            c.NewsButtonIndicator = c.OfferButton.gameObject.Add("NewsButtonIndicator", typeof(Image));
            c.CraftButtonTransform = Btn("CraftButton", menu.OpenCraft).transform;
            c.DinoButtonTransform = Btn("DinoButton", menu.OpenPet).transform;
            c.tutorialObject = new TutorialObjectStruct
            {
                btnInventory = Btn("BtnInventory", menu.OpenInventory),
                BtnSettings = Btn("BtnSettings", menu.OpenSettings),
                SpecialButton = Btn("BtnMenu", menu.BtnClick),
                BtnJump = Btn("BtnJump", joystick.JumpButtonClick),
                BtnRun = Btn("BtnRun", joystick.SpeedButtonSwith),
                BtnRoulette = Btn("BtnRoulette", joystick.OpenRouletteEgg),
                BtnSwitchCamera = Btn("BtnSwitchCamera", joystick.SwitchAnimator),
                BtnAction = action.gameObject,
                BtnOpenOffer = c.OfferButton.gameObject,
                PanelFastInventory = fast,
                panelJoystick = hud.GetComponentInChildren<PanelJoystick>(true).gameObject,
                PanelSliders = hud.GetComponentInChildren<SlidersController>(true).gameObject,
                bntbuild = Btn("BtnBuild"),
                BuildButton = Btn("BuildButton"),
                MountButton = Btn("MountButton"),
            };
        });
        Btn("BtnScreenShot", joystick.TakeScreenShot);
        PetControls(hud);
        canvas.Add("BuildScript", typeof(BuildScript)).Inactive();
        IslandInfo(b, island);
        IslandWorld(b, player, island, action);
        IslandBuildAndWorld(b, canvas, hud, player);
    }

    static List<Texture> Blank(int n)
    {
        var l = new List<Texture>();
        for (int i = 0; i < n; i++) l.Add(new Texture2D(8, 8));
        return l;
    }

    static readonly (string, Action<Build>)[] UiScenes =
    {
        ("SceneLoading", b => Canvas(b, "SceneLoading").AddComponents(typeof(SceneLoading))),
        ("SceneOption", OptionScene),
        ("SceneOther", b => OtherEconomy(b, OtherScenePanels(Canvas(b, "SceneOther").AddComponents(typeof(SceneOther), typeof(Survival.Interface.RewardedChest.RewardedVideoChecker))))),
        ("SceneRoulette", RouletteScene),
        ("SceneTutorial", TutorialScene),
        ("SceneNews", NewsScene),
        ("SceneOffer", OfferScene),
        ("SceneQuest", QuestScene),
    };

    // The in-game menu: PanelOption's tabs (toggleGroup[i] shows panelGroup[i]; tab 3, the quests, opens SceneQuest's panel
    // through its EventTrigger, OptionTabs gives the others).
    static void OptionScene(Build b)
    {
        var root = Canvas(b, "SceneOption").AddComponents(typeof(SceneOption), typeof(Survival.Interface.Game.Pet.PetInstaller));
        var option = root.Add("PanelOption", typeof(Survival.Interface.Game.PanelOption)).Inactive();
        var tabs = option.Add("Tabs", typeof(ToggleGroup));
        Type[] pages = { typeof(Survival.Interface.Game.Player.PanelPlayer), typeof(Survival.Interface.Game.Inventory.PanelInventory), typeof(Survival.Interface.Game.Craft.PanelCraft), null,
            typeof(Survival.Interface.Game.Shop.PanelShop), typeof(PanelMap), typeof(Survival.Interface.Game.Settings.PanelSettings), typeof(Survival.Interface.Game.Pet.PanelPet) };
        var toggles = tabs.Many<Toggle>("Tab", pages.Length, typeof(Image), typeof(Toggle));
        var panelOption = option.GetComponent<Survival.Interface.Game.PanelOption>();
        // The bag, craft, task and pet tabs' clicks move the tutorial on (each trigger is switched off once it has).
        var tutorialTabs = new (int, UnityEngine.Events.UnityAction)[]
            { (1, panelOption.ToogleInventoryClick), (2, panelOption.ToogleCraftClick), (3, panelOption.ToogleTaskClick), (7, panelOption.TooglePetClick) };
        foreach (var (tab, click) in tutorialTabs) OnEvent(toggles[tab].gameObject, EventTriggerType.PointerClick, click);
        panelOption.CloseButton = CallBtn(option, "CloseButton", panelOption.Hide);
        var texts = new GameObject[pages.Length];
        var panels = new GameObject[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            texts[i] = toggles[i].gameObject.Add("Text", typeof(Text));
            if (pages[i] != null) panels[i] = option.Add(pages[i].Name, pages[i]).Inactive();
        }
        panelOption.toggleGroup = toggles;
        panelOption.toggleTextGroup = texts;
        panelOption.panelGroup = panels;
        // The bag's grid (5 columns of its 15 cells a page) and cell template; the craft book's page template of 20 recipe slots.
        var bag = panels[1];
        var grid = bag.Add("Content", typeof(GridLayoutGroup)).Set<GridLayoutGroup>(g => g.constraintCount = 5);
        var cell = bag.Add("CellTemplate", typeof(Survival.Interface.Game.Inventory.PanelInventoySlotTemplate)).Inactive();
        var fastPanel = bag.Add("FastPanel", typeof(Survival.Interface.Game.Inventory.PanelInventoryFastPanel));
        fastPanel.Set<Survival.Interface.Game.Inventory.PanelInventoryFastPanel>(f => f.fastSlots = fastPanel.Many<Survival.Interface.Game.Inventory.PanelInventoryFastSlot>("Slot", 6));
        bag.Set<Survival.Interface.Game.Inventory.PanelInventory>(p => { p.panelContentRectTransform = (RectTransform)grid.transform; p.panelTemplateRectTransform = (RectTransform)cell.transform; });
        var recipes = panels[2].Add("CraftRecipe", typeof(Survival.Interface.Game.Craft.PanelCraftRecipe));
        var page = recipes.Add("PageTemplate", typeof(Survival.Interface.Game.Craft.PanelCraftPage)).Inactive();
        page.Many<Survival.Interface.Game.Craft.PanelCraftSlotTemplate>("Slot", 20);
        recipes.Set<Survival.Interface.Game.Craft.PanelCraftRecipe>(r => r.panelCraftPageTemplate = (RectTransform)page.transform);
        panels[4].AddComponents(typeof(Survival.Interface.Game.Sales.SalesPanelAddon));
        ShopPage(panels[4]);
        PetPanel(panels[7]);
        SettingsPage(panels[6]);
        // After the option panel, so that it shares the shop's sales addon; its button shows while a sale runs.
        root.Add("SalesChecker", typeof(Survival.Interface.Game.Sales.SalesChecker))
            .Set<Survival.Interface.Game.Sales.SalesChecker>(c => c.SalesButton = root.Add("SalesButton", typeof(Image), typeof(Button)).Inactive().GetComponent<Button>());
        OptionBagAndCraft(panels);
        OptionInventory(panels[1], panels[0]);
        toggles[0].isOn = true;
        foreach (var t in toggles)
        {
            t.group = tabs.GetComponent<ToggleGroup>();
            t.onValueChanged.AddListener(on => { if (on) panelOption.ToogleOnValueChanged(); });
        }
    }

    static void TutorialScene(Build b)
    {
        var root = Canvas(b, "SceneTutorial").AddComponents(typeof(SceneTutorial));
        // StartGame switches the tutorial on.
        var tutorial = root.Add("TutorialController", typeof(Survival.Interface.Game.Tutorial.TutorialController)).Inactive();
        tutorial.Set<Survival.Interface.Game.Tutorial.TutorialController>(t =>
        {
            t.GlowEffectGameObject = tutorial.Add("GlowEffect", typeof(Image));
            // The sweep over a step's button (its material's offset runs), shown by the steps that use it.
            t.GradientEffectGameObject = tutorial.Add("GradientEffect", typeof(Image), typeof(GradientEffect)).Inactive();
            t.Hand = tutorial.Add("Hand", typeof(Image), typeof(HandTween)).GetComponent<HandTween>();
            var back = tutorial.Add("TextBack", typeof(Image));
            t.TextBack = back;
            t.Description = back.Add("Description", typeof(Text)).GetComponent<Text>();
            t.TextBackButton = back.Add("TextBackButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            var next = tutorial.Add("TextBackNext", typeof(Image), typeof(TutorialNextStepPanel)).Inactive();
            t.TextBackNext = next.GetComponent<TutorialNextStepPanel>();
            t.DescriptionNext = next.Add("DescriptionNext", typeof(Text)).GetComponent<Text>();
            CallBtn(next, "BtnNext", t.TextBackNext.NextStep);
            var goal = tutorial.Add("GoalSlider", typeof(Slider)).Inactive();
            t.GoalSlider = goal.GetComponent<Slider>();
            t.GoalText = goal.Add("GoalText", typeof(Text)).GetComponent<Text>();
            t.MessagePanel = tutorial.Add("MessagePanel", typeof(TutorialMessagePanel)).Inactive().GetComponent<TutorialMessagePanel>();
            t.SmallMessagePanel = tutorial.Add("SmallMessagePanel", typeof(TutorialMessagePanel)).Inactive().GetComponent<TutorialMessagePanel>();
            foreach (var message in new[] { t.MessagePanel, t.SmallMessagePanel })
                CallBtn(message.gameObject, "BtnContinue", message.OnButtonClick);
            // The gift that shows when the offers window closes: a tap starts the dino tutorial, and the gift goes.
            t.GiftTutorial = CallBtn(tutorial, "GiftTutorial", t.NextStepDino).Inactive();
            t.GiftTutorial.GetComponent<Button>().onClick.AddListener(() => t.GiftTutorial.SetActive(false));
        });
        TutorialParts(tutorial);
    }

    // PanelOfferBuy shows and hides its parent window.
    static void OfferScene(Build b)
    {
        var root = Canvas(b, "SceneOffer").AddComponents(typeof(Survival.Interface.Game.Offer.SceneOffer), typeof(Survival.Interface.Game.Offer.OfferInstaller));
        var panel = root.Add("OfferWindow").Inactive().Add("PanelOffer", typeof(Survival.Interface.Game.Offer.PanelOfferBuy))
            // One entry per interface variant (PanelOfferBuy maps 13 variant names to indexes), six goods boxes, four cinema sprites.
            .Arrays<Survival.Interface.Game.Offer.PanelOfferBuy>(13, "TextsTime", "TextsCost", "TextsOffer", "CurrencyImages", "IntervalTexts", "OldCostTexts",
                "OldCostContainers", "WatchButton", "ClaimButtons", "BuyButtons", "ClaimButtonTexts", "ClaimButtonDisabledTexts", "NewRewardedWatchTimer",
                "NotRewardedContainer", "InterfaceVariants", "CinemaScreens", "TimerScreenImages")
            .Arrays<Survival.Interface.Game.Offer.PanelOfferBuy>(6, "OfferGoodBoxes", "OfferCardBoxes")
            .Arrays<Survival.Interface.Game.Offer.PanelOfferBuy>(4, "CinemaSprites", "CurrencySprites");
        var scroll = panel.Add("OffersScroll", typeof(UniRx.Triggers.ObservableEndDragTrigger), typeof(UniRx.Triggers.ObservableDragTrigger), typeof(Survival.Interface.Game.Offer.OfferScroll));
        scroll.Set<Survival.Interface.Game.Offer.OfferScroll>(o => o.adapterParams = new Survival.Interface.Game.Offer.OfferScroll.MyParams { prefab = (RectTransform)scroll.Add("OfferBoxPrefab", typeof(RectTransform), typeof(UniRx.Triggers.ObservablePointerClickTrigger), typeof(Survival.Interface.Game.Offer.OfferBox)).Inactive().transform });
        root.Set<Survival.Interface.Game.Offer.SceneOffer>(o => o.PanelOffer = panel.GetComponent<Survival.Interface.Game.Offer.PanelOfferBuy>());
        root.Set<Survival.Interface.Game.Offer.SceneOffer>(o => o.RewardPanel = RewardCanvas(b));
        OfferButtons(panel.GetComponent<Survival.Interface.Game.Offer.PanelOfferBuy>());
        // The not-enough-currency prompt, on a canvas of its own: it shows over the offers window and over the quest window
        // (whose canvas switches this scene's off); to the shop, or close.
        var goTo = b.Root("GoToShopCanvas", typeof(Canvas)).Add("GoToShop", typeof(Survival.Interface.Game.Offer.GoToShop)).Inactive();
        var prompt = goTo.GetComponent<Survival.Interface.Game.Offer.GoToShop>();
        prompt.PanelOffer = panel.transform.parent.gameObject;
        CallBtn(goTo, "BtnGoToShop", prompt.SwitchToShop);
        CallBtn(goTo, "BtnClose", prompt.PanelHide);
    }

    static void QuestScene(Build b)
    {
        // The last UI scene: its SceneContext (run on load) installs the installers of all the island's scenes and injects.
        var root = Canvas(b, "SceneQuest").AddComponents(typeof(Survival.Obritra.SceneQuest), typeof(Survival.Obritra.ObritraInstaller), typeof(SceneContext));
        // The quests' timers start first (the scene's script order): the quest strip reads them as it starts.
        root.Add("TimerChecker", typeof(Survival.Timer.TimerChecker));
        var panel = root.Add("PanelQuest", typeof(Survival.Obritra.PanelQuest)).Inactive();
        // Three folder tabs: toggles, their icons and the icons' two sprites, indexed together.
        var folders = panel.Add("Folders");
        var toggles = folders.Many<Image>("Folder", 3);
        var icons = new Image[3];
        for (int i = 0; i < 3; i++) icons[i] = toggles[i].gameObject.Add("Icon", typeof(Image)).GetComponent<Image>();
        panel.Set<Survival.Obritra.PanelQuest>(q =>
        {
            q.ButtonFolderToggles = new List<Image>(toggles);
            q.ButtonFolderIcons = new List<Image>(icons);
            q.ButtonIconActiveSprites = Sprites(3);
            q.ButtonIconInActiveSprites = Sprites(3);
        });
        QuestPanels(root, panel);
    }

    static List<Sprite> Sprites(int n)
    {
        var l = new List<Sprite>();
        for (int i = 0; i < n; i++) l.Add(Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f)));
        return l;
    }
}
