using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Tutorial;
using Survival.Obritra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Time = UnityEngine.Time;

// Quests, tutorial, news, rate us, share, about, other apps, Google Play Games, analytics, admin panel and native ads
// (J31-J44): from the menu through the game's own handlers, as the Player joins them.
public class QuestsOtherTests : GameTest
{
    static MyPlayer P => MyPlayer.instance;
    static CurrentObritrasCollection Quests => ParseObjects.instance.CurrentUserObritras;
    static Obritra StartedQuest(string name) => Quests.Started[0].FirstOrDefault(q => q.Name == name);
    static Obritra CompletedQuest(string name) => Quests.Completed[0].FirstOrDefault(q => q.Name == name);
    static int Count(string item) => P.items.GetItemCountByTemplateId(item);
    static T Live<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>(true).First();
    static T World<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>(true).First(c => c.name == name);

    // A new game on slot 0 from the menu, as its buttons start one; the offers window a game without the tutorial opens is closed.
    void NewGame(bool tutorial = false, bool boot = true)
    {
        if (boot) BootToMenu();
        Run("call PanelNewGameSlot.ClickSlot");
        Run("call PanelNewGame.SetDifficult 0");
        Run(tutorial ? "call PanelNewGame.YesTutorial" : "call PanelNewGame.NoTutorial");
        Frames(60);
        if (!tutorial) Run("call PanelOfferBuy.Hide");
        Frames(20);
        Assert.False(P.inMenu);
    }

    // Frames until the condition holds (a download runs on a thread of its own), at most about five seconds.
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++) { Frames(1); Thread.Sleep(50); }
    }

    // The action button and the animation events of the swing it starts (start, hit, end).
    static void Action()
    {
        Run("click btnAction");
        Run("call ShootControllerCharacter.OnAttackStart");
        Run("call ShootControllerCharacter.PlayerActionActionEvent");
        Run("call ShootControllerCharacter.OnAttackEnd");
        Frames(40);
    }

    // Gathers apples from the bushes: the tree ahead goes first (the action keeps its target while it stands), then a walk
    // to the left turns the player to the apple bushes.
    static void GatherApples(int apples)
    {
        var tree = World<ResourceObject>("Tree");
        for (int i = 0; i < 10 && tree.gameObject.activeSelf; i++) Action();
        Run("axis Horizontal -1");
        Frames(35);
        Run("axis Horizontal 0");
        Frames(10);
        for (int i = 0; i < 8 && Count("Apple") < apples; i++) Action();
        Assert.True(Count("Apple") >= apples, "apples " + Count("Apple"));
    }

    // The joystick pushed toward the target (as the camera looks) until the player stands within the distance of it.
    static void WalkTo(Transform target, float distance)
    {
        var cam = Camera.main.transform;
        for (int i = 0; i < 60; i++)
        {
            var to = target.position - UserControlPerson.instance.transform.position;
            to.y = 0;
            if (to.magnitude < distance) break;
            var f = cam.forward; f.y = 0;
            var r = cam.right; r.y = 0;
            to.Normalize();
            Run("axis Horizontal " + Vector3.Dot(to, r.normalized));
            Run("axis Vertical " + Vector3.Dot(to, f.normalized));
            Frames(3);
        }
        Run("axis Horizontal 0");
        Run("axis Vertical 0");
        Frames(5);
    }

    // The quest window from the strip's quest button, and the quest's row in it (which shows its info page).
    static void OpenQuest(string name)
    {
        Assert.StartsWith("clicked", Run("click OpenMenuButton"));
        Frames(10);
        Assert.StartsWith("clicked", Run("click [" + name + "]"));
        Frames(40);
        Assert.Equal(name, Live<QuestInfoPanel>().CurrentObritra.Name);
    }

    // The done quest opened, claimed and its reward taken.
    static void ClaimQuest(string name)
    {
        OpenQuest(name);
        Run("click ClaimButton");
        Frames(30);
        Run("click RewardPanel/GetButton");
        Frames(60);
    }

    [Fact]
    public void J31_QuestStartsTracksTheActionLogCompletesAndItsRewardIsClaimed()
    {
        NewGame();
        // The berries a new game gives start the first quest.
        Assert.NotNull(StartedQuest("quest_001"));
        GatherApples(3);
        Frames(60);
        Assert.NotNull(CompletedQuest("quest_001"));
        Assert.Null(StartedQuest("quest_001"));
        // An apple eaten before quest_002 starts does not count for it.
        EatApple();

        float gold = Balance.golds;
        OpenQuest("quest_001");
        Assert.Contains("QuestInfoPanel/ProgressPercent: 100%", Run("ui"));
        // The done quest's row shows its claim, not a percentage.
        Assert.DoesNotContain(Run("ui").Split('\n'), l => l.Contains("[quest_001]/") && l.Contains("ProgressPercent"));
        Assert.StartsWith("clicked", Run("click ClaimButton"));
        Frames(30);
        Assert.True(CompletedQuest("quest_001").Quest.Claimed);
        // The reward panel shows what the quest gives; its button takes it.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<RewardPanel>(), r => r.isActiveAndEnabled);
        Run("call RewardPanel.ClaimReward");
        Frames(30);
        Assert.Equal(gold + 50, Balance.golds);
        // The claim is logged, which starts the next quest; it is done by an apple eaten after its start.
        Assert.NotNull(StartedQuest("quest_002"));
        Frames(60);
        Assert.Null(CompletedQuest("quest_002"));
        EatApple();
        Assert.NotNull(CompletedQuest("quest_002"));
    }

    // An apple eaten from the bag, as its Use button does.
    static void EatApple()
    {
        Assert.StartsWith("clicked", Run("click BtnInventory"));
        Frames(10);
        Run("click " + Cell("Apple"));
        Assert.StartsWith("clicked", Run("click btnUse"));
        Run("click PanelOption/CloseButton");
        Frames(60);
    }

    // The saves are written on background threads: wait until their temp files are swapped in.
    void Settle()
    {
        Frames(2);
        Thread.Sleep(100);
        for (int i = 0; i < 100 && Directory.EnumerateFiles(DataPath, "*", SearchOption.AllDirectories).Any(f => Path.GetFileName(f).Contains("emp")); i++) Thread.Sleep(50);
    }

    // Save and exit from the settings page, back to the menu.
    void SaveAndExit()
    {
        Run("click BtnSettings");
        Run("call PanelSettings.SaveAndExit");
        Frames(60);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Settle();
    }

    // The game closes and starts again: a new process, so the game's process-wide singletons start anew.
    void Restart()
    {
        Settle();
        Run("quit");
        foreach (var t in new[] { typeof(ParseObjects), typeof(MApplication), typeof(MyPlayer) })
            t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        MySound.sounds = MySound.soundsResume = null;
        BootToMenu();
    }

    // The first slot of the load panel, as its button loads it.
    static void LoadFirstSlot()
    {
        Run("call PanelLoad.Show");
        Assert.StartsWith("clicked", Run("click PanelLoad/Slot1"));
        Frames(60);
        Assert.Equal("Island", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J31_QuestsAndTheirLoggedProgressSurviveASaveAndARestart()
    {
        NewGame();
        GatherApples(1);
        Frames(40);
        float progress = ObritraChecker.Instance.ComputeCompletionPercentage(StartedQuest("quest_001"));
        Assert.Equal(1f / 3, progress, 3);
        // The side quest starts two minutes in, with a timer that Save and exit hands over too.
        Run("seconds 125");
        Assert.NotNull(StartedQuest("quest_010"));
        SaveAndExit();

        Restart();
        NoExceptionDuring(() => { LoadFirstSlot(); Frames(40); });
        Assert.NotNull(StartedQuest("quest_010"));
        Assert.Contains("MenuQuest/MainScroll/content/[quest_010]/TimerText", Run("ui"));
        Assert.Single(Quests.Started[0], q => q.Name == "quest_001");
        Assert.Equal(progress, ObritraChecker.Instance.ComputeCompletionPercentage(StartedQuest("quest_001")), 3);
    }

    [Fact]
    public void J31_SkipRepeatAndAddTimeSpendTheirCostOrOpenTheShopWhenShort()
    {
        NewGame();
        // The side quest starts two minutes into the game.
        Run("seconds 125");
        var quest = StartedQuest("quest_010");
        Assert.NotNull(quest);
        var tame = quest.Completes[0].Actions[0];
        var shop = Live<GoToShop>();

        // Skipping its tame step costs 30 gold: with none the shop opens and the quest windows close.
        OpenQuest("quest_010");
        Assert.StartsWith("clicked", Run("click SkipButton"));
        Frames(10);
        Assert.False(tame.Check);
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.False(Live<QuestInfoPanel>().gameObject.activeSelf);
        Assert.StartsWith("clicked", Run("click BtnGoToShop"));
        Frames(5);
        Assert.True(SceneOption.instance.panelShop.gameObject.activeInHierarchy);
        Assert.False(shop.gameObject.activeSelf);
        Assert.StartsWith("clicked", Run("click PanelOption/CloseButton"));
        Frames(30);
        Balance.Add(Currency.GOLD, 100);
        OpenQuest("quest_010");
        Run("click SkipButton");
        Frames(10);
        Assert.True(tame.Check);
        Assert.Equal(70, Balance.golds);
        Run("call QuestInfoPanel.Hide");
        Run("call PanelQuest.Hide");
        Frames(30);

        // A paid repeat, from the quest strip's repeat dialog: 20 gold, the next one costs half as much again, and one of the
        // three repeats is used.
        var strip = Live<MenuQuestContainer>();
        strip.RepeatPanel.Show(quest);
        Balance.golds = 10;
        Assert.StartsWith("clicked", Run("click StripRepeatPanel/BtnRepeat"));
        Assert.Equal(10, Balance.golds);
        Assert.Equal(20f, quest.Properties.Repeats.Cost);
        Assert.True(shop.gameObject.activeSelf);
        Run("call GoToShop.PanelHide");
        Balance.golds = 50;
        strip.RepeatPanel.Show(quest);
        Run("click StripRepeatPanel/BtnRepeat");
        Frames(10);
        Assert.Equal(30, Balance.golds);
        Assert.Equal(30f, quest.Properties.Repeats.Cost);
        Assert.Equal(2, quest.Properties.Repeats.Count);

        // More time costs 5 crystal eggs (the price doubles); without them the shop opens on the egg page.
        quest = StartedQuest("quest_010");
        strip.AddTimePanel.Show(quest);
        Assert.StartsWith("clicked", Run("click StripAddTimePanel/BtnAddTime"));
        Assert.Equal(5f, quest.Properties.Timer.Cost);
        Assert.True(shop.gameObject.activeSelf);
        Assert.Equal(Localization.GetText("#NotEnoughCrystalEggs"), shop.MsgText.text);
        Run("call GoToShop.PanelHide");
        Balance.Add(Currency.CRYSTAL_EGG, 7);
        float eggs = Balance.crystalEgg;
        strip.AddTimePanel.Show(quest);
        Run("click StripAddTimePanel/BtnAddTime");
        Assert.Equal(eggs - 5, Balance.crystalEgg);
        Assert.Equal(10f, quest.Properties.Timer.Cost);
    }

    // The bag's cell holding the item (the bag is open).
    static string Cell(string item) =>
        UnityEngine.Object.FindObjectsOfType<Survival.Interface.Game.Inventory.PanelInventoySlotTemplate>().First(c => c.myItem?.itemInfo.itemName == item).name;

    [Fact]
    public void J32_TheMainTutorialIsWalkedToItsEndByTheSwipeTheJoystickAndTheHighlightedButtons()
    {
        NewGame(tutorial: true);
        var t = P.tutorial;
        var hud = SceneController.instance.tutorialObject;
        Assert.Equal(TutorialSteps.CameraMovement, t.TutorialStep);
        Assert.False(hud.BtnJump.activeSelf || hud.btnInventory.activeSelf);

        // A swipe over the screen turns the camera a little to the right; the joystick, pushed ahead and as much to the left,
        // walks the player on and faces the tree ahead.
        Assert.StartsWith("dragged", Run("drag PanelOnPointerEvent 900 300 1020 300"));
        Frames(15);
        Assert.Equal(TutorialSteps.PlayerMovement, t.TutorialStep);
        Run("axis Vertical 1"); Run("axis Horizontal -0.3");
        Frames(10);
        Run("axis Vertical 0"); Run("axis Horizontal 0");
        Frames(20);
        Assert.Equal(TutorialSteps.OpenInventory1, t.TutorialStep);

        // The bag, the craft tab, the weapon category, the message, the craft button: the axe is made.
        Run("click BtnInventory");
        Frames(5);
        Run("click PanelOption/Tabs/Tab3");
        Assert.Equal(TutorialSteps.SwitchToWeaponCategiry, t.TutorialStep);
        // Before the tutorial ends, the achievements button opens nothing.
        int loadings = 0;
        Events.EventDelegate<EventStartLoading> onLoading = e => loadings++;
        Events.instance.AddListener(onLoading);
        Run("call PanelQuest.ButtonAchievement");
        Assert.Equal(0, loadings);
        Run("click PanelCraft/Tabs/Tab2");
        Assert.Equal(TutorialSteps.ResourcesForAxe, t.TutorialStep);
        Run("click SmallMessagePanel/BtnContinue");
        Assert.Equal(TutorialSteps.CraftAxe, t.TutorialStep);
        Assert.StartsWith("clicked", Run("click PanelCraft/BtnCraft"));
        Frames(10);
        Assert.Equal(1, Count("StoneAxe"));
        Assert.Equal(TutorialSteps.CraftInfo, t.TutorialStep);
        Assert.Equal(BonfireQuestTutorialStep.None, t.BonfireQuestTutorialStep);

        // The bag tab, the axe (the step's glowing cell) to a fast slot, the bag closed, the axe taken in hand.
        Run("click MessagePanel/BtnContinue");
        Run("click PanelOption/Tabs/Tab2");
        Frames(5);
        Assert.Equal(TutorialSteps.AxeToFastSlot, t.TutorialStep);
        Run("click " + Cell("StoneAxe"));
        Run("click FastPanel/Slot1");
        Frames(5);
        Assert.Equal(TutorialSteps.CloseInventory1, t.TutorialStep);
        Run("click PanelOption/CloseButton");
        Frames(5);
        Assert.Equal(TutorialSteps.UseAxeFromFastSlot, t.TutorialStep);
        Run("click PanelInventoryFast/Slot1");
        Run("call ShootControllerCharacter.SwitchWeaponEvent");
        Run("call ShootControllerCharacter.SwitchWeaponEnd");
        Frames(60);

        // The marked tree is near: three swings give the three sticks.
        Assert.Equal(TutorialSteps.CutTree, t.TutorialStep);
        Assert.Equal("StoneAxe", P.items.GetItemInMainArm().itemInfo.itemName);
        for (int i = 0; i < 3; i++) Action();
        Frames(20);
        Assert.Equal(TutorialSteps.ResourcesInfo, t.TutorialStep);
        Assert.Equal(3, Count("Stick"));

        // The build button in and out of build mode, a tap between, the last message.
        Run("click MessagePanel/BtnContinue");
        Run("click BtnBuild");
        Frames(5);
        Assert.Equal(TutorialSteps.HouseFilter, t.TutorialStep);
        Run("tap 640 300");
        Frames(5);
        Run("click BtnBuild");
        Frames(5);
        Assert.Equal(TutorialSteps.GoodLuck, t.TutorialStep);
        Run("click MessagePanel/BtnContinue");
        Frames(10);
        Assert.Equal(TutorialSteps.End, t.TutorialStep);
        Assert.True(t.tutorialQuest);
        Assert.True(hud.BtnJump.activeSelf && hud.btnInventory.activeSelf && hud.panelJoystick.activeSelf);
        Run("call PanelQuest.ButtonAchievement");
        Assert.Equal(1, loadings);
        Events.instance.RemoveListener(onLoading);
    }

    [Fact]
    public void J32_TheAppleEnergyRopeHuntBonfireAndDinoQuestTutorialsAreWalkedByTheQuestWindowsTheBagGatheringHuntingBuildingAndThePet()
    {
        NewGame();
        var t = P.tutorial;
        Assert.Equal(AppleQuestTutorialStep.PressQuestMenu, t.AppleQuestTutorialStep);
        Run("click OpenMenuButton");
        Frames(10);
        Assert.Equal(AppleQuestTutorialStep.SelectQuestInfo, t.AppleQuestTutorialStep);
        Run("click [quest_001]");
        Frames(40);
        Assert.Equal(AppleQuestTutorialStep.QuestConditionInfo, t.AppleQuestTutorialStep);
        Run("click TextBackNext/BtnNext");
        Run("click TextBackNext/BtnNext");
        Assert.Equal(AppleQuestTutorialStep.CloseQuest, t.AppleQuestTutorialStep);
        Run("click QuestInfoPanel/BtnClose");
        Assert.Equal(AppleQuestTutorialStep.Progress, t.AppleQuestTutorialStep);
        Run("click PanelQuest/Background/BtnClose");
        Frames(10);

        // The apples found, the strip's arrow, its quest icon (the quest window opens on it), the claim.
        GatherApples(3);
        Frames(40);
        Assert.Equal(AppleQuestTutorialStep.PressArrow, t.AppleQuestTutorialStep);
        Run("click OpenScrollButton");
        Frames(15);
        Assert.Equal(AppleQuestTutorialStep.PressQuestIcon, t.AppleQuestTutorialStep);
        Run("click MenuQuest/MainScroll/content/[quest_001]");
        Frames(20);
        Assert.Equal(AppleQuestTutorialStep.ClaimReward, t.AppleQuestTutorialStep);
        Run("click ClaimButton");
        Frames(30);
        Run("click RewardPanel/GetButton");
        Frames(30);
        Assert.Equal(AppleQuestTutorialStep.FinalStep, t.AppleQuestTutorialStep);

        // The claim starts quest_002 and the energy tutorial: its message, the quest window, the quest, its accept message; the
        // HUD's buttons, locked while the quest window was up, work again.
        Assert.Equal(EnergyQuestTutorialStep.LowEnergy, t.EnergyQuestTutorialStep);
        Run("click TextBackNext/BtnNext");
        Run("click OpenMenuButton");
        Frames(10);
        Run("click [quest_002]");
        Frames(40);
        Run("click TextBackNext/BtnNext");
        Assert.Equal(EnergyQuestTutorialStep.Progress, t.EnergyQuestTutorialStep);
        Run("click QuestInfoPanel/BtnClose");
        Run("click PanelQuest/Background/BtnClose");
        Frames(10);
        Assert.StartsWith("clicked", Run("click BtnInventory"));
        Frames(10);
        Run("click " + Cell("Apple"));
        Assert.StartsWith("clicked", Run("click btnUse"));
        Frames(60);
        Assert.Equal(EnergyQuestTutorialStep.ClaimReward, t.EnergyQuestTutorialStep);
        Run("click PanelOption/CloseButton");
        Run("click TextBackNext/BtnNext");
        Assert.Equal(EnergyQuestTutorialStep.End, t.EnergyQuestTutorialStep);

        // Claiming quest_002 starts quest_003 and the rope tutorial: its leaves are gathered first, then the rope is crafted.
        Assert.Equal(RopeQuestTutorialStep.None, t.RopeQuestTutorialStep);
        ClaimQuest("quest_002");
        Assert.NotNull(StartedQuest("quest_003"));
        Assert.Equal(Count("Leaf") >= 5 ? RopeQuestTutorialStep.Progress : RopeQuestTutorialStep.Prepare, t.RopeQuestTutorialStep);
        for (int i = 0; i < 8 && Count("Leaf") < 5; i++) Action();
        Assert.Equal(RopeQuestTutorialStep.Progress, t.RopeQuestTutorialStep);
        Run("click BtnInventory");
        Frames(10);
        Run("click PanelOption/Tabs/Tab3");
        Run("click PanelCraft/Tabs/Tab1");
        Assert.StartsWith("clicked", Run("click PanelCraft/BtnCraft"));
        Frames(30);
        Assert.Equal(RopeQuestTutorialStep.End, t.RopeQuestTutorialStep);
        Run("click PanelOption/CloseButton");

        // Claiming quest_003 starts quest_006 and the hunt tutorial: the litopterna is walked to and killed, then the bag.
        ClaimQuest("quest_003");
        Assert.NotNull(StartedQuest("quest_006"));
        Assert.Equal(HuntQuestTutorialStep.Progress, t.HuntQuestTutorialStep);
        var prey = World<AnimalObject>("Litopterna");
        for (int i = 0; i < 30 && P.statistic.Kills == 0; i++) { WalkTo(prey.transform, 2); Action(); }
        Frames(10);
        Assert.Equal(HuntQuestTutorialStep.OpenInventory, t.HuntQuestTutorialStep);
        Run("click BtnInventory");
        Frames(10);
        Assert.Equal(HuntQuestTutorialStep.ResourcesInfo, t.HuntQuestTutorialStep);
        Run("click TextBackNext/BtnNext");
        Run("click TextBackNext/BtnNext");
        Assert.Equal(HuntQuestTutorialStep.CloseMenu, t.HuntQuestTutorialStep);
        Run("click PanelOption/CloseButton");
        Frames(10);
        Assert.Equal(HuntQuestTutorialStep.End, t.HuntQuestTutorialStep);

        ClaimQuest("quest_006");
        // Claiming quest_006 starts quest_007 and the bonfire tutorial: the firecamp crafted on the craft book's Other tab,
        // the bag closed, the message, build mode, the category, the firecamp, placed, build mode left, the last message.
        Assert.Equal(BonfireQuestTutorialStep.Progress, t.BonfireQuestTutorialStep);
        Run("click BtnInventory");
        Frames(10);
        Run("click PanelOption/Tabs/Tab3");
        Run("click PanelCraft/Tabs/Tab5");
        Run("click PanelCraft/BtnCraft");
        Frames(30);
        Assert.Equal(BonfireQuestTutorialStep.CloseInventory, t.BonfireQuestTutorialStep);
        Run("click PanelOption/CloseButton");
        Run("click TextBackNext/BtnNext");
        Assert.Equal(BonfireQuestTutorialStep.BuildMode, t.BonfireQuestTutorialStep);
        Run("click BtnBuild");
        Run("click PanelBuilding/Tabs/BuildingsOther");
        Assert.Equal(BonfireQuestTutorialStep.SelectBonfire, t.BonfireQuestTutorialStep);
        Run("click PanelBuilding/Content/Item_0");
        Frames(10);
        Run("click BuildScript/BtnAccept");
        Frames(10);
        Assert.Equal(BonfireQuestTutorialStep.CloseBuildingMode, t.BonfireQuestTutorialStep);
        Run("click BtnBuild");
        Run("click TextBackNext/BtnNext");
        Assert.Equal(BonfireQuestTutorialStep.End, t.BonfireQuestTutorialStep);
        Frames(60);
        Assert.NotNull(CompletedQuest("quest_007"));

        // The gift the closed offers window left starts the dino tutorial; the dino button opens the pet tab for its next step.
        Assert.StartsWith("clicked", Run("click GiftTutorial"));
        Assert.Equal(DinoQuestTutorialStep.OpenDinoMenu, t.DinoQuestTutorialStep);
        NoExceptionDuring(() => Run("click DinoButton"));
        Assert.Equal(DinoQuestTutorialStep.SelectGalimim, t.DinoQuestTutorialStep);
        // The Galimim's card, taming it with the hunt quest's egg, calling it, the menu closed, the message, mounting, the last message.
        var pet = SceneOption.instance.panelPet;
        Run("click " + UIHost.PathOf(pet.GetDinoTransform("Galimim")));
        Assert.Equal(DinoQuestTutorialStep.TameGalimim, t.DinoQuestTutorialStep);
        Run("click " + UIHost.PathOf(pet.panelPetTame.TameButton.transform));
        Assert.Equal(DinoQuestTutorialStep.CallGalimim, t.DinoQuestTutorialStep);
        Run("click " + UIHost.PathOf(pet.panelPetTame.CallButton.transform));
        Run("click PanelOption/CloseButton");
        Frames(20);
        Assert.Equal(DinoQuestTutorialStep.MountInfo, t.DinoQuestTutorialStep);
        Run("click TextBackNext/BtnNext");
        Assert.StartsWith("clicked", Run("click MountButton"));
        Assert.Equal(DinoQuestTutorialStep.PetInfo, t.DinoQuestTutorialStep);
        Run("click MessagePanel/BtnContinue");
        Assert.Equal(DinoQuestTutorialStep.End, t.DinoQuestTutorialStep);
    }

    [Fact]
    public void J34_NewsPanelListsTheNewsMarksUnseenOnesAndRemembersWhatWasSeen()
    {
        NewGame();
        var indicator = SceneController.instance.NewsButtonIndicator;
        Assert.True(indicator.activeSelf);
        Run("call JoystickController.ShowNewsPanel");
        Frames(10);
        var rows = Live<PanelNews>().GetComponentsInChildren<PanelNewsTemplate>().Where(r => r.name.StartsWith("Item_")).ToList();
        Assert.Equal(new[] { "news_001", "news_002" }, rows.Select(r => r.News.Name));
        Assert.Equal("欢迎来到小岛", rows[0].NewsName.text);
        // The first one shows as the panel opens; the second stays new until selected.
        Assert.False(rows[0].News.IsNew);
        Assert.True(rows[1].News.IsNew && rows[1].Indicator.gameObject.activeSelf);
        Assert.StartsWith("clicked", Run("click Item_1"));
        Frames(40);
        Assert.False(rows[1].News.IsNew || rows[1].Indicator.gameObject.activeSelf);
        Assert.Contains("翼龙和沧龙来了！", Run("ui"));
        Assert.False(indicator.activeSelf);
        Run("call PanelNews.Hide");
        Frames(30);
        Assert.Equal(1f, Time.timeScale);

        Run("call SceneNews.SaveNews");
        var saved = CurrentUserNews.LoadFromPersistentData(Path.Combine(DataPath, "data"));
        Assert.Equal(2, saved.CurrentNews.Length);
        Assert.All(saved.CurrentNews, n => Assert.False(n.IsNew));
    }

    [Fact]
    public void J35_RateUsOpensWhenRaisedAndFourOrFiveStarsOpenTheReview()
    {
        NewGame();
        var rate = Live<PanelRateUs>();
        WorldEvents.ShowRateUs();
        Assert.True(rate.gameObject.activeSelf);
        Assert.False(rate.RateButton.interactable);
        Assert.StartsWith("clicked", Run("click Star5"));
        Assert.Contains("panelRateUs/StarsDescription: 很棒", Run("ui"));
        Assert.StartsWith("clicked", Run("click RateButton"));
        Assert.False(rate.gameObject.activeSelf);
        Assert.Equal(5, MyGameManager.rateUs);
        Assert.Contains(EngineHost.OpenedUrls, u => u.Contains("details?id="));
        // A player who rated is not asked again.
        WorldEvents.ShowRateUs();
        Assert.False(rate.gameObject.activeSelf);
    }

    [Fact]
    public void J35_OneToThreeStarsThankThePlayerWithoutTheStore()
    {
        NewGame();
        var rate = Live<PanelRateUs>();
        WorldEvents.ShowRateUs();
        Assert.False(rate.ThanksPanel.activeSelf);
        Run("click Star3");
        Assert.True(rate.stars[2].activeSelf && !rate.stars[3].activeSelf);
        Run("click RateButton");
        Assert.True(rate.ThanksPanel.activeSelf);
        Assert.Equal(3, MyGameManager.rateUs);
        Assert.Empty(EngineHost.OpenedUrls);
        Assert.StartsWith("clicked", Run("click ThanksButton"));
        Assert.False(rate.gameObject.activeSelf);
    }

    [Fact]
    public void J36_ShareTakesAScreenshotAndShowsThePromoText()
    {
        NewGame();
        var saves = SceneIsland.instance.saveManager;
        var busy = typeof(SaveManager).GetField("isSaveScreanShot", BindingFlags.NonPublic | BindingFlags.Instance);
        var cam = SceneIsland.instance.CameraScreenShot;
        Assert.StartsWith("clicked", Run("click PanelController/BtnScreenShot"));
        Frames(3);
        Assert.False((bool)busy.GetValue(saves));
        Assert.False(cam.gameObject.activeSelf);
        Assert.Null(cam.targetTexture);
        Assert.True(Camera.main.gameObject.activeSelf);
        // The share sheet got the screenshot and the text.
        string shared = Path.Combine(DataPath, "Shared");
        Assert.Single(Directory.GetFiles(shared, "*.png"));
        Assert.EndsWith(Localization.GetText("#DinoShareScreenShot") + "\n" + GameURL.urlReview(false), File.ReadAllText(Directory.GetFiles(shared, "*.txt").Single()));

        Run("call PanelShare.Show");
        var share = Live<PanelShare>();
        Assert.Equal("我在岛上生存了0天！", share.Main.text);
        Assert.True(MApplication.pause);
        Assert.StartsWith("clicked", Run("click panelShare/BtnShare"));
        Frames(2);
        Assert.False(SceneOther.instance.panelWaitLoading.gameObject.activeSelf);
        Assert.Equal(2, Directory.GetFiles(shared, "*.png").Length);
        string post = File.ReadAllText(Directory.GetFiles(shared, "*.txt").Max());
        Assert.Contains(Application.productName, post);
        Assert.EndsWith("\n" + GameURL.urlReview(false), post);
        Assert.False(share.gameObject.activeSelf);
        Assert.False(MApplication.pause);
    }

    [Fact]
    public void J37_AboutShowsTheAgreementTextsFromTheFileServerAndTheServiceLine()
    {
        BootToMenu();
        var about = Live<AboutUI>();
        Until(() => about.xy.text != "" && about.zc.text != "");
        string texts = Path.Combine(AppContext.BaseDirectory, "FileServer", "downloads.example", "apk", "raw", "None");
        Assert.Equal(File.ReadAllText(Path.Combine(texts, "yhxy.txt")), about.xy.text);
        Assert.Equal(File.ReadAllText(Path.Combine(texts, "yszc.txt")), about.zc.text);
        Assert.Equal("公司名称：" + NativeSdk.CompanyName, about.companyName.text);
        Assert.Equal("客服电话：4000000000", Live<kefu>().GetComponent<Text>().text);
    }

    [Fact]
    public void J38_OtherAppsListComesFromTheFileServerAndASlotOpensItsLink()
    {
        BootToMenu();
        Until(() => OtherAppManager.instance.isInit);
        Assert.StartsWith("clicked", Run("click btnNormalOtherApp"));
        Frames(10);
        var slot = Live<PanelOtherApps>().content.GetComponentInChildren<PanelOtherAppsSlotTemplate>();
        Assert.Equal("1. Other App", slot.TextName.text);
        Assert.Equal("Free", slot.TextCost.text);
        Assert.False(Live<PanelOtherApps>().txtNotWork.activeSelf);
        Assert.StartsWith("clicked", Run("click \"PanelOtherApps 0\""));
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.otherapp", EngineHost.OpenedUrls);
    }

    [Fact]
    public void J38_WithoutTheServerTheOtherAppsPanelSaysItDoesNotWork()
    {
        // The server answers nothing: its host serves an empty folder.
        string empty = Path.Combine(DataPath, "noserver");
        Directory.CreateDirectory(empty);
        WebHost.MapHost(new Uri(MarketSettings.ServerURL).Host, empty);
        GamePlayer.Boot(DataPath, new PlayerOptions { FilesPath = empty });
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Menu"; i++)
        {
            Frames(1);
            var gdpr = UnityEngine.Object.FindObjectOfType<NORBENIA.GDPR.GDPRCanvas>();
            if (gdpr != null) { gdpr.ClickBtnAccept(); gdpr.ClickBtnOk(); }
        }
        Thread.Sleep(300);
        Frames(5);
        Run("click btnNormalOtherApp");
        Frames(10);
        var panel = Live<PanelOtherApps>();
        Assert.False(OtherAppManager.instance.isInit);
        Assert.True(panel.txtNotWork.activeSelf);
        Assert.Empty(panel.content.GetComponentsInChildren<PanelOtherAppsSlotTemplate>());
    }

    [Fact]
    public void J39_SignInRaisesTheLoginEventCountersGrowAndCrystalEggTiersPayOnce()
    {
        var logins = new System.Collections.Generic.List<bool>();
        Events.EventDelegate<EventGPGSLogin> onLogin = e => logins.Add(e.authenticated);
        Events.instance.AddListener(onLogin);
        NewGame();
        Events.instance.RemoveListener(onLogin);
        Assert.Equal(new[] { true }, logins);
        Assert.True(GPGSLogin.authenticated);
        Assert.Equal(1, GPGSLogin.LaunchGame);

        Run("seconds 65");
        Assert.True(GPGSLogin.TimeM >= 1);

        // Collecting crystal eggs (resource type 9): the fifth pays the first tier's 2 eggs, once.
        float eggs = Balance.crystalEgg;
        for (int i = 0; i < 4; i++) P.statistic.AddResources(9);
        Assert.Equal(eggs, Balance.crystalEgg);
        P.statistic.AddResources(9);
        Assert.Equal(eggs + 2, Balance.crystalEgg);
        P.statistic.AddResources(9);
        Assert.Equal(eggs + 2, Balance.crystalEgg);

        int loadings = 0;
        Events.EventDelegate<EventStartLoading> onLoading = e => loadings++;
        Events.instance.AddListener(onLoading);
        // Each screen shows the loading blocker and opens over the game, whose focus hides the blocker again.
        var blocker = SceneOther.instance.panelWaitLoading.gameObject;
        Run("click OpenMenuButton");
        Frames(10);
        foreach (var button in new[] { "BtnAchievement", "BtnLeaderBoard" })
        {
            Assert.StartsWith("clicked", Run("click " + button));
            Frames(2);
            Assert.False(blocker.activeSelf);
        }
        Events.instance.RemoveListener(onLoading);
        Assert.Equal(2, loadings);
    }

    [Fact]
    public void J42_GameActionsSendTheirEventsToAnalyticsAndPushStarts()
    {
        BootToMenu();
        // The menu's push controller schedules its notifications once and switches itself off.
        Assert.False(Live<PushController>().gameObject.activeSelf);
        Assert.Equal(new[] { 0, 1, 2, 3 }, LocalNotifications.Pending.Select(p => p.Id).OrderBy(id => id));
        Assert.All(LocalNotifications.Pending, p => Assert.InRange(p.Seconds, 1, 8 * 86400));
        NewGame(boot: false);
        bool Sent(string name, string key, string value) => AppMetrica.ReportedEvents.Any(e => e.Name == name && e.Parameters != null && e.Parameters.TryGetValue(key, out var v) && Equals(v, value));
        Assert.True(Sent("Retention", "First_play", "Begin"));
        Assert.True(Sent("Game", "Difficult", "EASY"));
        Assert.True(Sent("Tutorial", "SKIP", "SKIP"));
        Assert.True(Sent("Quest", "Start", "quest_001"));
        Assert.Contains(NativeSdk.Progress, p => p[0] == "LoadingTimes");
        Assert.True(((YandexAppMetricaPushDummy)AppMetricaPush.Instance).Initialized);
    }

    [Fact]
    public void J43_AdminPanelAddsItemsAndGoldTeleportsSetsWeatherAndCompletesQuests()
    {
        // A normal start is no development build: the admin panel is gone and opens nothing.
        NewGame();
        Run("call JoystickController.ShowPanelAdmin");
        Assert.False(Live<PanelAdmin>().gameObject.activeSelf);
        Debug.SetDevelopmentBuildForTest(true);
        try { AdminTools(); }
        finally { Debug.SetDevelopmentBuildForTest(false); }
    }

    void AdminTools()
    {
        SaveAndExit();
        Restart();
        NewGame(boot: false);
        // A template without a tame element (a wild animal) is no pet to add.
        var npcs = ParseObjects.instance.npcs;
        npcs.NPCs = npcs.NPCs.Append(new NPCTemplate { npc_id = 1, name = "Wild" }).ToArray();
        Run("call JoystickController.ShowPanelAdmin");
        var admin = Live<PanelAdmin>();
        Assert.True(admin.gameObject.activeSelf);
        Assert.Equal(5, admin.petDropDown.options.Count);

        int rock = Array.FindIndex(ParseObjects.instance.items.Items, i => i.itemName == "Rock");
        UIHost.Choose(admin.itemDropDown.gameObject, rock);
        Run("call PanelAdmin.ItemDropDownOnValueChanged");
        Run("call PanelAdmin.BtnAddItem");
        Assert.Equal(ParseObjects.instance.items.Items[rock].max_stack, Count("Rock"));

        UIHost.Type(admin.goldInputField.gameObject, "500");
        Run("call PanelAdmin.BtnSetGold");
        Assert.Equal(500, Balance.golds);

        Run("call PanelAdmin.BtnTeleportPosition");
        Assert.Equal(admin.points[0].position, UserControlPerson.instance.position);

        admin.ToggleUseCustomWeather.isOn = true;
        admin.ToggleRainNow.isOn = true;
        Run("call PanelAdmin.ToggleUseCustomWeatherOnValueChanged");
        Assert.True(SceneIsland.instance.weatherUpdater.use && SceneIsland.instance.weatherUpdater.isRainNow);

        Run("call PanelQuestAdmin.Show");
        Frames(2);
        var row = UnityEngine.Object.FindObjectsOfType<PanelAdminQuestPrefab>().First(r => r.Obritra.Name == "quest_002");
        row.QuestToggle.isOn = true;
        Assert.NotNull(CompletedQuest("quest_002"));
    }

    [Fact]
    public void J44_NativeAdsWaitForTheFirstTwoMinutesThenTheInterstitialPausesAndResumes()
    {
        NewGame();
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame));
        Run("click BtnInventory");
        Frames(5);
        Assert.DoesNotContain(ADsID.PackPannel, NativeSdk.Calls);
        Run("call PanelOption.Close");
        Run("seconds 110");
        Assert.DoesNotContain(ADsID.OpenBannerTop, NativeSdk.Calls);

        Run("seconds 15");
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame));
        Assert.Contains(ADsID.OpenBannerTop, NativeSdk.Calls);
        Run("click BtnInventory");
        Frames(5);
        Assert.Contains(ADsID.PackPannel, NativeSdk.Calls);
        Run("call PanelOption.Close");

        // The next island load shows the loading ad; 50 seconds after it the interstitial pauses the game until it closes.
        SaveAndExit();
        NoExceptionDuring(LoadFirstSlot);
        Assert.Contains(ADsID.Loading, NativeSdk.Calls);
        Run("seconds 45");
        Assert.DoesNotContain(ADsID.InsertAD_01, NativeSdk.Calls);
        for (int i = 0; i < 600 && !NativeSdk.Calls.Contains(ADsID.InsertAD_01); i++) Frames(1);
        Assert.Contains(ADsID.InsertAD_01, NativeSdk.Calls);
        Assert.Equal(0f, Time.timeScale);
        Frames(2);
        Assert.Equal(1f, Time.timeScale);
    }
}
