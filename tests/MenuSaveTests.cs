/*
 * These tests boot the game in a host, drive it through `Run` commands (clicks, taps, calls, quit)
 * and stepped frames, and then check the active scene, static game state and the save files under
 * `DataPath`. `NewGame` walks the new-game panel into the island. `SaveAndExit` leaves through the
 * settings back to the menu. `Restart` quits, clears the process-wide singletons and boots back to
 * the menu, so later reads come from disk and prefs. Saves finish on background threads, so
 * `Settle` must run before any file is read or the host quits.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using NORBENIA.GDPR;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Settings;
using Survival.Interface.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// J01 start, J02 menu, J03 pixel mode, J04 new game, J05 continue/load, J41 save and auto-save, J33 settings,
// J45 privacy policy, J40 cloud save: from the Player's start through the game's own code.
public class MenuSaveTests : GameTest
{
    /// <summary>
    /// The scene name after the preceding `Frames` call, which is how every scene change is
    /// checked.
    /// </summary>
    static string Active => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Looked up on each use, so it finds the menu panel of the current scene rather than one from
    /// before a restart.
    /// </summary>
    static PanelMenu Menu => Object.FindObjectOfType<PanelMenu>();
    static MyPlayer Player => MyPlayer.instance;
    /// <summary>
    /// Reads the inventory of the current `MyPlayer.instance`, so the result reflects whichever
    /// player exists at the time of the call, before or after a load.
    /// </summary>
    static int Count(string item) => Player.items.GetItemCountByTemplateId(item);
    /// <summary>
    /// Reads an instance field by name, public or not, for UI parts the menu does not expose. A
    /// misspelled name makes `GetField` return null and the read throw, and a wrong `T` throws on
    /// the cast.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    /// <summary>
    /// Unity's lookup returns null once the consent canvas is gone, which the tests use to confirm
    /// the dialog closed.
    /// </summary>
    static GDPRCanvas Dialog => Object.FindObjectOfType<GDPRCanvas>();

    // A new game from the menu, as its buttons do it: the slot, the difficulty, the tutorial choice.
    void NewGame(int slot = 0, int difficulty = 0, bool tutorial = false, bool cloud = false)
    {
        // The slot buttons are named from one, so slot 0 is clicked as `Slot1`, slot 2 as `Slot3`.
        Run("call PanelNewGame.Show");
        Assert.StartsWith("clicked", Run("click PanelNewGame/Slot" + (slot + 1)));
        // Set after the slot click and before the difficulty and tutorial clicks, which lead into
        // the island scene.
        if (cloud) Run("call PanelNewGame.UseCloud true");
        // Any difficulty other than `HARD` takes the easy button.
        Run(difficulty == (int)Difficult.HARD ? "click BtnHard" : "click BtnEasy");
        Run(tutorial ? "click BtnTutorialYes" : "click BtnTutorialNo");
        Frames(60);
        // `StartsWith` also accepts `Island_low`, which the pixel mode opens.
        Assert.StartsWith("Island", Active);
        // Without the tutorial the offers window opens (and pauses the game): the player closes it.
        if (!tutorial) { Run("call PanelOfferBuy.Hide"); Frames(15); }
        // The island's first save is written here, so tests that read the slot file see it.
        Settle();
    }

    // The saves are written on background threads: wait until their temp files are swapped in.
    void Settle()
    {
        // Two frames let the game start its queued saves before the wait for their temp files
        // begins.
        Frames(2);
        Thread.Sleep(100);
        // Polls at most 100 times at 50 ms, about five seconds. On timeout it returns quietly and
        // the later file assertions fail instead.
        for (int i = 0; i < 100 && Directory.EnumerateFiles(DataPath, "*", SearchOption.AllDirectories).Any(IsTemp); i++) Thread.Sleep(50);
    }

    /// <summary>
    /// A case-insensitive substring match, so any file whose name contains `temp` anywhere counts
    /// as unfinished.
    /// </summary>
    static bool IsTemp(string file) => Path.GetFileName(file).IndexOf("temp", StringComparison.OrdinalIgnoreCase) >= 0;

    // The game closes (the host quits) and starts again: a new process, so the game's process-wide singletons start anew.
    void Restart()
    {
        // The pending writes must land before the quit, or the next boot reads a half-swapped
        // slot.
        Settle();
        Run("quit");
        // Must come before `BootToMenu`, so the boot builds these singletons anew instead of
        // reusing the old ones.
        FreshProcess();
        BootToMenu();
    }

    static void FreshProcess()
    {
        // Nulls the private static `_instance` of each of the three types. A type without that
        // field makes `GetField` return null and the call throw.
        foreach (var t in new[] { typeof(ParseObjects), typeof(MApplication), typeof(MyPlayer) })
            t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    void SaveAndExit()
    {
        Run("click BtnSettings");
        // Called directly on the panel that the settings click has just opened.
        Run("call PanelSettings.SaveAndExit");
        Frames(60);
        Assert.Equal("Menu", Active);
        // The save made on exit is settled before the caller restarts or reads the slot.
        Settle();
    }

    // ---- J01 Start ----

    [Fact]
    public void FirstStartAsksGdprConsentOnceThenATapPassesOn()
    {
        // A fresh `DataPath` holds no stored consent, so the dialog must appear.
        GamePlayer.Boot(DataPath);
        Frames(120);
        // The country lookup (file server stand-in: an EU country) marks the player in the EU; the dialog waits.
        Assert.True(Settings.InEU);
        Assert.Equal(GamePlayer.FirstScene, Active);
        Assert.True(Dialog.gameObject.activeSelf);
        // The OK button stays hidden until a choice is made, so the tap below cannot leave the
        // first scene.
        Assert.False(Dialog.btnOkEnable.activeSelf);
        Run("tap 10 10");
        Assert.Equal(GamePlayer.FirstScene, Active);

        // Accepting sets both the choice flag and the consent itself, which in turn shows the OK
        // button.
        Run("call GDPRCanvas.ClickBtnAccept");
        Assert.True(Settings.ConsentIsSelect && Settings.Consent);
        Assert.True(Dialog.btnOkEnable.activeSelf);
        Run("call GDPRCanvas.ClickBtnOk");
        Frames(30);
        Assert.Equal("Menu", Active);

        // Next start: consent is stored, so no dialog, and a tap passes on before the 3 s.
        Run("quit");
        // Boots again on the same `DataPath`, so the stored consent is read back.
        GamePlayer.Boot(DataPath);
        Frames(5);
        Run("tap 10 10");
        Frames(20);
        Assert.Equal("Menu", Active);
        // No dialog object is created when consent is already stored.
        Assert.Null(Dialog);
        Assert.True(Settings.Consent);
    }

    [Fact]
    public void MApplicationSetsChineseAndTheStoredVolumesAndTheBannerShowsInTheMenu()
    {
        // English is stored first, so the later `CH` assertions show the start replaces the stored
        // language while the stored volumes are kept.
        PlayerPrefs.SetString("language", "EN");
        PlayerPrefs.SetFloat("soundVolume", 0.25f);
        PlayerPrefs.SetFloat("musicVolume", 0.5f);
        PlayerPrefs.Save();
        // Clears the singletons, so the start code runs again and reads these new prefs.
        FreshProcess();
        BootToMenu();

        Assert.Equal("CH", MyGameManager.language);
        Assert.Equal("CH", Localization.instance.Lang);
        Assert.Equal(0.25f, MySound.volume);
        Assert.Equal(0.5f, MyMusic.volume);
        // The frame rate cap is set by the same start path as the language.
        Assert.Equal(30, Application.targetFrameRate);

        // The menu's banner loader waits 1 s, then loads the banner list and its image from the file server.
        var banner = BannerLoaderMenu.Instance;
        // Polls up to 150 frames with 5 ms sleeps each, covering the loader's one-second wait and
        // the downloads.
        for (int i = 0; i < 150 && !banner.isShow; i++) { Frames(1); Thread.Sleep(5); }
        Assert.True(banner.isShow);
        Assert.True(banner.PanelBanner.activeSelf);
        Assert.NotNull(banner.ImageBannerSmall.sprite);
        // A click on it opens the banner's link.
        Assert.StartsWith("clicked", Run("click BannerCanvas/PanelBanner/ImageBannerSmall"));
        // `Single` also asserts that the loaded list holds exactly one banner, whose link must be
        // the last URL the host opened.
        Assert.Equal(Object.FindObjectOfType<BannerManager>().Banners.Single().bannerURL, EngineHost.OpenedUrls.Last());
    }

    [Fact]
    public void BannerErrorAndNonEuCountrySkipTheirPanels()
    {
        // A file server without the banner list, and a lookup that places the player outside the EU.
        string files = Path.Combine(DataPath, "files");
        // The server folder exists but holds no banner list, so the banner request fails.
        Directory.CreateDirectory(Path.Combine(files, "server.example"));
        Directory.CreateDirectory(Path.Combine(files, "ip-api.com"));
        // The country lookup answers with a non-EU country code.
        File.WriteAllText(Path.Combine(files, "ip-api.com", "json"), "{\"status\":\"success\",\"country\":\"United States\",\"countryCode\":\"US\"}");
        int errors = 0;
        // Counts the failure events, so the assertion below shows the error is raised exactly
        // once.
        Events.EventDelegate<EventsBannerError> onError = e => errors++;
        Events.instance.AddListener(onError);
        try
        {
            GamePlayer.Boot(DataPath, new PlayerOptions { FilesPath = files });
            // 150 frames with no tap: the menu must come by the splash's own timeout.
            Frames(150);
        }
        finally
        {
            // Removed in `finally`, together with the services call, so the listener does not
            // outlive this test even when the boot throws.
            Events.instance.RemoveListener(onError);
            Services.Install();
        }

        // No consent dialog outside the EU: consent reads as given, the menu comes after the 3 s on its own.
        Assert.Equal("Menu", Active);
        Assert.False(Settings.InEU);
        Assert.False(Settings.ConsentIsSelect);
        Assert.True(Settings.Consent);
        Assert.Equal(1, errors);
        // The failed list leaves the manager uninitialised, so nothing is shown.
        Assert.False(Object.FindObjectOfType<BannerManager>().isInit);
        Assert.False(BannerLoaderMenu.Instance.isShow);
        Assert.False(BannerLoaderMenu.Instance.PanelBanner.activeSelf);
        // Outside the EU the menu's privacy-policy button stays hidden.
        Menu.ResetType();
        Assert.False(Field<GameObject>(Menu, "PRIVACY_POLICY").activeSelf);
        // The dialog shown anyway reads consent as on, and a click on accept turns it off.
        Menu.PRIVACYPOLICYOpen();
        // Consent reads as given, so the accept mark is on and the first accept turns consent off.
        Assert.True(Dialog.imageAccept.activeSelf);
        Run("call GDPRCanvas.ClickBtnAccept");
        Assert.False(Settings.Consent);
        Run("call GDPRCanvas.ClickBtnOk");
    }

    // ---- J02 Menu, J03 Buy pixel mode ----

    [Fact]
    public void MenuWithoutASaveOffersNoContinueAndPixelTypeOpensTheOfferUnpaid()
    {
        BootToMenu();
        // With no slot on disk, neither continue button can be pressed.
        Assert.False(Field<Button>(Menu, "btnNormalContinue").interactable);
        Assert.False(Field<Button>(Menu, "btnPixelContinue").interactable);
        // Load stays open on the Google Play build, for a load from the cloud.
        Assert.True(Menu.btnNormalLoad.interactable);

        // Back to the choice of the game type: the pixel one opens its offer.
        Run("click btnNormalBack");
        Assert.StartsWith("clicked", Run("click btnPixelType"));
        var offer = Field<GameObject>(Menu, "PixelOffer");
        Assert.True(offer.activeSelf);
        // Low quality is only switched on when the pixel type is chosen with the mode owned (see
        // below).
        Assert.False(QualityManager.isLow);
        Frames(1);
        // Billing is not marked as paid, so the purchase does not go through.
        Assert.StartsWith("clicked", Run("click PixelOffer/BtnBuy"));
        Frames(2);
        Settle();
        Assert.False(Balance.pixelMod);
        Assert.True(offer.activeSelf);
        // The balance file on disk must also still record the mode as not owned.
        Assert.Contains("pixelmod=\"false\"", Saved("data/balance.xml", "pixelmod=\"false\""));
        // The `true` argument includes inactive objects, so the panel is found and must be hidden:
        // an unpaid buy shows no reward.
        Assert.False(Object.FindObjectOfType<RewardPanel>(true).gameObject.activeSelf);
    }

    [Fact]
    public void PaidPixelModeIsKeptAndOpensThePixelIslandWithItsRewards()
    {
        BootToMenu();
        Run("call PanelMenu.ChoosePixelType");
        Frames(1);
        // Makes the next purchase succeed without a store.
        Billing.SetPaidForTest(true);
        Run("call MenuOffer.BuyOffer");
        Assert.True(Balance.pixelMod);
        Assert.False(Field<GameObject>(Menu, "PixelOffer").activeSelf);
        // The reward panel of the menu grants the money on the claim.
        Run("call RewardPanel.ClaimReward");
        // The claim on a fresh balance yields exactly 1000 gold and 300 crystal eggs.
        Assert.Equal(1000, Balance.golds);
        Assert.Equal(300, Balance.crystalEgg);
        Settle();
        Assert.Contains("pixelmod=\"true\"", Saved("data/balance.xml", "pixelmod=\"true\""));

        Run("call PanelMenu.ChoosePixelType");
        // Choosing the pixel type once it is owned switches to low quality, which leads to
        // `Island_low`.
        Assert.True(QualityManager.isLow);
        NewGame(slot: 1);
        Assert.Equal("Island_low", Active);
        Assert.Equal(1, Count("CrystallSword"));
        Assert.True(Player.petCollection.isTame("Lion"));
        // The slot file records the pixel mode, and the controller tracks slot 1 as the current
        // pixel slot.
        Assert.True(SaveController.LoadFromDisk(1, out var save) && save.IsPixelMod);
        Assert.Equal(1, SaveController.CurrentPixelSlot);
    }

    // ---- J04 New game ----

    [Fact]
    public void NewGameOnAChosenSlotWithTutorialKeepsTheDifficultyAndTheTutorialItems()
    {
        BootToMenu();
        // Slot index 2 clicks `Slot3` and, through the tutorial button, starts with the tutorial
        // items.
        NewGame(slot: 2, difficulty: (int)Difficult.HARD, tutorial: true);

        Assert.Equal(2, SaveController.CurrentSlot);
        Assert.Equal(Difficult.HARD, Player.difficult.difficult);
        Assert.Equal(10, Count("Berries"));
        Assert.Equal(1, Count("Rope"));
        Assert.Equal(2, Count("Rock"));
        Assert.Equal(1, Count("Stick"));
        // The tutorial start gives no axe, whereas a start without it has one (see the load
        // tests).
        Assert.Equal(0, Count("StoneAxe"));
        Assert.False(Player.tutorial.tutorialQuest);
        Assert.True(SaveController.LoadFromDisk(2, out var save));
        Assert.Equal(Difficult.HARD, save.gameDifficult.GetGameDifficult().difficult);
        // Only the chosen slot is written: slot 0 has no file.
        Assert.False(File.Exists(SaveController.GetPathData(0)));
    }

    [Fact]
    public void AnOccupiedSlotAsksBeforeANewGameOverwritesIt()
    {
        BootToMenu();
        NewGame(slot: 0);
        // Leaves slot 0 saved on disk, so its button now counts as occupied.
        SaveAndExit();

        var panel = Object.FindObjectOfType<PanelNewGame>(true);
        Run("call PanelNewGame.Show");
        Run("click PanelNewGame/Slot1");
        // Occupied slot 0 asks for confirmation first and does not open the difficulty window.
        Assert.True(panel.panelAccept.activeSelf);
        Assert.False(panel.DiffWindow.activeSelf);
        // Slot index 1 is empty, so it goes straight to the difficulty window and becomes the
        // current slot.
        Run("click PanelNewGame/Slot2");
        Assert.True(panel.DiffWindow.activeSelf);
        Assert.Equal(1, SaveController.CurrentSlot);
    }

    // ---- J05 Continue and load ----

    [Fact]
    public void AfterARestartTheLoadedSlotHasTheSameItemsPositionAndBalance()
    {
        BootToMenu();
        NewGame(slot: 1, difficulty: (int)Difficult.HARD);
        Balance.Add(Currency.GOLD, 75);
        Player.AddItem("Rock", 4);
        // Keeps the current height so the player stays on the ground, and moves only x and z.
        var position = new Vector3(12f, UserControlPerson.instance.position.y, -7f);
        UserControlPerson.instance.position = position;
        SaveAndExit();
        // Read after the exit save. It includes the 75 added plus any gold the start gave, hence
        // `>=`.
        float golds = Balance.golds;
        Assert.True(golds >= 75);

        Restart();
        Assert.True(Field<Button>(Menu, "btnNormalContinue").interactable);
        // Before the load, the rebuilt player holds none of the slot's items.
        Assert.Equal(0, Count("StoneAxe"));
        Run("click btnNormalLoad");
        // `Slot2` is slot index 1, the one saved above.
        Assert.StartsWith("clicked", Run("click PanelLoad/Slot2"));
        Frames(60);
        Assert.Equal("Island", Active);
        Assert.Equal(1, Count("StoneAxe"));
        Assert.Equal(10, Count("Berries"));
        Assert.Equal(4, Count("Rock"));
        Assert.Equal(golds, Balance.golds);
        Assert.Equal(Difficult.HARD, Player.difficult.difficult);
        // Compared to two decimals, since the position goes through the save and load as floats.
        Assert.Equal(position.x, UserControlPerson.instance.position.x, 2);
        Assert.Equal(position.z, UserControlPerson.instance.position.z, 2);
    }

    [Fact]
    public void ABrokenSaveFallsBackToItsOldCopyAndAnEmptySlotFailsQuietly()
    {
        BootToMenu();
        NewGame(slot: 0);
        var messages = new System.Collections.Generic.List<string>();
        Events.EventDelegate<EventBigSystemMsg> onMsg = e => messages.Add(e.msg);
        Events.instance.AddListener(onMsg);
        try
        {
            var saves = SceneIsland.instance.saveManager;
            Player.AddItem("Rock", 3);
            // Two saves in a row, so the second moves the first (with its 3 rocks) into the old
            // copy.
            saves.SaveGame();
            Settle();
            saves.SaveGame();
            Settle();
            // Five bytes that cannot be read as a save.
            File.WriteAllBytes(SaveController.GetPathData(0), new byte[] { 1, 2, 3, 4, 5 });
            // Five more rocks in memory, so a successful load shows as the count dropping back to
            // 3.
            Player.AddItem("Rock", 5);
            // The broken main file falls back to the old copy, which holds the 3 rocks and the
            // starting axe.
            Assert.True(saves.LoadGame(0));
            Assert.Equal(3, Count("Rock"));
            Assert.Equal(1, Count("StoneAxe"));

            // Slot 2 was never saved: the load returns false and the frames below show it raises
            // no message.
            Assert.False(saves.LoadGame(2));
            Frames(2);
            Assert.Empty(messages);

            // Both copies broken: the load fails and says so.
            File.WriteAllBytes(SaveController.GetPathOldData(0), new byte[] { 9, 9, 9 });
            // Now the old copy is broken too, so the load fails and sends exactly one localized
            // error message.
            Assert.False(saves.LoadGame(0));
            Frames(2);
            Assert.Equal(Localization.GetText("#FileLoadErrorMessage"), Assert.Single(messages));
        }
        finally { Events.instance.RemoveListener(onMsg); }
    }

    // ---- J41 Save and auto-save ----

    [Fact]
    public void SavingKeepsOldCopiesOfTheSlotAndTheSideFiles()
    {
        BootToMenu();
        NewGame(slot: 0);
        Player.AddItem("Rock", 6);
        // One explicit save after the new game's own save.
        SceneIsland.instance.saveManager.SaveGame();
        Settle();

        string data = Path.Combine(DataPath, "data");
        Assert.True(SaveController.LoadFromDisk(0, out var save));
        // Summed over all stacks, since a count may be split across entries.
        Assert.Equal(6, save.PlayerItems.Where(i => i.itemName == "Rock").Sum(i => i.itemCount));
        Assert.True(SaveController.LoadFromDiskOld(0, out var old));
        // The old copy is the state from before this save, written by `NewGame` before any rocks
        // were added.
        Assert.DoesNotContain(old.PlayerItems, i => i.itemName == "Rock");
        // Each of these side files is written next to the slot.
        foreach (var f in new[] { "currentSales", "despawnedRes", "atomicActionsLog", "currentObritras", "currentNews" })
            Assert.True(File.Exists(Path.Combine(data, f + ".xml")), f);
        // Of the side files, only the sales file is checked for an old copy.
        Assert.True(File.Exists(Path.Combine(data, "currentSalesOld.xml")));
        Assert.DoesNotContain(Directory.GetFiles(DataPath, "*", SearchOption.AllDirectories), IsTemp);
    }

    [Fact]
    public void AutoSaveSavesOnABalanceChangeAndOnItsTimer()
    {
        BootToMenu();
        NewGame(slot: 0);
        Player.AddItem("Rock", 2);
        // The balance change starts a save that captures the 2 rocks, and `Settle` waits for it.
        Balance.Add(Currency.GOLD, 5);
        Settle();
        Assert.True(SaveController.LoadFromDisk(0, out var save));
        Assert.Equal(2, save.PlayerItems.Where(i => i.itemName == "Rock").Sum(i => i.itemCount));

        // The timer saves once two minutes have passed since the last save (checked each minute).
        Player.AddItem("Rock", 3);
        var autoSave = Object.FindObjectOfType<AutoSave>();
        // Sets the private time of the last save to 100 s back, under the two minutes, so the
        // check run by the following 61 seconds writes nothing and the file keeps 2 rocks.
        autoSave.GetType().GetField("lastSave", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(autoSave, BelnoFen.Utility.MyUtils.getTimeSec() - 100);
        Run("seconds 61");
        Settle();
        Assert.True(SaveController.LoadFromDisk(0, out save));
        Assert.Equal(2, save.PlayerItems.Where(i => i.itemName == "Rock").Sum(i => i.itemCount));
        // 130 s back is past the two minutes, so this check saves and the file picks up the 3 new
        // rocks (2 + 3 = 5).
        autoSave.GetType().GetField("lastSave", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(autoSave, BelnoFen.Utility.MyUtils.getTimeSec() - 130);
        Run("seconds 61");
        Settle();
        Assert.True(SaveController.LoadFromDisk(0, out save));
        Assert.Equal(5, save.PlayerItems.Where(i => i.itemName == "Rock").Sum(i => i.itemCount));
    }

    // ---- J33 Settings ----

    [Fact]
    public void SettingsSurviveARestartAndTheLanguageSwitchChangesTheTexts()
    {
        BootToMenu();
        NewGame(slot: 0);
        Run("click BtnSettings");
        var settings = Object.FindObjectOfType<PanelSettings>();
        // Each control's change calls its handler, as the page wires them.
        settings.sliderMusic.value = 0.3f;
        settings.sliderSound.value = 0.6f;
        settings.sliderSensitivity.value = 0.85f;
        settings.toggleFog.isOn = false;
        settings.toggleAutoTarget.isOn = false;
        settings.toggleAutoDistance.isOn = true;
        settings.sliderAutoDistance.value = 0.5f;
        // The next quality level, wrapping to 0 after the last one; with six levels and level 5
        // active it picks 0.
        int quality = (QualitySettings.GetQualityLevel() + 1) % QualitySettings.names.Length;
        settings.dropdownQuality.value = quality;
        Assert.Equal(quality, QualitySettings.GetQualityLevel());
        Assert.Equal(0.3f, MyMusic.volume);
        Assert.Equal(0.6f, MySound.volume);

        // The language button switches Chinese to English, and the text lookup follows at once.
        Assert.StartsWith("clicked", Run("click BtnLanguage"));
        Assert.Equal("EN", Localization.instance.Lang);
        Assert.Equal("Game saved", Localization.GetText("#GameSaved"));
        Assert.Equal("EN", MyGameManager.language);

        // The panel's own button is used here, so its handler does the save and the scene change.
        Run("click BtnSaveAndExit");
        Frames(60);
        Assert.Equal("Menu", Active);
        Restart();
        // Read after the restart, so these values come back from what the game stored.
        Assert.Equal(0.3f, MyGameManager.musicVolume);
        Assert.Equal(0.6f, MyGameManager.soundVolume);
        Assert.Equal(9, MyGameManager.cameraSesitivity);
        Assert.False(MyGameManager.fog);
        Assert.False(MyGameManager.autoTarget);
        Assert.False(MyGameManager.autoDistance);
        Assert.Equal(250, MyGameManager.cameraDistance);
        Assert.Equal(quality, MyGameManager.qualityLevel);
        // The start sets Chinese again (MApplication).
        Assert.Equal("CH", Localization.instance.Lang);
    }

    [Fact]
    public void ASliderTakesTheValueAtTheClickedOrDraggedPointAndTheQualityListIsChosenFrom()
    {
        BootToMenu();
        NewGame(slot: 0);
        Run("click BtnSettings");
        var settings = Object.FindObjectOfType<PanelSettings>();
        float heard = -1;
        // Records the value set by the drag, to check what listeners receive.
        settings.sliderMusic.onValueChanged.AddListener(v => heard = v);
        var c = new Vector3[4];
        ((RectTransform)settings.sliderMusic.transform).GetWorldCorners(c);
        // The screen point at fraction `t` along the slider. For example, ends at x 100 and 300
        // with `t` = 0.3 give x 160 on the bottom edge.
        string At(float t) => Mathf.Lerp(c[0].x, c[2].x, t) + " " + c[0].y;
        Assert.StartsWith("clicked", Run("click sliderMusic " + At(0.3f)));
        Assert.Equal(0.3f, settings.sliderMusic.value, 3);
        // A drag from the left end to 0.8 of the width must report 0.8 to listeners.
        Assert.StartsWith("dragged", Run("drag sliderMusic " + At(0) + " " + At(0.8f)));
        Assert.Equal(0.8f, heard, 3);

        // The next option index, wrapping to 0 after the last.
        int quality = (settings.dropdownQuality.value + 1) % settings.dropdownQuality.options.Count;
        Assert.StartsWith("clicked", Run("click dropdownQuality"));
        // The item name contains a space, so it is quoted for the command.
        Assert.StartsWith("clicked", Run("click \"Dropdown List/Item " + quality + "\""));
        Assert.Equal(quality, settings.dropdownQuality.value);
        // Choosing an item closes the list, so the UI dump no longer lists it.
        Assert.DoesNotContain("Dropdown List", Run("ui"));
    }

    // ---- J45 Privacy policy ----

    [Fact]
    public void PrivacyPolicyShowsTheDialogEvenAfterConsentAndEachAcceptFlipsIt()
    {
        BootToMenu();
        // The privacy button sits on the game-type view and is shown inside the EU.
        Run("click btnNormalBack");
        Assert.True(Field<GameObject>(Menu, "PRIVACY_POLICY").activeSelf);
        Assert.StartsWith("clicked", Run("click PRIVACY_POLICY"));
        Assert.True(Dialog.gameObject.activeSelf);
        // Consent was given at boot, so the accept mark is on.
        Assert.True(Dialog.imageAccept.activeSelf);

        // Each accept flips consent. With consent off, the OK button is hidden.
        Run("call GDPRCanvas.ClickBtnAccept");
        Assert.False(Settings.Consent);
        Assert.False(Dialog.btnOkEnable.activeSelf);
        Run("call GDPRCanvas.ClickBtnAccept");
        Assert.True(Settings.Consent);
        // The link button opens exactly one URL.
        Run("click BtnHref");
        Assert.Equal("https://downloads.example/apk/raw/None/yszc.txt", Assert.Single(EngineHost.OpenedUrls));
        Run("call GDPRCanvas.ClickBtnOk");
        Frames(1);
        // OK removes the dialog, and the game stays in the menu.
        Assert.Null(Dialog);
        Assert.Equal("Menu", Active);
    }

    // ---- J40 Cloud save ----

    [Fact]
    public void ACloudNewGameSavesToSavedGamesAndTheCloudRestoresTheSlot()
    {
        BootToMenu();
        // The menu boot signs in, which the cloud choice needs.
        Assert.True(GPGSLogin.authenticated);
        NewGame(slot: 1, cloud: true);
        Frames(5);
        string name = SaveController.GetCloudFileName(1);
        // The cloud name is prefixed with the slot index.
        Assert.StartsWith("Save1_", name);
        string cloud = Path.Combine(DataPath, "SavedGames", name + ".bin");
        Assert.True(File.Exists(cloud));
        // The cloud copy deserializes to the new game's state, with its one starting axe.
        Assert.Equal(1, SaveController.ByteArrayObjectTo(File.ReadAllBytes(cloud)).PlayerItems.Where(i => i.itemName == "StoneAxe").Sum(i => i.itemCount));
        SaveAndExit();

        // The slot is lost on the device: the load panel offers the cloud on the empty slot.
        File.Delete(SaveController.GetPathData(1));
        File.Delete(SaveController.GetPathOldData(1));
        Run("call PanelLoad.Show");
        var slot = Object.FindObjectsOfType<PanelLoadSlot>().Single(s => s.id == 1);
        Assert.True(slot.btnCloudLoad.activeSelf);
        // An empty slot cannot be loaded directly; only its cloud button works.
        Assert.False(slot.GetComponent<Button>().interactable);
        Assert.StartsWith("clicked", Run("click PanelLoad/Slot2/btnCloudLoad"));
        Settle();
        // The cloud load writes the slot to disk, after which the cloud button hides.
        Assert.True(SaveController.LoadFromDisk(1, out _));
        Assert.False(slot.btnCloudLoad.activeSelf);
        // The cloud save's icon (its cover image) is shown on the slot.
        for (int i = 0; i < 100 && slot.imageCloudIcon.sprite == null; i++) { Frames(1); Thread.Sleep(10); }
        Assert.NotNull(slot.imageCloudIcon.sprite);
        // The restored slot now loads like any local one.
        Assert.StartsWith("clicked", Run("click PanelLoad/Slot2"));
        Frames(60);
        Assert.Equal("Island", Active);
        Assert.Equal(1, Count("StoneAxe"));
    }

    [Fact]
    public void WithoutTheCloudChoiceNothingGoesToTheCloudAndTheSettingsToggleLinksAndUnlinks()
    {
        BootToMenu();
        NewGame(slot: 0);
        Frames(5);
        // Without the cloud choice, the slot has no cloud name and no saved-games folder is
        // created.
        Assert.Equal(string.Empty, SaveController.GetCloudFileName(0));
        Assert.False(Directory.Exists(Path.Combine(DataPath, "SavedGames")));

        // The settings' cloud toggle links the slot to a new saved game, and unlinks it on the next click.
        Run("click BtnSettings");
        Run("click toggleCloud");
        // The first click links slot 0 to a new name with its slot prefix, and the second clears
        // the name again.
        Assert.StartsWith("Save0_", SaveController.GetCloudFileName(0));
        Run("click toggleCloud");
        Assert.Equal(string.Empty, SaveController.GetCloudFileName(0));
    }
}
