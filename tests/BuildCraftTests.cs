using System.Linq;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.PlayerChest;
using Survival.Interface.Game.Shop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Playing on the island (J12-J17, J20, J21): a new game through the menu, then the HUD's and the menu's buttons,
// the buildings, the altars and the world's clock.
public class BuildCraftTests : GameTest
{
    static MyPlayer P => MyPlayer.instance;
    static int Count(string item) => P.items.GetItemCountByTemplateId(item);

    // A new easy game without the tutorial on slot 0, from the menu's own buttons; the offers window it opens is closed.
    void NewGame()
    {
        BootToMenu();
        Run("call PanelNewGameSlot.ClickSlot");
        Run("call PanelNewGame.SetDifficult 0");
        Run("call PanelNewGame.NoTutorial");
        Frames(60);
        Run("call PanelOfferBuy.Hide");
        Frames(30);
    }

    static void Click(string path)
    {
        var r = Run("click " + path);
        Assert.True(r.StartsWith("clicked"), r);
    }

    static T Active<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);

    // The bag's last page shows the "add a cell" tile, which opens the buy-a-cell window.
    static PanelInventortBuyCell OpenBuyCell()
    {
        Click("BtnInventory");
        Click("PanelInventory/btnNextPage");
        Click("PanelInventory/Content/itemAddNew");
        var window = Active<PanelInventortBuyCell>();
        Assert.NotNull(window);
        return window;
    }

    [Fact]
    public void J12_BuyingABagCellSpendsItsGoldAndGrowsTheBag()
    {
        NewGame();
        Balance.golds = 120;
        var window = OpenBuyCell();
        Assert.Equal("50", window.textCost.text);
        Click("PanelInventortBuyCell/BtnBuy");
        Assert.Equal(70, Balance.golds);
        Assert.Equal(26, P.bag.size);
        // The next cell costs 100 a cell beyond 25: more than is left, so the button turns off.
        Assert.Equal("100", window.textCost.text);
        Assert.False(window.buyBtn.interactable);
    }

    [Fact]
    public void J12_WithoutGoldNoCellIsBoughtAndAddCoinOpensTheGoldShop()
    {
        NewGame();
        var window = OpenBuyCell();
        Assert.False(window.buyBtn.interactable);
        Assert.False(P.BuyBag());
        Assert.Equal(25, P.bag.size);
        Assert.Equal(0, Balance.golds);
        Click("PanelInventortBuyCell/BtnAddCoin");
        Assert.False(window.gameObject.activeSelf);
        var shop = SceneOption.instance.panelShop;
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.Equal(ShopItemType.GOLD, shop.selectType);
    }

    [Fact]
    public void J13_CraftingARecipeMakesItsProductAndSpendsTheIngredients()
    {
        NewGame();
        P.AddItem("Leaf", 7);
        Click("CraftButton");
        // The book opens on the resources tab with its first recipe, the rope (3 leaves), selected.
        var ingredients = SceneOption.instance.panelCraft.craftIngredients;
        Assert.Equal("1", ingredients.textMultiplyCount.text);
        Click("PanelCraft/BtnCraft");
        Assert.Equal(1, Count("Rope"));
        Assert.Equal(4, Count("Leaf"));
        // The most that the leaves make: one more rope (the max button is off, as more cannot be made); then the craft button turns off.
        Assert.StartsWith("not interactable", Run("click PanelCraft/BtnMultiplyMax"));
        Assert.Equal("1", ingredients.textMultiplyCount.text);
        Click("PanelCraft/BtnCraft");
        Assert.Equal(2, Count("Rope"));
        Assert.Equal(1, Count("Leaf"));
        Assert.False(ingredients.btnCraft.interactable);
    }

    [Fact]
    public void J13_TheCraftBookClosedOnItsLastTabOpensAgainOnItsFirst()
    {
        NewGame();
        var craft = SceneOption.instance.panelCraft;
        Click("CraftButton");
        Click("PanelCraft/Tabs/Tab5");
        Assert.Equal("Other", craft.selectType);
        Click("PanelOption/CloseButton");
        Click("CraftButton");
        Assert.Equal(new[] { true, false, false, false, false }, craft.toggleGroup.Select(t => t.isOn));
        Assert.Equal("Resources", craft.selectType);
        Click("PanelCraft/Tabs/Tab2");
        Assert.Equal(new[] { false, true, false, false, false }, craft.toggleGroup.Select(t => t.isOn));
        Assert.Equal("Weapon", craft.selectType);
    }

    [Fact]
    public void J13_AMissingIngredientIsBoughtWithGold()
    {
        NewGame();
        Balance.golds = 15;
        Click("CraftButton");
        // The rope's leaf row: its buy button offers the shop's leaves (10 for 10 gold).
        Click("PanelCraft/Ingredients/Item_0/BtnBuy");
        var buy = Active<PanelCraftBuyItem>();
        Assert.NotNull(buy);
        Assert.Equal("10", buy.itemCost.text);
        Click("craftBuyItem/BtnBuyItem");
        Assert.Equal(5, Balance.golds);
        // The reward window shows what was bought; its button hands it over.
        Assert.Equal("RewardPanel.ClaimReward done", Run("call RewardPanel.ClaimReward"));
        Frames(5);
        Assert.Equal(10, Count("Leaf"));
        Assert.True(SceneOption.instance.panelCraft.craftIngredients.btnCraft.interactable);
    }

    // ---- the island: standing places, taps, building ----

    // The player stands at the spawn point plus offset (facing +z, as the camera does): 12 to the east, the building spot
    // ahead is clear of the world's tree, boulder and bush.
    static void Stand(Vector3 offset, float heading = 0)
    {
        UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint() + offset, Quaternion.Euler(0, heading, 0));
        Frames(5);
    }

    static readonly Vector3 East = new Vector3(12, 0, 0);

    // A tap on the island at the screen point of a world object, through the HUD's touch panel.
    static void Tap(Component target, float up = 0.9f)
    {
        var p = Camera.main.WorldToScreenPoint(target.transform.position + Vector3.up * up);
        Click("PanelOnPointerEvent " + p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    // A tap selects the object (the auto-target may have already); the action button uses it.
    static void Use(Component target)
    {
        Tap(target);
        Frames(1);
        Click("btnAction");
        Frames(35);
    }

    // A building item from the bag, as the player places it: selected in the bag, Use (build mode with its preview where the
    // camera looks), Accept. Build mode stays on.
    static Survival.Building.BuildBlock Build(string name)
    {
        P.AddItem(name, 1);
        Click("BtnInventory");
        SceneOption.instance.panelInventory.SelectItem(P.items.GetItemWithName(name));
        Click("PanelInventory/btnUse");
        Frames(3);
        int before = P.buildings.buildings.Count;
        Click("BuildScript/BtnAccept");
        Frames(2);
        Assert.Equal(before + 1, P.buildings.buildings.Count);
        return SceneIsland.instance.spawnBuildingController.buildings.Last();
    }

    static void BuildModeOff()
    {
        Click("BtnBuild");
        Assert.False(SceneController.instance.panelBuilding.joystick.isBuild);
    }

    // Save and exit from the settings, then the menu's Load of slot 1.
    void SaveExitAndLoad()
    {
        Click("BtnSettings");
        Run("call PanelSettings.SaveAndExit");
        Frames(60);
        Settle();
        Run("call PanelLoad.Show");
        Click("PanelLoad/Slot1");
        Frames(60);
        Assert.Equal("Island", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    void Settle()
    {
        Frames(2);
        System.Threading.Thread.Sleep(100);
        for (int i = 0; i < 100 && System.IO.Directory.EnumerateFiles(DataPath, "*", System.IO.SearchOption.AllDirectories).Any(f => System.IO.Path.GetFileName(f).Contains("emp")); i++) System.Threading.Thread.Sleep(50);
    }

    [Fact]
    public void J13_APlacedFirecampOpensTheRecipesMadeAtIt()
    {
        NewGame();
        P.AddItem("Meat", 2);
        // Away from a firecamp the cooked meat only names the place it needs.
        Click("CraftButton");
        Click("PanelCraft/Tabs/Tab5");
        var cooked = Object.FindObjectsOfType<PanelCraftSlotTemplate>().First(t => t.myItem != null && t.myItem.recipe_name == "CookedMeat");
        Click(UIHost.PathOf(cooked.transform));
        Assert.False(SceneOption.instance.panelCraft.craftIngredients.btnCraft.interactable);
        Run("call PanelOption.Hide");

        Stand(East);
        var fire = Build("Firecamp");
        BuildModeOff();
        Use(fire);
        var craft = SceneOption.instance.panelCraft;
        Assert.True(craft.gameObject.activeInHierarchy);
        Assert.Equal("Firecamp", craft.craft_place);
        Click("PanelCraft/Tabs/Tab5");
        cooked = Object.FindObjectsOfType<PanelCraftSlotTemplate>().First(t => t.myItem != null && t.myItem.recipe_name == "CookedMeat");
        Click(UIHost.PathOf(cooked.transform));
        Click("PanelCraft/BtnCraft");
        Assert.Equal(1, Count("CookedMeat"));
        Assert.Equal(1, Count("Meat"));
    }

    [Fact]
    public void J14_APlacedBuildingItemBecomesABuildingKeptInTheSave()
    {
        NewGame();
        Stand(East);
        var fire = Build("Firecamp");
        Assert.Equal(0, Count("Firecamp"));
        var placed = P.buildings.buildings.Values.Single();
        Assert.Equal(ParseObjects.instance.items.GetIdByName("Firecamp"), placed.buildingId);
        Assert.Equal(placed.buildingUniqueId, fire.uniqueId);
        Assert.Equal("Firecamp", fire.name);
        Assert.True(fire.gameObject.activeInHierarchy);
        Vector3 at = fire.transform.position;

        SaveExitAndLoad();
        Assert.Single(P.buildings.buildings);
        var again = SceneIsland.instance.spawnBuildingController.buildings.Single();
        Assert.Equal("Firecamp", again.name);
        Assert.Equal(at, again.transform.position);
        Assert.True(again.canBuild);

        // An interior piece stands on the ground by itself (a wall would need a foundation).
        Stand(-East);
        Assert.IsType<Survival.Building.BuildBlockType6>(Build("WallInteriorTorch"));
    }

    [Fact]
    public void J14_BuildModeOffersTheHeldBuildingsAndRefusesOneTooNearItsKind()
    {
        NewGame();
        Stand(East);
        P.AddItem("Firecamp", 2);
        Click("BtnBuild");
        Click("PanelBuilding/Tabs/BuildingsOther");
        var slot = Active<Survival.Interface.Game.Building.PanelBuildingSlotTemplate>();
        Assert.Equal("2", slot.textCount.text);
        Click("PanelBuilding/Content/Item_0");
        Frames(3);
        Click("BuildScript/BtnAccept");
        Assert.Single(P.buildings.buildings);
        Assert.Equal("1", slot.textCount.text);

        // The same spot again: a firecamp within about 7 units of another is not built, and the item stays.
        Click("PanelBuilding/Content/Item_0");
        Frames(3);
        Click("BuildScript/BtnAccept");
        Frames(2);
        Assert.Single(P.buildings.buildings);
        Assert.Equal(1, Count("Firecamp"));
        Assert.Single(Object.FindObjectsOfType<Survival.Building.BuildBlock>());
    }

    [Fact]
    public void J14_RemovingABuildingGivesItsItemBackButAChestWithItemsStays()
    {
        NewGame();
        Stand(East);
        var chest = Build("BigInteriorChest");
        // Something in the chest: removing it is refused with a message.
        P.playerChest.Add(chest.uniqueId, new SavePlayerItems { itemTemplateId = ParseObjects.instance.items.GetIdByName("Berries"), itemCount = 3 });
        Click("BuildScript/BtnDelete");
        Tap(chest);
        Tap(chest);
        Assert.Single(P.buildings.buildings);
        Assert.True(chest.gameObject.activeInHierarchy);
        var ui = Run("ui");
        Assert.True(ui.Contains(Localization.GetText("#CanNotRemoveChestWithThings")), ui);

        // Emptied, it goes, and its item comes back to the bag.
        P.playerChest.Get(chest.uniqueId).items.Clear();
        Tap(chest);
        Assert.Empty(P.buildings.buildings);
        Assert.Empty(SceneIsland.instance.spawnBuildingController.buildings);
        Assert.Equal(1, Count("BigInteriorChest"));
    }

    // ---- loot boxes, the chest, the bed ----

    // The bag's Drop for an item: it lands in a box ahead of the player (who faces east, so that the box shows beside the
    // player on the screen, not behind the player's back).
    static void Drop(string name)
    {
        Click("BtnInventory");
        SceneOption.instance.panelInventory.SelectItem(P.items.GetItemWithName(name));
        Click("PanelInventory/btnDrop");
        Run("call PanelOption.Hide");
        Frames(2);
    }

    [Fact]
    public void J15_DroppedItemsLieInABoxAndTakeAllPutsThemBack()
    {
        NewGame();
        Stand(East, 90);
        Drop("Berries");
        Assert.Equal(0, Count("Berries"));
        var box = Object.FindObjectOfType<DropboxController>();
        Assert.NotNull(box);
        Assert.Equal(10, P.dropBox.Get(box.id).items.Single().itemCount);

        Use(box);
        var loot = SceneController.instance.panelLoot;
        Assert.True(loot.gameObject.activeSelf);
        Assert.Single(loot.CurrentLootIcons);
        Click("PanelLoot/TakeAllButton");
        Frames(2);
        Assert.False(loot.gameObject.activeSelf);
        Assert.Equal(10, Count("Berries"));
        Assert.Empty(P.dropBox.boxs);
        Assert.Null(Object.FindObjectOfType<DropboxController>());
    }

    [Fact]
    public void J15_TakeSelectedTakesWhatFitsAndTheOverflowStaysInTheBox()
    {
        NewGame();
        Stand(East, 90);
        // Three stacks in a box, and a bag with one free cell.
        P.AddItem("Wood", 15);
        P.AddItem("Leaf", 5);
        P.AddItem("Rope", 1);
        Drop("Wood");
        Drop("Leaf");
        Drop("Rope");
        while (P.items.Items.Count < P.bag.size - 1) P.AddItem("StoneAxe", 1);
        var box = Object.FindObjectOfType<DropboxController>();
        Use(box);
        var loot = SceneController.instance.panelLoot;
        Assert.Equal(3, loot.CurrentLootIcons.Count);
        // Take All needs a free cell for each stack.
        Assert.False(loot.TakeAllButton.interactable);
        // A tap on each stack selects it while a free cell is left for it (the clones share a name: each is tapped itself).
        foreach (var icon in loot.CurrentLootIcons.ToList()) { UIHost.Click(icon.gameObject); Frames(1); }
        Assert.Equal(new[] { true, false, false }, loot.CurrentLootIcons.Select(i => i.IsOn));
        Assert.Equal(Localization.GetText("#FreeSlots") + 0, loot.FreeSlotsCount.text);
        Click("PanelLoot/TakeAllSelect");
        Frames(2);
        // The first stack fills the free cell; what was not selected stays in the box, which stays.
        Assert.Equal(P.bag.size, P.items.Items.Count);
        Assert.Equal(15, Count("Wood"));
        Assert.Equal(new[] { "Leaf", "Rope" }, P.dropBox.Get(box.id).items.Select(i => i.itemInfo.itemName).OrderBy(n => n));
        Assert.NotNull(Object.FindObjectOfType<DropboxController>());
    }

    // The chest is opened as the player does it: a tap selects it, the action button opens it (its window shows a second later).
    PanelPlayerChest OpenChest(Component chest)
    {
        Use(chest);
        var panel = SceneController.instance.panelPlayerChest;
        Assert.True(panel.gameObject.activeSelf);
        return panel;
    }

    static void ClickSlot<T>(System.Func<T, bool> which) where T : Survival.Interface.SlotTemplate
        => Click(UIHost.PathOf(Object.FindObjectsOfType<T>().First(which).transform));

    [Fact]
    public void J16_ItemsMoveToTheChestAndBackAndStayThereAfterASaveAndLoad()
    {
        NewGame();
        Stand(East);
        var chest = Build("BigInteriorChest");
        BuildModeOff();
        var panel = OpenChest(chest);
        Assert.Equal(chest.uniqueId, panel.id);
        int berries = ParseObjects.instance.items.GetIdByName("Berries");
        // The bag's first cell holds the berries: a tap sends them to the chest.
        Click("PanelPlayerChest/Left/Content/Item_0_0");
        Assert.Equal(0, Count("Berries"));
        Assert.Equal(10, P.playerChest.Get(chest.uniqueId).items.Single(i => i.itemTemplateId == berries).itemCount);
        Click("PanelPlayerChest/BtnClose");

        SaveExitAndLoad();
        Run("call PanelOfferBuy.Hide");
        Frames(30);
        Stand(East);
        chest = SceneIsland.instance.spawnBuildingController.buildings.Single();
        panel = OpenChest(chest);
        Assert.Equal(10, P.playerChest.Get(chest.uniqueId).items.Single().itemCount);
        Click("PanelPlayerChest/Right/Content/Item_0_0");
        Assert.Equal(10, Count("Berries"));
        Assert.Empty(P.playerChest.Get(chest.uniqueId).items);
    }

    [Fact]
    public void J16_AFullChestTakesNoMoreAndAFullBagTakesNothingBack()
    {
        NewGame();
        Stand(East);
        var chest = Build("BigInteriorChest");
        BuildModeOff();
        var panel = OpenChest(chest);
        // Ten stacks fill a chest.
        for (int i = 0; i < PlayerChestManager.MAX_SIZE; i++)
            P.playerChest.Add(chest.uniqueId, new SavePlayerItems { itemTemplateId = ParseObjects.instance.items.GetIdByName("StoneAxe"), itemCount = 1 });
        panel.ToChest(P.items.GetItemWithName("Berries"));
        Assert.Equal(10, Count("Berries"));
        Assert.Equal(PlayerChestManager.MAX_SIZE, P.playerChest.GetItemsCount(chest.uniqueId));
        // A bag without a free cell takes nothing out of the chest.
        while (P.items.Items.Count < P.bag.size) P.AddItem("StoneAxe", 1);
        panel.ToInventory(P.playerChest.Get(chest.uniqueId).items[0]);
        Assert.Equal(PlayerChestManager.MAX_SIZE, P.playerChest.GetItemsCount(chest.uniqueId));
    }

    [Fact]
    public void J17_TheBedKeepsItsPositionForMoveToBedAndTheRespawn()
    {
        NewGame();
        Stand(East);
        var bed = Build("BigInteriorBed");
        BuildModeOff();
        Tap(bed);
        Tap(bed);
        var ask = SceneController.instance.panelSavePosition;
        Assert.True(ask.gameObject.activeSelf);
        Vector3 here = UserControlPerson.instance.position;
        Click("PanelSavePosition/BtnSave");
        Assert.False(ask.gameObject.activeSelf);
        Assert.Equal(here, P.bedPosition);
        Settle();
        Assert.True(SaveController.LoadFromDisk(0, out var saved));
        Assert.Equal(here, (Vector3)saved.bedPosition);

        // The settings' Move to bed, from elsewhere.
        Stand(new Vector3(-12, 0, -12));
        Click("BtnSettings");
        Run("call PanelSettings.MoveToBed");
        Frames(2);
        Assert.Equal(here, UserControlPerson.instance.position);
        // The death panel's Move to bed: the respawn there, the grave where the player died.
        Stand(new Vector3(-12, 0, -12));
        Vector3 died = UserControlPerson.instance.position;
        P.AddHP(-1000);
        Frames(2);
        Click("btnMoveToPoint");
        Frames(2);
        Assert.Equal(here, UserControlPerson.instance.position);
        Assert.Equal(died, P.diePosition);
        Assert.True(P.stats.GetStatValue(StatEnum.HP) > 0);
    }

    // ---- altars, the map, the healing tree ----

    [Fact]
    public void J20_AnAltarUnlocksItsSkillOnceAndTheMapAltarShowsItsPart()
    {
        NewGame();
        var heal = GameObject.Find("AltarHeal").GetComponent<AltarController>();
        Assert.False(P.skills.GetSkillActive(SkillsEnum.Heal));
        Click("AltarHeal/Canvas/BtnActivate");
        Assert.True(P.skills.GetSkillActive(SkillsEnum.Heal));
        Assert.False(P.skills.GetSkillActive(SkillsEnum.Speed));
        Assert.Contains(Localization.GetText("#NewSkillUnlock"), Run("ui"));
        Assert.False(heal.enabled);
        Assert.False(heal.GetComponent<Collider>().enabled);
        Click("AltarOpenMap/Canvas/BtnActivate");
        Assert.Contains(Localization.GetText("#MapPartOpen"), Run("ui"));

        // After a save and load the used altar stays off; the map altar is there again.
        SaveExitAndLoad();
        Assert.True(P.skills.GetSkillActive(SkillsEnum.Heal));
        Assert.False(GameObject.Find("AltarHeal").GetComponent<AltarController>().enabled);
        Assert.True(GameObject.Find("AltarSpeed").GetComponent<AltarController>().enabled);
        Assert.True(GameObject.Find("AltarOpenMap").GetComponent<AltarController>().enabled);
    }

    [Fact]
    public void J20_TheMapShowsThePlayerTheBedAndTheGrave()
    {
        NewGame();
        Run("call PanelSliderMenu.OpenMap");
        var map = Active<PanelMap>();
        Assert.NotNull(map);
        Vector3 at = UserControlPerson.instance.position;
        // 335 map pixels for 9300 world units, both axes mirrored.
        Assert.Equal(-at.x * 335f / 9300f, map.MapPlayer.anchoredPosition.x, 2);
        Assert.Equal(-at.z * 335f / 9300f, map.MapPlayer.anchoredPosition.y, 2);
        Assert.False(map.Bed.gameObject.activeSelf);
        Assert.False(map.Grave.gameObject.activeSelf);
        // The zoom scales the map from its whole (1) up.
        Assert.Equal(1, map.Content.localScale.x);
        map.Zoom.value = 2;
        Assert.Equal(2, map.Content.localScale.x);
        Run("call PanelOption.Hide");

        P.bedPosition = at + new Vector3(93, 0, 0);
        P.diePosition = at;
        Run("call PanelSliderMenu.OpenMap");
        Assert.True(map.Bed.gameObject.activeSelf);
        Assert.Equal(-(at.x + 93) * 335f / 9300f, map.Bed.anchoredPosition.x, 2);
        Assert.True(map.Grave.gameObject.activeSelf);
    }

    [Fact]
    public void J20_TheChristmasTreeHealsThePlayerNearItEveryTwoSeconds()
    {
        NewGame();
        P.stats.SetStatValue(StatEnum.HP, 50);
        var tree = Object.FindObjectOfType<ChristmasTree>();
        Stand(SceneTable.ChristmasTreeOffset + new Vector3(3, 0, 0));
        Frames(2 * 30 + 5);
        Assert.Equal(55, P.stats.GetStatValue(StatEnum.HP), 1);
        Frames(2 * 30);
        Assert.Equal(60, P.stats.GetStatValue(StatEnum.HP), 1);
        // Away from it the healing stops.
        Stand(East);
        Frames(4 * 30);
        Assert.Equal(60, P.stats.GetStatValue(StatEnum.HP), 1);
    }

    // ---- the world ----

    [Fact]
    public void J21_PlayTimeAndTheHourAdvanceAndDayAndNightThingsSwitchAtDusk()
    {
        NewGame();
        long time = P.statistic.time;
        float hour = TOD_Sky.Instance.Cycle.Hour;
        Frames(10 * 30);
        Assert.InRange(P.statistic.time - time, 9, 11);
        Assert.True(TOD_Sky.Instance.Cycle.Hour > hour);
        var sun = GameObject.Find("Sun").GetComponent<Light>();
        var moon = GameObject.Find("Moon").GetComponent<Light>();
        var crickets = GameObject.Find("Crickets").GetComponent<AudioSource>();
        Assert.True(TOD_Sky.Instance.IsDay);
        Assert.True(Object.FindObjectOfType<MusicController>().musics[0].clips[0].audio.isPlaying);   // the day's ambient track
        Assert.True(sun.enabled);
        Assert.False(moon.enabled);

        // A clock just before six in the evening: a few seconds later it is night.
        TOD_Sky.Instance.Cycle.Hour = 17.95f;
        Frames(10 * 30);
        Assert.True(TOD_Sky.Instance.IsNight);
        Assert.False(sun.enabled);
        Assert.True(moon.enabled);
        Assert.True(crickets.volume > 0);
        Assert.True(GameObject.Find("Fireflies").GetComponent<ParticleSystem>().emissionRate > 0);

        // Past eight the night's track plays alone, and past six in the morning the day's (day, night, battle).
        var music = Object.FindObjectOfType<MusicController>().musics;
        TOD_Sky.Instance.Cycle.Hour = 20.3f;
        Frames(3 * 30);
        Assert.Equal(new[] { false, true, false }, music.Select(m => m.clips[0].audio.isPlaying));
        TOD_Sky.Instance.Cycle.Hour = 6.3f;
        Frames(3 * 30);
        Assert.Equal(new[] { true, false, false }, music.Select(m => m.clips[0].audio.isPlaying));
    }

    [Fact]
    public void J21_TheWeatherChangesAfterItsTimeAndTheRainAndCloudsFollowIt()
    {
        NewGame();
        var weather = Object.FindObjectOfType<TOD_Weather>();
        Assert.Equal(TOD_WeatherType.Clear, weather.Weather);
        var rain = Object.FindObjectOfType<RainController>();
        Assert.Equal(0, rain.Intensity);
        Frames(31 * 30);
        Assert.NotEqual(TOD_WeatherType.Clear, weather.Weather);
        bool storm = weather.Weather == TOD_WeatherType.Storm;
        Assert.Equal(storm, rain.Intensity > 0);
        Assert.Equal(storm, GameObject.Find("RainClouds").GetComponent<Renderer>().enabled);
    }
}
