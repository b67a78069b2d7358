// The island's parts for buying bag cells, crafting, building, loot boxes, the storage chest, the bed, the altars, the
// healing tree, the world's day, night and weather, and its music: what the island scene and the in-game menu hold for
// them, as the scene files would. Island and OptionScene (SceneTable.cs) call these at their end, before the scene is wired.
using System.Collections.Generic;
using Survival.Interface.Game.Building;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.PlayerChest;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The in-game menu's bag (panels[1]), craft book (panels[2]) and map (panels[5]).
    static void OptionBagAndCraft(GameObject[] panels)
    {
        // The map's zoom: from the whole map (scale 1) to three times closer.
        var map = panels[5].GetComponent<PanelMap>();
        map.Zoom = panels[5].Add("Zoom", typeof(Slider)).GetComponent<Slider>();
        map.Zoom.minValue = 1;
        map.Zoom.maxValue = 3;
        map.Zoom.value = 1;
        map.Zoom.onValueChanged.AddListener(_ => map.ZoomValueChange());

        // The bag's "add a cell" tile, last in its grid, opens the buy-a-cell window; that one buys, or goes to the gold shop.
        var bag = panels[1];
        var buyCell = bag.Add("PanelInventortBuyCell", typeof(Image), typeof(PanelInventortBuyCell)).Inactive();
        buyCell.Set<PanelInventortBuyCell>(p =>
        {
            p.buyBtn = CallBtn(buyCell, "BtnBuy", p.BtnBuy).GetComponent<Button>();
            p.btnAddCoin = CallBtn(buyCell, "BtnAddCoin", p.AddCoin);
            CallBtn(buyCell, "BtnClose", p.Hide);
            p.textCost = buyCell.Add("TextCost", typeof(Text)).GetComponent<Text>();
            p.m_BuySucceed = buyCell.Add("BuySucceed", typeof(Text)).GetComponent<Text>();
            bag.Set<PanelInventory>(i => i.itemAddNew = CallBtn(bag.transform.Find("Content").gameObject, "itemAddNew", p.Show).transform);
        });

        // The craft book: a tab per recipe type (RecipeCollection.types), the recipe slots of its page template (toggles of one
        // group, each selecting its recipe), the ingredient row template (a tap looks up the ingredient's recipe, its buy
        // button offers it for gold), the craft and amount buttons, the buy-an-ingredient window.
        var craftGo = panels[2];
        var craft = craftGo.GetComponent<PanelCraft>();
        var tabs = craftGo.Add("Tabs", typeof(ToggleGroup));
        craft.toggleGroup = tabs.Many<Toggle>("Tab", RecipeCollection.types.Length, typeof(Image), typeof(Toggle));
        craft.toggleGroup[0].isOn = true;
        foreach (var t in craft.toggleGroup)
        {
            t.gameObject.Add("Background", typeof(Image));
            t.gameObject.Add("Icon", typeof(Image));
            t.gameObject.Add("Label", typeof(Text));
            t.group = tabs.GetComponent<ToggleGroup>();
            t.onValueChanged.AddListener(on => { if (on) craft.ToogleOnValueChanged(); });
        }
        // The weapon tab's click moves the main tutorial on (PanelOption's handler checks the step).
        var option = craftGo.transform.parent.GetComponent<Survival.Interface.Game.PanelOption>();
        OnEvent(craft.toggleGroup[1].gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, option.ToogleCraftWeaponClick);
        craft.btnNextPage = CallBtn(craftGo, "BtnNextPage", () => craft.BtnPage(1)).GetComponent<Button>();
        craft.btnPrevPage = CallBtn(craftGo, "BtnPrevPage", () => craft.BtnPage(-1)).GetComponent<Button>();

        var page = craftGo.transform.Find("CraftRecipe/PageTemplate").gameObject;
        var group = page.AddComponent<ToggleGroup>();
        foreach (var slot in page.GetComponentsInChildren<PanelCraftSlotTemplate>(true))
        {
            var toggle = slot.gameObject.AddComponent<Toggle>();
            toggle.group = group;
            slot._thisToogle = toggle;
            InspectorCall.On(slot.gameObject, slot, nameof(PanelCraftSlotTemplate.BtnClick));
        }

        // The selected recipe's product: its buy button offers it for gold, when the shop has it.
        var info = craftGo.Add("craftRecipeInfo", typeof(PanelCraftRecipeInfo)).GetComponent<PanelCraftRecipeInfo>();
        info.BtnBuy = CallBtn(info.gameObject, "BtnBuy", info.ClickBuyItem).GetComponent<Button>();
        var ingredients = craftGo.Add("craftIngredients", typeof(PanelCraftIngredients)).GetComponent<PanelCraftIngredients>();
        var list = craftGo.Add("Ingredients");
        var row = list.Add("IngredientTemplate", typeof(Image), typeof(Button), typeof(PanelCraftIngredientTemplate)).Inactive();
        var rowT = row.GetComponent<PanelCraftIngredientTemplate>();
        InspectorCall.On(row, rowT, nameof(PanelCraftIngredientTemplate.ClickItem));
        rowT.BtnBuy = InspectorCall.On(row.Add("BtnBuy", typeof(Image), typeof(Button)), rowT, nameof(PanelCraftIngredientTemplate.ClickBuyItem)).GetComponent<Button>();
        ingredients.panelContentRectTransform = (RectTransform)list.transform;
        ingredients.panelTemplateRectTransform = (RectTransform)row.transform;
        ingredients.btnCraft = CallBtn(craftGo, "BtnCraft", ingredients.BtnCraft).GetComponent<Button>();
        // The craft book's CraftButton (the one button the craft-axe tutorial step leaves on) is that craft button.
        craft.CraftButton = ingredients.btnCraft;
        ingredients.btnMultiplyAdd = CallBtn(craftGo, "BtnMultiplyAdd", ingredients.BtnMultiplyAdd).GetComponent<Button>();
        ingredients.btnMultiplyDec = CallBtn(craftGo, "BtnMultiplyDec", ingredients.BtnMultiplyDec).GetComponent<Button>();
        ingredients.btnMultiplyMax = CallBtn(craftGo, "BtnMultiplyMax", ingredients.BtnMultiplyMax).GetComponent<Button>();
        // The craft button's animation frames.
        ingredients.CraftButtonAnimationtSprites = Sprites(4).ToArray();
        ingredients.CraftImage = ingredients.btnCraft.GetComponent<Image>();

        var buy = craftGo.Add("craftBuyItem", typeof(Image), typeof(PanelCraftBuyItem)).Inactive();
        buy.Set<PanelCraftBuyItem>(p =>
        {
            p.btnBuyItem = CallBtn(buy, "BtnBuyItem", p.BuyItem);
            p.btnAddGold = CallBtn(buy, "BtnAddGold", p.AddGold);
            p.textMoreGold = buy.Add("TextMoreGold", typeof(Text));
            CallBtn(buy, "BtnClose", p.Hide);
        });
    }

    // A button under parent with the call its inspector wiring makes.
    static GameObject CallBtn(GameObject parent, string name, UnityAction click)
    {
        var go = parent.Add(name, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(click);
        return go;
    }

    // An entry of the object's EventTrigger (added when it has none) with the call its inspector wiring makes.
    static void OnEvent(GameObject go, UnityEngine.EventSystems.EventTriggerType id, UnityAction call)
    {
        var trigger = go.GetComponent<UnityEngine.EventSystems.EventTrigger>();
        if (trigger == null) trigger = go.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        var entry = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(_ => call());
        trigger.triggers.Add(entry);
    }

    // Where the island's altars and its healing tree stand, as offsets from GetSpawnPoint on the terrain (the player faces +z).
    public static readonly (SkillsEnum skill, Vector3 offset)[] Altars =
    {
        (SkillsEnum.Heal, new Vector3(-20, 0, 20)), (SkillsEnum.Fireboll, new Vector3(-25, 0, 20)), (SkillsEnum.Speed, new Vector3(-30, 0, 20)),
        (SkillsEnum.OpenMap, new Vector3(-35, 0, 20)),
    };
    public static readonly Vector3 ChristmasTreeOffset = new Vector3(20, 0, 20);

    // The island's building mode (the build script's buttons, the palette of building items), the chest, loot and bed windows,
    // the drop boxes, the altars, the healing tree, the sky's clock and the things that follow the day, the night and the weather.
    static void IslandBuildAndWorld(Build b, GameObject canvas, GameObject hud, GameObject player)
    {
        var joystick = hud.GetComponentInChildren<JoystickController>(true);
        var buildGo = canvas.transform.Find("BuildScript").gameObject;
        var build = buildGo.GetComponent<BuildScript>();
        build.btnAccept = CallBtn(buildGo, "BtnAccept", build.AcceptMoveObject).GetComponent<Button>();
        build.btnRotate = CallBtn(buildGo, "BtnRotate", build.RotateMoveObject).GetComponent<Button>();
        build.btnDelete = CallBtn(buildGo, "BtnDelete", () => build.SetBuildType("delete")).GetComponent<Button>();
        // The HUD's build button switches build mode on and off.
        hud.transform.Find("BtnBuild").GetComponent<Button>().onClick.AddListener(joystick.SwithActionBtn);

        // The palette: a tab per building kind (named as the kind, as SetSelectType(WeaponType) finds them), a slot per building
        // item the player holds.
        var paletteGo = canvas.Add("PanelBuilding", typeof(PanelBuilding)).Inactive();
        var palette = paletteGo.GetComponent<PanelBuilding>();
        var kinds = new[] { WeaponType.BuildingsWood, WeaponType.BuildingsStone, WeaponType.BuildingsInterior, WeaponType.BuildingsOther };
        var tabs = paletteGo.Add("Tabs", typeof(ToggleGroup));
        palette.toggleGroup = new Toggle[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            palette.toggleGroup[i] = tabs.Add(kinds[i].ToString(), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            palette.toggleGroup[i].group = tabs.GetComponent<ToggleGroup>();
        }
        palette.toggleGroup[0].isOn = true;
        foreach (var t in palette.toggleGroup) t.onValueChanged.AddListener(on => { if (on) palette.SetSelectType(); });
        var content = paletteGo.Add("Content", typeof(HorizontalLayoutGroup));
        var slot = paletteGo.Add("SlotTemplate", typeof(Image), typeof(Button), typeof(PanelBuildingSlotTemplate)).Inactive();
        InspectorCall.On(slot, slot.GetComponent<PanelBuildingSlotTemplate>(), nameof(PanelBuildingSlotTemplate.BtnClick));
        slot.GetComponent<PanelBuildingSlotTemplate>()._thisBtn = slot.GetComponent<Button>();
        palette.panelContentRectTransform = (RectTransform)content.transform;
        palette.panelTemplateRectTransform = (RectTransform)slot.transform;
        palette.buildScript = build;
        palette.joystick = joystick;
        // Build mode shows the build script (its preview and buttons) and the palette.
        joystick.buildScript = build;
        joystick.BtnBuild = new[] { buildGo, paletteGo };

        // The storage chest: the bag on the left, the chest on the right; a tap on a slot moves its item across.
        var chestGo = canvas.Add("PanelPlayerChest", typeof(PanelPlayerChest)).Inactive();
        var chest = chestGo.GetComponent<PanelPlayerChest>();
        chest.left = ChestSide<PanelPlayerChestLeft, PanelPlayerChestLeftSlotTemplate>(chestGo, "Left", nameof(PanelPlayerChestLeftSlotTemplate.BtnClick));
        chest.right = ChestSide<PanelPlayerChestRight, PanelPlayerChestRightSlotTemplate>(chestGo, "Right", nameof(PanelPlayerChestRightSlotTemplate.BtnClick));
        CallBtn(chestGo, "BtnClose", chest.Hide);

        // The loot window of a drop box: a toggle per stack (selecting it for TakeSelected), take all, take selected, close.
        var lootGo = canvas.Add("PanelLoot", typeof(PanelLoot)).Inactive();
        var loot = lootGo.GetComponent<PanelLoot>();
        var lootContent = lootGo.Add("Content", typeof(GridLayoutGroup)).Set<GridLayoutGroup>(g => g.constraintCount = 4);
        var icon = lootGo.Add("IconTemplate", typeof(Image), typeof(Toggle), typeof(LootItemIconTemplate)).Inactive();
        InspectorCall.On(icon, icon.GetComponent<LootItemIconTemplate>(), nameof(LootItemIconTemplate.OnValueChange));
        icon.Set<LootItemIconTemplate>(t =>
        {
            t.Selected = icon.Add("Selected", typeof(Image)).Inactive();
            t.Durability = icon.Add("Durability", typeof(Slider)).Inactive().GetComponent<Slider>();
            t.Count = icon.Add("Count", typeof(Text)).GetComponent<Text>();
        });
        loot.grid = lootContent.GetComponent<GridLayoutGroup>();
        loot.Content = (RectTransform)lootContent.transform;
        loot.template = icon;
        loot.TakeAllButton = CallBtn(lootGo, "TakeAllButton", loot.TakeAll).GetComponent<Button>();
        loot.TakeAllSelect = CallBtn(lootGo, "TakeAllSelect", loot.TakeSelected).GetComponent<Button>();
        CallBtn(lootGo, "BtnClose", loot.ClosePanel);

        // The bed's question: make this the bed position?
        var bedGo = canvas.Add("PanelSavePosition", typeof(PanelSavePosition)).Inactive();
        var bed = bedGo.GetComponent<PanelSavePosition>();
        CallBtn(bedGo, "BtnSave", bed.SaveClick);
        CallBtn(bedGo, "BtnClose", bed.CloseClick);

        // The drop boxes: DropItems makes one from its box prefab where the player drops things.
        var box = EngineHost.BuildAsset(Build.Prefab(pb =>
        {
            var go = pb.Root("DropBox", typeof(BoxCollider), typeof(MeshRenderer), typeof(DropboxController)).Tagged("DropboxController");
            go.Set<BoxCollider>(c => { c.center = new Vector3(0, 0.5f, 0); c.size = Vector3.one; });
        }));
        b.Root("DropItems", typeof(DropItems)).Set<DropItems>(d => { d.Player = player.transform; d.Box = box; });

        // The altars: each unlocks its skill (or shows its map part) from the button on it; the spiral shows while it is unused.
        Vector3 spawn = GetSpawnPoint.GetPoint();
        float top = spawn.y - 0.3f;
        foreach (var (skill, offset) in Altars)
        {
            var altar = b.Root("Altar" + skill, typeof(BoxCollider), typeof(AltarController));
            altar.transform.position = new Vector3(spawn.x + offset.x, top, spawn.z + offset.z);
            altar.Set<BoxCollider>(c => { c.isTrigger = true; c.center = new Vector3(0, 1, 0); c.size = new Vector3(3, 2, 3); });
            var controller = altar.GetComponent<AltarController>();
            controller.skill = skill;
            controller.spiral = altar.Add("Spiral", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            CallBtn(altar.Add("Canvas", typeof(Canvas)), "BtnActivate", controller.ActivateButton);
        }

        // The healing tree: near it (its trigger sphere) the player, and the pet, heal every TIME seconds.
        var tree = b.Root("ChristmasTree", typeof(BoxCollider), typeof(ChristmasTree));
        tree.transform.position = new Vector3(spawn.x + ChristmasTreeOffset.x, top, spawn.z + ChristmasTreeOffset.z);
        tree.Set<BoxCollider>(c => { c.center = new Vector3(0, 2, 0); c.size = new Vector3(1, 4, 1); });
        tree.Add("HealZone", typeof(SphereCollider), typeof(ChristmasTreeTrigger))
            .Set<SphereCollider>(c => { c.isTrigger = true; c.radius = 6; })
            .Set<ChristmasTreeTrigger>(t => t.tree = tree.GetComponent<ChristmasTree>());

        // The sky's clock (Time of Day's TOD_Time beside TOD_Sky), and what follows it: the sun and the moon, the birds by day and
        // the crickets by night, the fireflies, the rain clouds of a storm, the dust of a dust storm.
        b.Roots.Find(r => r.GetComponent<TOD_Sky>() != null).AddComponents(typeof(TOD_Time));
        b.Root("Sun", typeof(Light), typeof(LightAtDay)).Set<Light>(l => l.intensity = 1);
        b.Root("Moon", typeof(Light), typeof(LightAtNight)).Set<Light>(l => l.intensity = 0.3f);
        b.Root("Birds", typeof(AudioSource), typeof(AudioAtDay));
        b.Root("Crickets", typeof(AudioSource), typeof(AudioAtNight));
        b.Root("Fireflies", typeof(ParticleSystem), typeof(ParticleAtNight)).Set<ParticleSystem>(p => p.emissionRate = 10);
        b.Root("RainClouds", typeof(MeshRenderer), typeof(RenderAtWeather)).Set<RenderAtWeather>(r => r.type = TOD_WeatherType.Storm);
        b.Root("DustCloud", typeof(ParticleSystem), typeof(ParticleAtWeather)).Set<ParticleAtWeather>(p => p.type = TOD_WeatherType.Dust);

        // The music: the ambient track of the day and of the night, and the battle track, each on an audio source of its own
        // (looping, played by the controller only).
        var music = b.Roots.Find(r => r.GetComponent<MusicController>() != null);
        BackMusic Track(string name, BackMusicType type, float start, float end)
        {
            var audio = music.Add(name, typeof(AudioSource)).GetComponent<AudioSource>();
            audio.playOnAwake = false;
            audio.loop = true;
            return new BackMusic { musicType = type, start = start, end = end, clips = new List<MyMusic> { new MyMusic { audio = audio } } };
        }
        music.GetComponent<MusicController>().musics = new List<BackMusic>
        {
            Track("MusicDay", BackMusicType.AMBIENT, 6, 20), Track("MusicNight", BackMusicType.AMBIENT, 20, 6),
            Track("MusicBattle", BackMusicType.BATTLE, 0, 24),
        };
    }

    // One side of the chest window: its grid and its slot template, whose tap calls the slot's method.
    static TSide ChestSide<TSide, TSlot>(GameObject chest, string name, string click) where TSide : Survival.Interface.FillScrollBox where TSlot : Survival.Interface.SlotTemplate
    {
        var side = chest.Add(name, typeof(TSide));
        var grid = side.Add("Content", typeof(GridLayoutGroup)).Set<GridLayoutGroup>(g => g.constraintCount = 5);
        var slot = side.Add("SlotTemplate", typeof(Image), typeof(Button), typeof(TSlot)).Inactive();
        InspectorCall.On(slot, slot.GetComponent<TSlot>(), click);
        slot.GetComponent<TSlot>()._thisBtn = slot.GetComponent<Button>();
        var s = side.GetComponent<TSide>();
        s.panelContentRectTransform = (RectTransform)grid.transform;
        s.panelTemplateRectTransform = (RectTransform)slot.transform;
        return s;
    }
}
