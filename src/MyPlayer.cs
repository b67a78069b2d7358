/*
 * Holds the single player's state for a session: inventory stacks, stats, skills, bag size, pets,
 * and the managers for resources, animals, drop boxes, chests, buildings and the tutorial.
 * Inventory changes go through the AddItem overloads, which fill existing stacks before opening
 * new ones and take fresh object ids from the pullItemId pool. Equipment changes end in
 * UpdateStats, which rebuilds stats from equipped items while keeping HP, food and oxygen at the
 * same fraction of their maximums. Gathering, crafting, combat, using, dropping and building
 * compute their effects, record each step with AtomicActionChecker, and feed rewards back through
 * AddItem. Save copies everything into a SaveLoad. Load restores it in an order that rebuilds the
 * id pool from the loaded items before any new id is handed out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Survival.Interface.Game.Tutorial;
using Survival.Obritra;
using Survival.Interface.Game.Sales;

/// <summary>
/// Reached through instance. The private constructor means only this class creates copies, and
/// NewGame replaces the current one.
/// </summary>
public class MyPlayer
{
    /// <summary>
    /// Inventory stacks. Most methods here read or change the inventory through this collection.
    /// </summary>
    public PlayerItemsColection items;
    /// <summary>
    /// Current and maximum stat values. Load replaces this object, so other code should not hold on
    /// to the old reference.
    /// </summary>
    public PlayerStats stats;
    public PlayerSkills skills;
    /// <summary>
    /// Its size is the number of stacks the inventory may hold, not the number of items.
    /// CheckAddItem compares against it, and BuyBag grows it.
    /// </summary>
    public Bag bag;

    //Manager
    public ResourceManager resources;
    public AnimalsManager animals;
    public DropBoxManager dropBox;
    public PlayerChestManager playerChest;
    public BuildingManager buildings;
    public TutorialManager tutorial;
    public PlayerPet pet;
    public PlayerPetCollection petCollection;

    /// <summary>
    /// Stays zero until Load restores it from the save. Save writes it back unchanged.
    /// </summary>
    public Vector3 bedPosition = Vector3.zero;
    public Vector3 diePosition = Vector3.zero;
    /// <summary>
    /// Save writes the player's position from this field, so it must be updated before Save is
    /// called or an older position gets stored.
    /// </summary>
    public Vector3 savePosition;
    public Quaternion saveRotation;

    /// <summary>
    /// Six quick-access item ids. On Load they are passed through items.CheckItemId against the
    /// loaded inventory.
    /// </summary>
    public int[] fastItems = new int[6];

    public GameDifficult difficult;
    public PlayerStatistic statistic;
    public EnumInteractionAction actionType;

    static MyPlayer _instance;

    /// <summary>
    /// Set on the first fall to zero HP so that the death handling in AddHP runs once. Resurrect
    /// clears it.
    /// </summary>
    bool m_PlayerDie;
    /// <summary>
    /// Object ids currently used by inventory stacks. GetNewObjectId hands them out, ClearId
    /// releases them, UpdatePullItemId refills the pool from the inventory after loading, and
    /// DeleteItems empties it.
    /// </summary>
    private List<int> pullItemId = new List<int>();

    /// <summary>
    /// The first access creates the player and then calls MApplication.instance.Init(). _instance
    /// is set before Init runs, so any nested access from Init returns the same object instead of
    /// building a second one.
    /// </summary>
    public static MyPlayer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyPlayer();
                MApplication.instance.Init();
            }
            return _instance;
        }
    }
    bool _inMenu = true;
    public bool inMenu
    {
        get
        {
            return false;
        }
        set
        {
            // The stored flag is inverted and passed to PlayerRotate, so entering a menu (true)
            // turns player rotation off.
            _inMenu = value;
            WorldEvents.PlayerRotate(!value);
        }
    }
    
    /// <summary>
    /// Builds every component from scratch, then calls UpdateStats so the stat values and HUD
    /// events match an empty equipment list from the start.
    /// </summary>
    private MyPlayer()
    {
        items = new PlayerItemsColection();
        stats = new PlayerStats();
        skills = new PlayerSkills();
        bag = new Bag();
        pet = new PlayerPet();
        petCollection = new PlayerPetCollection();

        resources = new ResourceManager();
        animals = new AnimalsManager();
        dropBox = new DropBoxManager();
        playerChest = new PlayerChestManager();
        buildings = new BuildingManager();
        tutorial = new TutorialManager();
        difficult = new GameDifficult();
        statistic = new PlayerStatistic();

        UpdateStats();
    }
    public void AddStartItems()
    {
        AddItem("Berries", 10);
        AddItem("Rope", 1);
        AddItem("Rock", 2);
        AddItem("Stick", 1);
    }
    public void AddStartItemsTutorial()
    {
        AddItem("Berries", 10);
        AddItem("Rope", 1);
        AddItem("Rock", 2);
        AddItem("Stick", 1);
    }
    /// <summary>
    /// The start kit for a game without the tutorial: berries plus a ready-made stone axe.
    /// </summary>
    public void AddStartItemsNoTutorial()
    {
        AddItem("Berries", 10);
        AddItem("StoneAxe", 1);
    }
    /// <summary>
    /// Both checks guard against duplicates on repeated calls. The sword is added only when no
    /// CrystallSword stack exists, and the Lion is bought through BuyPet only when it is not
    /// already tame.
    /// </summary>
    public void AddPixelModItem()
    {
        if (items.GetItemsWithName("CrystallSword").Count == 0)
            AddItem("CrystallSword", 1);

        if(!petCollection.isTame("Lion"))
        {
                NPCTemplate template = ParseObjects.instance.npcs.GetTemplateByName("Lion");
                petCollection.BuyPet(template, NPCColorEnum.NORMAL);
        }
    }
    /// <summary>
    /// Looks up the item's template by id and checks by its name.
    /// </summary>
    public bool CheckAddItem(int itemId , int itemCount)
    {
        var itemTemplate = ParseObjects.instance.items.GetTemplate(itemId);
        return CheckAddItem(itemTemplate.itemName, itemCount);
    }
    /// <summary>
    /// Runs AddItem's stacking without changing anything. Free room in existing stacks is
    /// subtracted first, then the rest is split into new stacks of max_stack. The result is true
    /// when the current stack count plus the new stacks fits in bag.size. Example: max_stack 10,
    /// one stack holding 7, adding 15. The stack takes 3, the remaining 12 need two new stacks (10
    /// and 2), and with 5 stacks in a bag of 6 the total is 7, so the result is false.
    /// </summary>
    public bool CheckAddItem(string itemName , int itemCount)
    {
        var emptyPlayerItems = items.GetItemsWithName(itemName);

        foreach (var item in emptyPlayerItems)
        {
            // A full stack gives zero room. itemCount only shrinks by what actually fits.
            var patCount = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);
            itemCount -= patCount;

            if (itemCount <= 0)
                break;
        }

        var addItemCount = 0;

        var itemTemplate = ParseObjects.instance.items.GetTemplate(itemName);

        // Each pass opens one more stack. itemCount reaches zero after ceil(count / max_stack)
        // passes.
        while (itemCount > 0)
        {
            var patCount = Mathf.Min(itemCount, itemTemplate.max_stack);
            itemCount -= patCount;
            addItemCount++;
        }

        return items.Items.Count + addItemCount <= bag.size;
    }

    /// <summary>
    /// Returns every stack it changed or created. Existing stacks with room are topped up first,
    /// then new stacks of at most max_stack are opened, each with a fresh object id. Bag capacity
    /// is not checked here; the SavePlayerItems list overload calls CheckAddItem before calling
    /// this. The create statistic is skipped when ignoreProgress is true.
    /// </summary>
    public List<PlayerItemsTemplate> AddItem(string itemName, int itemCount, bool ignoreProgress = false)
    {
        if(!ignoreProgress)
            statistic.AddCreateDict(itemName, itemCount);

        var playItemTempList = new List<PlayerItemsTemplate>();

        foreach (var item in items.GetItemsWithName(itemName))
        {
            var patCount = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);

            // Only stacks that actually gained items are changed and added to the returned list.
            if (patCount > 0)
            {

                items.UpdateItemCount(item, item.itemCount + patCount);
                itemCount -= patCount;
                playItemTempList.Add(item);


                if (itemCount <= 0)
                    break;
            }
        }

        // When the name has no template, only what went into existing stacks is added and the rest
        // of the count is not.
        var itemTemplate = ParseObjects.instance.items.GetTemplate(itemName);

        if (itemTemplate == null)
            return playItemTempList;

        // Example: 25 items with max_stack 10 and no room left in existing stacks open three
        // stacks of 10, 10 and 5.
        while (itemCount > 0)
        {
            var patCount = Mathf.Min(itemCount, itemTemplate.max_stack);
            itemCount -= patCount;
            var playItemTemp = items.AddItem(GetNewObjectId(), itemTemplate.itemId, patCount);
            playItemTempList.Add(playItemTemp);
        }

        // In the rope tutorial's Prepare step, holding 5 or more Leaf after any add moves it on.
        // Inside this block the local "items" hides the field of the same name.
        if (instance.tutorial.RopeQuestTutorialStep == RopeQuestTutorialStep.Prepare)
        {
            var items = instance.items.Items.Find(itm => itm.itemInfo.itemName == "Leaf");
            if (items != null)
            {
                if (items.itemCount >= 5)
                    SceneTutorial.instance.tutorialController.NextStepRope();
            }
        }

        return playItemTempList;
    }

    /// <summary>
    /// A null list does nothing. Otherwise the entries are converted to save records and sent
    /// through the capacity-checking list overload.
    /// </summary>
    public void AddItem(List<ResourceAddItem> listItems, bool ignoreProgress = false)
    {
        if (listItems == null)
            return;

        AddItem(PlayerItemsColection.ItemFoSave(listItems), ignoreProgress);
    }

    public void AddItem(SavePlayerItems listItems, bool ignoreProgress = false)
    {
        AddItem(new List<SavePlayerItems>() { listItems }, ignoreProgress);
    }

    /// <summary>
    /// Checks each entry against the bag on its own, in list order, so earlier entries take up room
    /// before later ones are checked. Entries that do not fit are collected and dropped into the
    /// world together with one inventory-full message.
    /// </summary>
    public void AddItem(List<SavePlayerItems> listItems, bool ignoreProgress = false)
    {
        if (listItems == null)
            return;

        var dropList = new List<SavePlayerItems>();

        for (int i = 0; i < listItems.Count; i++)
        {
            if (CheckAddItem(listItems[i].itemTemplateId, listItems[i].itemCount))
            {
                var playerItemsTempList = AddItem(listItems[i].itemName, listItems[i].itemCount, ignoreProgress);

                // When a single equipable item lands in a first stack that holds exactly one, its
                // saved durability is copied onto it, so a dropped or stored tool keeps its wear.
                if (listItems[i].itemCount == 1)
                    if (playerItemsTempList[0].itemCount == 1)
                        if (playerItemsTempList[0].itemInfo.is_for_equip)
                            items.UpdateItem(playerItemsTempList[0], 1, listItems[i].itemDurability);
            }
            else
                dropList.Add(listItems[i]);
        }


        if (dropList.Count > 0)
        {
            WorldEvents.PlayerDropItem(dropList);
            WorldEvents.SystemMsg(Localization.GetText("#InventoryIsFull"));
        }
    }

    /// <summary>
    /// Currencies go straight to Balance; items go through the array overload.
    /// </summary>
    public void AddItem(RouletteAwards awards, bool ignoreProgress = false)
    {
        for (int i = 0; i < awards.moneys.Count; i++)
        {
            Balance.Add(awards.moneys[i].currency, awards.moneys[i].amount);
        }

        AddItem(awards.items.ToArray(), ignoreProgress);
    }

    /// <summary>
    /// A null or empty array does nothing. Each entry is converted on its own and added through the
    /// list overload, so entries that do not fit are dropped into the world.
    /// </summary>
    public void AddItem(ShopTemplateActionsItems[] add_item, bool ignoreProgress = false)
    {
        if (add_item == null || add_item.Length == 0)
            return;

        for (int i = 0; i < add_item.Length; i++)
        {
            var itemTemplateName = add_item[i].name;
            var itemCount = add_item[i].amount;

            AddItem(PlayerItemsColection.ItemFoSave(itemTemplateName, itemCount), false);			

        }
    }

    /// <summary>
    /// Applies the item's HP and FOOD actions through AddHP and AddFood; other stats in its actions
    /// are skipped. It then records one unit spent, lowers the stack by one and deletes the stack
    /// when it reaches zero.
    /// </summary>
    public void UseItem(PlayerItemsTemplate item)
    {
        foreach (var action in item.itemInfo.actions)
        {
            switch (action.stat)
            {
                case StatEnum.HP:
                    AddHP(action.value);
                    break;

                case StatEnum.FOOD:
                    AddFood(action.value);
                    break;
                default:
                    break;
            }
        }

        var count = item.itemCount;
        count--;

        AtomicActionChecker.AddAction(new AtomicSpend
        {
            Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatItem { Name = item.itemInfo.itemName, Subtype = item.itemInfo.type, Amount = 1 },
        });

        items.UpdateItemCount(item, count);

        if (count <= 0)
            items.DeleteItem(item);

        PlayerSound.EatItem();
    }

    /// <summary>
    /// Feeds the pet one unit from the stack. The use is recorded with the pet's template name as
    /// the source, then the stack is lowered and removed at zero like in UseItem.
    /// </summary>
    public void UseItemPet(PlayerItemsTemplate item)
    {
        PlayerSound.EatingDino();

        foreach (var action in item.itemInfo.actions)
        {
            switch (action.stat)
            {
                case StatEnum.HP:
                    pet.AddHP(action.value);
                    break;
                case StatEnum.FOOD:
                    pet.AddHP(action.value);
                    break;
                default:
                    break;
            }
        }

        var count = item.itemCount;
        count--;

        AtomicActionChecker.AddAction(new AtomicUse
        {
            Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatItem { Name = item.itemInfo.itemName, Subtype = item.itemInfo.type },
            From = new ActionEntityWhereFromDino { Name = pet.template.name }
        });

        items.UpdateItemCount(item, count);

        if (count <= 0)
            items.DeleteItem(item);

        PlayerSound.EatItem();
    }

    /// <summary>
    /// Does nothing on a null item or item info. An equipable item toggles: it is equipped when off
    /// and unequipped when on. A usable item is consumed, and an item with both flags gets both.
    /// </summary>
    public void ActionItem(PlayerItemsTemplate itemTemplate)
    {
        if (itemTemplate == null || itemTemplate.itemInfo == null)
            return;

        if (itemTemplate.itemInfo.is_for_equip)
            EquipItem(itemTemplate, !itemTemplate.isEquipped);

        if (itemTemplate.itemInfo.properties.is_for_use)
            UseItem(itemTemplate);
    }

    /// <summary>
    /// Looks up the template by id and removes by its name.
    /// </summary>
    public void DeleteItem(int itemId, int itemCount)
    {
        var itemTemplate = ParseObjects.instance.items.GetTemplate(itemId);
        DeleteItem(itemTemplate.itemName, itemCount);
    }

    /// <summary>
    /// Removes a total count across all stacks with this name, in the order set by their CompareTo.
    /// Fully used stacks are deleted and their ids released; a partly used stack keeps its
    /// durability and equipped flag. Example: if the sort puts a stack of 3 before a stack of 5,
    /// removing 4 deletes the first stack and leaves the second at 4.
    /// </summary>
    public void DeleteItem(string itemName, int itemCount)
    {
        var itemList = items.GetItemsWithName(itemName);
        itemList.Sort((v1, v2) => v1.CompareTo(v2));

        foreach (var p in itemList)
        {
            Debug.Log(p.itemInfo.itemName + " " + p.isEquipped + " " +  p.itemCount);
        }

        foreach (var item in itemList)
        {
            var itemCountTemp = Mathf.Min(item.itemCount, itemCount);

            // Unlike DeleteItem(PlayerItemsTemplate), this path does not clear the equipped flag
            // or recompute stats before deleting.
            if (itemCountTemp == item.itemCount)
            {
                ClearId(item.itemObjectId);
                items.DeleteItem(item);
            }
            else
            {
                items.UpdateItem(item.itemObjectId, item.itemCount - itemCountTemp, item.itemDurability, item.isEquipped);
            }

            itemCount -= itemCountTemp;

            if (itemCount <= 0)
                return;
        }

        // Reached only when the stacks ran out before the count did. Whatever was found has
        // already been removed.
        MyDebug.LogError(string.Format("Item not remove: {0}", itemName));
    }

    /// <summary>
    /// Unequips and recomputes stats first, so the removed item no longer adds to the totals. Then
    /// it releases the object id and deletes the stack.
    /// </summary>
    public void DeleteItem(PlayerItemsTemplate item)
    {
        if (item.isEquipped)
        {
            items.UpdateItemEquipped(item, false);

            UpdateStats();
        }

        ClearId(item.itemObjectId);
        items.DeleteItem(item);
    }

    /// <summary>
    /// Clearing the stacks and the id pool together lets new ids start again from 1.
    /// </summary>
    public void DeleteItems()
    {
        items.Clear();
        pullItemId.Clear();
    }

    public void DeleteNotEqip()
    {
        items.DeleteNotEqip();
    }

    /// <summary>
    /// For each ingredient, records the spend and removes item_count × mul. It then adds
    /// product_item_count × mul through the list overload, where overflow is dropped into the
    /// world. Example: 2 Stick per craft with mul 3 removes 6 sticks and, with a product count of
    /// 1, adds 3 products.
    /// </summary>
    public void CraftItem(RecipeTemplate recipe, int mul)
    {
        foreach (var ingredient in recipe.ingredient)
        {
            AtomicActionChecker.AddAction(new AtomicSpend
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = new ActionEntityWhatItem { Name = ingredient.item_name, Subtype = ParseObjects.instance.items.GetTemplate(ingredient.item_name).type, Amount = ingredient.item_count * mul },
                From = new ActionEntityWhereFromCraft { Name = recipe.type }
            });
            DeleteItem(ingredient.item_name, ingredient.item_count * mul);
        }


        var count = recipe.product_item_count * mul;
        AddItem(PlayerItemsColection.ItemFoSave(recipe.recipe_name, count));
        AtomicActionChecker.AddAction(new AtomicGet
        {
            Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatItem { Name = recipe.recipe_name, Subtype = recipe.itemInfo.type, Amount = recipe.product_item_count * mul },
            From = new ActionEntityWhereFromCraft { Name = recipe.type }
        });
        statistic.AddCraftItem(recipe.recipe_name, count);

        // The tutorial target goes down by one per call, whatever mul is.
        if (instance.tutorial.neadItem != null)
        {
            if (recipe.recipe_name.CompareTo(tutorial.neadItem.name) == 0)
            {
                instance.tutorial.neadItem.count--;

                if (tutorial.neadItem.count <= 0)
                {
                    // Once the count runs out, the rope or bonfire tutorial in its Progress step moves
                    // on, otherwise the generic next tutorial step.
                    if (instance.tutorial.RopeQuestTutorialStep == RopeQuestTutorialStep.Progress)
                        SceneTutorial.instance.tutorialController.NextStepRope();
                    else
                      if (instance.tutorial.BonfireQuestTutorialStep == BonfireQuestTutorialStep.Progress)
                        SceneTutorial.instance.tutorialController.NextStepBonFire();
                    else
                        WorldEvents.TutorialNextStep();
                }
            }
        }
    }

    /// <summary>
    /// Empty pool: hands out 1. Otherwise the pool is sorted, the first gap between neighbouring
    /// ids is filled, and if there is no gap the largest id + 1 is used. Gaps below the smallest id
    /// are never filled. Examples: {1,2,4} gives 3; {3,4} gives 5. The id goes into the pool before
    /// it is returned.
    /// </summary>
    private int GetNewObjectId()
    {
        if (pullItemId.Count == 0)
        {
            pullItemId.Add(1);
            return pullItemId.Last();
        }

        pullItemId.Sort((v1, v2) => v1.CompareTo(v2));

        for (int i = 0; i < pullItemId.Count - 1; i++)
        {
            var dif = pullItemId[i + 1] - pullItemId[i];

            if (dif > 1)
            {
                pullItemId.Add(pullItemId[i] + 1);
                return pullItemId.Last();
            }
        }

        pullItemId.Add(pullItemId.Last() + 1);
        return pullItemId.Last();
    }

    /// <summary>
    /// Releases one id so GetNewObjectId can reuse it. Nothing happens if the id is not in the
    /// pool.
    /// </summary>
    private void ClearId(int id)
    {
        pullItemId.Remove(id);
    }

    /// <summary>
    /// Adds every current stack's object id to the pool. Load calls it after items.LoadItem so new
    /// ids do not clash with loaded ones.
    /// </summary>
    private void UpdatePullItemId()
    {
        items.Items.ForEach(item =>
        {
            pullItemId.Add(item.itemObjectId);
        });
    }

    /// <summary>
    /// An empty inventory does nothing. Otherwise every stack, equipped ones included, is dropped
    /// into the world as save records, then the inventory and the id pool are cleared and stats are
    /// recomputed with no equipment.
    /// </summary>
    public void DropAll()
    {
        if (items.Items.Count <= 0)
            return;

        WorldEvents.PlayerDropItem(items.GetListForSave());
        DeleteItems();
        UpdateStats();
    }

    /// <summary>
    /// Records a drop for each unequipped stack and raises one drop event with them. It does not
    /// remove those stacks from items.
    /// </summary>
    public void DropNotEqip()
    {
        if (items.Items.Count <= 0)
            return;

        var list = PlayerItemsColection.ItemFoSave(items.GetItemsUneqip());
        foreach (var i in list)
        {
            AtomicActionChecker.AddAction(new AtomicDrop
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = new ActionEntityWhatItem { Name = i.itemName, Subtype = i.itemInfo.type, Amount = i.itemCount }
            });
        }
        WorldEvents.PlayerDropItem(list);
    }

    /// <summary>
    /// A null item does nothing. It raises the drop event and records the drop but does not remove
    /// the item from items.
    /// </summary>
    public void DropItem(PlayerItemsTemplate item)
    {
        if (item == null)
            return;

        WorldEvents.PlayerDropItem(new List<SavePlayerItems>() { PlayerItemsColection.ItemFoSave(item) });
        AtomicActionChecker.AddAction(new AtomicDrop
        {
            Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatItem { Name = item.itemInfo.itemName, Subtype = item.itemInfo.type, Amount = item.itemCount }
        });
    }

    /// <summary>
    /// The copy lets Items be box.items itself: entries are removed from the box while the copy is
    /// being walked. Everything is then added through the capacity-checking overload, so overflow
    /// is dropped back into the world, and CheckDestroy runs after the box has been emptied of
    /// these entries.
    /// </summary>
    public void GetDropBox(DropBox box, List<SavePlayerItems> Items)
    {
        var temp = new List<SavePlayerItems>();
        temp.AddRange(Items);

        foreach (var t in temp)
        {
            box.items.Remove(t);
        }

        AddItem(temp);

        foreach (var i in temp)
        {
            AtomicActionChecker.AddAction(new AtomicGet
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = new ActionEntityWhatItem { Name = i.itemInfo.itemName, Subtype = i.itemInfo.type, Amount = i.itemCount },
                From = new ActionEntityWhereFromTake {Name = "Box" }
            });
        }
        dropBox.CheckDestroy(box);
    }

    /// <summary>
    /// With idEqip false the item is only unequipped. When equipping, the item's own slot is
    /// cleared first. A two-handed item also clears both single arms, and a one-handed item clears
    /// any two-handed item, so the arm slots never overlap. The earlier unequips skip the stat
    /// update, and it runs once at the end.
    /// </summary>
    public void EquipItem(PlayerItemsTemplate item, bool idEqip = true)
    {
        UnEquipItem(item.itemInfo.slot, false);
        if (idEqip && item.itemInfo.slot == EquipedSlot.BothArm)
        {
            UnEquipItem(EquipedSlot.RightArm, false);
            UnEquipItem(EquipedSlot.LeftArm, false);
        }

        if (idEqip)
        {
            if (item.itemInfo.slot == EquipedSlot.RightArm || item.itemInfo.slot == EquipedSlot.LeftArm)
            {
                if (items.GetItemInSlotEqiped(EquipedSlot.BothArm))
                    UnEquipItem(EquipedSlot.BothArm, false);
            }
        }

        items.UpdateItemEquipped(item, idEqip);

        UpdateStats();
    }

    /// <summary>
    /// Clears every equipped item in the slot. Passing updateStat false lets callers do several
    /// changes and recompute once.
    /// </summary>
    public void UnEquipItem(EquipedSlot slotName, bool updateStat = true)
    {
        foreach (var item in items.GetItemsEqip())
        {
            if (item.itemInfo.slot == slotName)
                items.UpdateItemEquipped(item, false);
        }

        if (updateStat)
            UpdateStats();
    }

    /// <summary>
    /// ToList takes a snapshot because EquipItem changes equip flags while the loop runs. Each arm
    /// item goes through the slot-conflict rules again.
    /// </summary>
    public void ReEquipWeapons()
    {
        foreach (var item in items.GetItemsEqip().Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm || 
                                                               itm.itemInfo.slot == EquipedSlot.RightArm || 
                                                               itm.itemInfo.slot == EquipedSlot.BothArm).ToList())
            EquipItem(item, true);
    }

    /// <summary>
    /// Only raises the no-animation equip event for each equipped arm item; equip flags and stats
    /// stay as they are.
    /// </summary>
    public void ReEquipWeaponsNoAnimation()
    { 
        foreach (var item in items.GetItemsEqip().Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm ||
                                                               itm.itemInfo.slot == EquipedSlot.RightArm ||
                                                               itm.itemInfo.slot == EquipedSlot.BothArm).ToList())
            WorldEvents.ItemEqipNoAnimation(item);
    }

    /// <summary>
    /// When a Torch is equipped in any slot, the whole LeftArm slot is cleared and stats are
    /// recomputed.
    /// </summary>
    public void UnEquipTorch()
    {
        if (items.GetItemsEqip().Find(itm => itm.itemInfo.itemName == "Torch") != null)
            UnEquipItem(EquipedSlot.LeftArm, true);
    }

    public void DiasbleWeaponInWater()
    {
        foreach (var item in items.GetItemsEqip().Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm ||
                                                               itm.itemInfo.slot == EquipedSlot.RightArm ||
                                                               itm.itemInfo.slot == EquipedSlot.BothArm).ToList())
        {
        }
    }

    public void UnEquipAll()
    {
        foreach (var item in items.GetItemsEqip())
        {
            items.UpdateItemEquipped(item, false);
        }

        UpdateStats();
    }

    /// <summary>
    /// HP, food and oxygen are first taken as fractions of their maximums. Stats are then rebuilt
    /// from items equipped in the listed slots, and the fractions are applied to the new maximums.
    /// Example: HP 50 of 100, and new armor raises MAX_HP to 120, so HP becomes 60. Items in other
    /// slots, such as Quiver, do not count toward these totals.
    /// </summary>
    public void UpdateStats()
    {
        var equipedSlots = new[] {
            EquipedSlot.LeftArm, EquipedSlot.RightArm, EquipedSlot.BothArm,
            EquipedSlot.Head, EquipedSlot.Head2, EquipedSlot.Body,
            EquipedSlot.HightLeg, EquipedSlot.BottomLeg};

        float hp = stats.GetStatValue(StatEnum.HP) / stats.GetStatValue(StatEnum.MAX_HP);
        float food = stats.GetStatValue(StatEnum.FOOD) / stats.GetStatValue(StatEnum.MAX_FOOD);
        float oxygen = stats.GetStatValue(StatEnum.OXYGEN) / stats.GetStatValue(StatEnum.MAX_OXYGEN);

        var list = items.GetItemsEqip(equipedSlots);
        
        var new_stats = stats.CalculateStats(list);

        stats.SetStats(new_stats);

        stats.SetStatValue(StatEnum.HP, stats.GetStatValue(StatEnum.MAX_HP) * hp);
        stats.SetStatValue(StatEnum.FOOD, stats.GetStatValue(StatEnum.MAX_FOOD) * food);
        stats.SetStatValue(StatEnum.OXYGEN, stats.GetStatValue(StatEnum.MAX_OXYGEN) * oxygen);

        WorldEvents.UpdateHP();
        WorldEvents.UpdateFood();
        WorldEvents.UpdateOxygen();
        WorldEvents.UpdateSpeedBtn();
    }

    /// <summary>
    /// Totals one stat over the items equipped in a single slot. The result is 0 when none of them
    /// carries that stat.
    /// </summary>
    public float GetStatsInEquipedSlot(EquipedSlot slot, StatEnum stat)
    {
        var list = items.GetItemsEqip(new[] { slot });
        var new_stats = stats.CalculateStats(list);

        if (new_stats.ContainsKey(stat))
            return new_stats[stat];

        return 0;
    }

    /// <summary>
    /// Each equipped armor-type item loses wear in proportion to its share of the player's total
    /// defense, at least 1 and cut to an int. Example: 20 damage, item defense 5 out of 20 gives 5
    /// wear. An item whose template has positive durability breaks at 0: it is unequipped and
    /// deleted, and another stack with the same name is equipped if one exists.
    /// </summary>
    public void UpdateDurability(float damage)
    {
        var items_equip = items.GetItemsEqip();
        float player_def = stats.GetStatValue(StatEnum.DEFENSE);

        foreach (var item_equip in items_equip)
        {

            if (ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.armor, item_equip.itemInfo.type))
            {
                float item_def = GetStatsInEquipedSlot(item_equip.itemInfo.slot, StatEnum.DEFENSE);
                int durability = item_equip.itemDurability;

                // The share uses this item's slot total against the DEFENSE value read before the
                // loop.
                float durabilityDamage = damage * (item_def / player_def);

                if (durabilityDamage < 1)
                    durabilityDamage = 1;

                durability -= (int)durabilityDamage;

                items.UpdateItemDurability(item_equip, durability);

                if (durability <= 0 && item_equip.itemInfo.durability > 0)
                {
                    var itemName = item_equip.itemInfo.itemName;
                    EquipItem(item_equip, false);
                    items.DeleteItem(item_equip);

                    var newItem = items.GetItemWithName(itemName);
                    if (newItem != null)
                        EquipItem(newItem, true);                    
                }
            }
        }
    }

    /// <summary>
    /// Wears every equipped item in the given slots. For nonzero damage the factor reduces to the
    /// item's ATTACK, so wear equals that attack, at least 1. Breaking and swapping in a same-named
    /// stack work as in UpdateDurability.
    /// </summary>
    public void UpdateDurabilityWeapon(float damage, EquipedSlot[] inSlots)
    {
        var items_equip = items.GetItemsEqip(inSlots);

        foreach (var item_equip in items_equip)
        {
            float item_attack = item_equip.itemInfo.getStatValue(StatEnum.ATTACK);
            int durability = item_equip.itemDurability;

            float durabilityDamage = damage * (item_attack / damage);

            if (durabilityDamage < 1)
                durabilityDamage = 1;

            durability -= (int)durabilityDamage;

            items.UpdateItemDurability(item_equip, durability);

            if (durability <= 0 && item_equip.itemInfo.durability > 0)
            {
                var itemName = item_equip.itemInfo.itemName;
                EquipItem(item_equip, false);
                items.DeleteItem(item_equip);

                var newItem = items.GetItemWithName(itemName);
                if(newItem != null)
                    EquipItem(newItem, true);
            }
        }
    }

    /// <summary>
    /// Bow wear is the average ATTACK of the two-handed item and the quiver, cut to an int.
    /// Example: 7 and 4 give 5. Only the bow loses durability, and this path does not break it.
    /// Both slots must be filled, because neither item is checked for null.
    /// </summary>
    public void UpdateDurabilityShoot()
    {
        var bothArm = items.GetItemInSlot(EquipedSlot.BothArm);
        var quiver = items.GetItemInSlot(EquipedSlot.Quiver);

        var bowDurability = (int)((bothArm.itemInfo.getStatValue(StatEnum.ATTACK) + quiver.itemInfo.getStatValue(StatEnum.ATTACK)) / 2f);

        items.UpdateItemDurability(bothArm, bothArm.itemDurability - bowDurability);
    }

    /// <summary>
    /// Returns false and changes nothing when gold is below the cost. Otherwise it takes the gold,
    /// adds one bag cell, records the purchase and reports it to Analytics with the new bag size.
    /// </summary>
    public bool BuyBag()
    {
        if (Balance.golds < bag.cost)
            return false;

        Balance.golds -= bag.cost;
        bag.AddNewCell();


        AtomicActionChecker.AddAction(new AtomicGet
        {
            Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatInventorySlot(),
            With = new ActionEntityWhereWithCurrency { Name = "Gold", Subtype = Currency.GOLD },
            From = new ActionEntityWhereFromShop()
        });

        Analytics.Purchase("New Inventory slot", bag.size.ToString());

        return true;
    }

    /// <summary>
    /// True only when the main-arm item's type equals the resource's type. An empty hand always
    /// gives false.
    /// </summary>
    public bool CanGatherWithWeapon(ResourcesTemplate resourcesTemplate)
    {
        var mainArm = items.GetItemInMainArm();
        if (mainArm != null)
        {
            if (mainArm.itemInfo.type == resourcesTemplate.type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Damage starts at 1. For HP-type resources, a main-arm tool of the matching type uses its
    /// ATTACK, plus a matching left-arm tool's ATTACK, and only those slots are worn. Otherwise the
    /// player's ATTACK is used, scaled by the weapon coefficient when either arm holds something,
    /// and all arm slots are worn. Any result below 1 is raised to 1.
    /// </summary>
    public void ResourceGather(UniqueObject uniqueObject, ResourcesTemplate resourcesTemplate)
    {
        float totalDamage = 1;
        List<EquipedSlot> inSlot = new List<EquipedSlot>();

        PlayerItemsTemplate mainArm = items.GetItemInMainArm();
        PlayerItemsTemplate leftArm = items.GetItemInLeftArm();
        var equipedItems = items.GetItemsEqip();

        if (resourcesTemplate.type_hp == ResourcesTypeHP.hp)
        {
            if (mainArm != null && mainArm.itemInfo.type == resourcesTemplate.type)
            {
                if (mainArm.itemInfo.type == resourcesTemplate.type)
                {
                    inSlot.Add(mainArm.itemInfo.slot);
                    totalDamage = stats.GetStatFromItem(equipedItems, mainArm, StatEnum.ATTACK);

                    if (leftArm != null && leftArm.itemInfo.type == resourcesTemplate.type)
                    {
                        inSlot.Add(leftArm.itemInfo.slot);
                        totalDamage += stats.GetStatFromItem(equipedItems, leftArm, StatEnum.ATTACK);
                    }
                }
            }
            else
            {
                // Casts to int before and after scaling, so fractions are dropped. Example: ATTACK
                // 7 with a coefficient of 0.5 gives 3.
                totalDamage = (int)stats.GetStatValue(StatEnum.ATTACK);

                if (leftArm != null || mainArm != null)
                {
                    totalDamage = (int)(totalDamage * ParseObjects.instance.items.Properties.GetK(ItemGlobalPropertiesListType.weapon));
                    inSlot = new List<EquipedSlot> { EquipedSlot.BothArm, EquipedSlot.LeftArm, EquipedSlot.RightArm };
                }
            }

        }

        if (totalDamage < 1)
            totalDamage = 1;

        var actionIndex = resources.GetResourceCount(uniqueObject.uniqueId, resourcesTemplate);

        // Gains, logging, despawn counting and weapon wear all happen only when DoAction accepts
        // the hit.
        if (resources.DoAction(actionIndex, resourcesTemplate.name, totalDamage))
        {
            string instrumentName;
            WeaponType instrumentType;

            // Bare hands are logged as "Fist" with the Hand type.
            if (mainArm == null)
            {
                instrumentName = "Fist";
                instrumentType = WeaponType.Hand;
            }
            else
            {
                instrumentName = mainArm.itemInfo.itemName;
                instrumentType = mainArm.itemInfo.type;
            }

            var use = new AtomicUse();

            use.Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z };
            use.Time = MyNetworkTime.Instance.GetTimeUTC();
            use.From = new ActionEntityWhereFromResBase { Name = resourcesTemplate.name };
            use.What = new ActionEntityWhatItem { Name = instrumentName, Subtype = instrumentType };

            AtomicActionChecker.AddAction(use);

            // While the tutorial still needs an item this resource can give, the normal drop is
            // replaced by one needed item, and the goal slider shows the remaining count.
            if (tutorial.neadItem != null && tutorial.neadItem.count > 0 && resourcesTemplate.FindItem(tutorial.neadItem.name))
            {
                var tutorialItems = new List<ResourceAddItem>();
                tutorialItems.Add(new ResourceAddItem(tutorial.neadItem.name, 1));

                foreach(var ti in tutorialItems)
                {
                    var get = new AtomicGet();

                    get.Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z };
                    get.Time = MyNetworkTime.Instance.GetTimeUTC();
                    get.What = new ActionEntityWhatItem { Name = ti.name, Subtype = WeaponType.Resource, Amount = ti.count };
                    get.From = new ActionEntityWhereFromResBase { Name = resourcesTemplate.name };
                    get.With = new ActionEntityWhereWithInstrument { Name = instrumentName, Subtype = instrumentType };

                    AtomicActionChecker.AddAction(get);
                }

                AddItem(tutorialItems);
                tutorial.neadItem.count--;
                SceneTutorial.instance.tutorialController.UpdateGoalSlider(tutorial.neadItem.count);
            }
            else
            {
                // Within this block the local named items hides the inventory field. Logged
                // amounts and added amounts come from the same result.
                var items = ResourceManager.AddItem(resourcesTemplate, totalDamage);

                foreach (var item in items.items)
                {
                    var get = new AtomicGet();

                    get.Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z };
                    get.Time = MyNetworkTime.Instance.GetTimeUTC();
                    get.What = new ActionEntityWhatItem { Name = item.name, Subtype = item.itemInfo.type, Amount = item.amount };
                    get.From = new ActionEntityWhereFromResBase { Name = resourcesTemplate.name };
                    get.With = new ActionEntityWhereWithInstrument { Name = instrumentName, Subtype = instrumentType };

                    AtomicActionChecker.AddAction(get);
                }

                foreach (var item in items.moneys)
                {
                    var get = new AtomicGet();

                    get.Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z };
                    get.Time = MyNetworkTime.Instance.GetTimeUTC();
                    get.What = new ActionEntityWhatCurrency { Name = item.name, Amount = item.amount };
                    get.From = new ActionEntityWhereFromResBase { Name = resourcesTemplate.name };

                    AtomicActionChecker.AddAction(get);
                }

                AddItem(items);
            }

            // The resource statistic counts only the hit that makes the resource despawn.
            if (resources.CheckDespawn(uniqueObject.uniqueId, actionIndex, resourcesTemplate))
            {
                statistic.AddResources(uniqueObject.typeId);
            }

            // The wear uses the gathering damage and only the slots chosen above.
            if (inSlot.Count > 0)
                UpdateDurabilityWeapon(totalDamage, inSlot.ToArray());
        }
    }

    /// <summary>
    /// Ignores null targets, targets not tagged "Animals", and targets without a UniqueObject.
    /// </summary>
    public void Attack(Transform attackedObject, float damage, string itemName = "", string petName = "")
    {
        if (attackedObject == null)
            return;

        if (attackedObject.tag.CompareTo("Animals") != 0)
            return;

        var uObject = attackedObject.GetComponent<UniqueObject>();

        if (uObject == null)
            return;

        AttackAnimals(uObject, damage, itemName, petName);
    }

    /// <summary>
    /// Uses the player's ATTACK, at least 1. All arm slots are worn after every hit, whether or not
    /// the animal dies.
    /// </summary>
    public void PlayerAttackAnimals(UniqueObject uniqueObject)
    {
        float totalDamage = stats.GetStatValue(StatEnum.ATTACK);

        if (totalDamage < 1)
            totalDamage = 1;
        AttackAnimals(uniqueObject, totalDamage);

        var inSlot = new[] { EquipedSlot.BothArm, EquipedSlot.LeftArm, EquipedSlot.RightArm };
        UpdateDurabilityWeapon(totalDamage, inSlot);
    }

    /// <summary>
    /// Does nothing when the object is null or has no tracked animal. A non-empty petName makes the
    /// pet the recorded attacker; otherwise the main-arm tool or "Fist" is.
    /// </summary>
    public void AttackAnimals(UniqueObject uniqueObject, float damage, string itemName = "", string petName = "")
    {
        if (uniqueObject == null)
            return;

        AttackAnimal attackObject = animals.GetAnimal(uniqueObject.uniqueId, uniqueObject.typeId);

        if (attackObject == null)
            return;


        WorldEvents.AttackUniqueObject(uniqueObject);
        PlayerItemsTemplate mainArm = items.GetItemInMainArm();

        string instrumentName;
        WeaponType instrumentType;

        if (mainArm == null)
        {
            instrumentName = "Fist";
            instrumentType = WeaponType.Hand;
        }
        else
        {
            instrumentName = mainArm.itemInfo.itemName;
            instrumentType = mainArm.itemInfo.type;
        }

        //use
        if (petName != string.Empty)
        {
            AtomicActionChecker.AddAction(new AtomicUse
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = new ActionEntityWhatItem { Name = petName },
                From = new ActionEntityWhereFromDino { Name = attackObject.template.name }
            });
        }
        else
            AtomicActionChecker.AddAction(new AtomicUse
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = new ActionEntityWhatItem { Name = instrumentName, Subtype = instrumentType },
                From = new ActionEntityWhereFromDino { Name = attackObject.template.name }
            });

        // The rest runs only when this hit kills; a Litopterna killed in the hunt tutorial's Progress
        // step moves it on. The kill is logged with either the pet or the tool.
        if (animals.Attack(attackObject, damage, itemName))
        {
            if (tutorial.HuntQuestTutorialStep == HuntQuestTutorialStep.Progress && attackObject.template.name == "Litopterna")
                SceneTutorial.instance.tutorialController.NextStepHunt();

            if (petName != string.Empty)
            {
                AtomicActionChecker.AddAction(new AtomicDestruction
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatDino { Name = attackObject.template.name },
                    With = new ActionEntityWhereWithDino { Name = petName }
                });
            }
            else
                AtomicActionChecker.AddAction(new AtomicDestruction
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatDino { Name = attackObject.template.name },
                    With = new ActionEntityWhereWithInstrument { Name = instrumentName, Subtype = instrumentType }
                });


            statistic.AddKills(uniqueObject.typeId);
            animals.Remove(uniqueObject.uniqueId);
            // Template drops and this animal's own drops are merged, then passed through the
            // essence bonus check. What gets added comes from the bonus result, while the logged
            // gets below list the merged amounts before the bonus.
            var itemsAward = AnimalsManager.AddItem(attackObject.template);
            itemsAward.AddAward(animals.AddItem(attackObject));
            
            var bonus = EssencesBonusManager.Instance.CheckForBonus(itemsAward.items.ToArray(), itemsAward.moneys.ToArray(), null, EssenceSourceEnum.dino);
            var awards = new RouletteAwards() { items = bonus.items.ToList(), moneys = bonus.money.ToList() };
            AddItem(awards);

            foreach (var item in itemsAward.items)
            {
                AtomicActionChecker.AddAction(new AtomicGet
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatItem { Name = item.name, Subtype = item.itemInfo.type, Amount = item.amount },
                    From = new ActionEntityWhereFromDino { Name = attackObject.template.name }
                });
            }

            foreach (var item in itemsAward.moneys)
            {
                AtomicActionChecker.AddAction(new AtomicGet
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatCurrency { Name = item.name, Amount = item.amount },
                    From = new ActionEntityWhereFromDino { Name = attackObject.template.name }
                });
            }

            // The bow-kill achievement counts only when a shooting weapon is equipped and the
            // player is not riding the pet.
            var rapidFireWeapon = (items.ShootingWeaponIsEqiped() && !pet.isRiding);
            if (rapidFireWeapon)
                GPGSLogin.UpdateAchivmentKillsThisBow();
        }
    }

    /// <summary>
    /// Switches the music to battle either way. On foot, DEFENSE works as a percentage cut: 100
    /// damage with defense 25 deals 75. A result of zero or less (defense of 100 or more) becomes
    /// 1. The player then loses HP and armor wears. While riding, the pet takes the raw damage, at
    /// least 1.
    /// </summary>
    public void PlayerAttacked(UniqueObject obj, float inDamage)
    {
        MusicController.instance.SetMusicTypeBATTLE();
        if (!pet.isRiding)
        {
            var realDamage = inDamage - inDamage * (stats.GetStatValue(StatEnum.DEFENSE) / 100);

            if (realDamage <= 0)
                realDamage = 1;

            PlayerSound.GetDamage();
            AddHP(-realDamage);
            UpdateDurability(realDamage);

            WorldEvents.PlayerAttacked(obj);
        }
        else
        {
            float damage = inDamage;

            if (damage <= 0)
                damage = 1;
            pet.AddHP(-damage);

            WorldEvents.PetAttacked(obj);

        }
    }

    /// <summary>
    /// Counts the build and places it, then uses up one of the matching building item and records
    /// the use.
    /// </summary>
    public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading)
    {
        GPGSLogin.UpdateAchivmentBuilder(pos);
        statistic.AddBuilds();
        PlayerSound.SetBuilding();

        
        buildings.BuildingSpawn(buildingId, clickObjectId, pos, heading);
        DeleteItem(buildingId, 1);

        var template = ParseObjects.instance.items.GetTemplate(buildingId);
        AtomicActionChecker.AddAction(new AtomicUse
        {
            Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatItem { Name = template.itemName, Subtype = template.type },
        });
    }

    /// <summary>
    /// A chest that still holds items cannot be removed, and a message is shown. Otherwise the
    /// building is removed and one of its item goes back to the inventory. ignoreProgress is true
    /// so this return is not counted as a created item.
    /// </summary>
    public void BuildingDespawn(int buildingId)
    {
        if (playerChest.GetItemsCount(buildingId) > 0)
        {
            WorldEvents.SystemMsg(Localization.GetText("#CanNotRemoveChestWithThings"));
            return;
        }

        var itemId = buildings.GetTemplate(buildingId);

        buildings.BuildingDespawn(buildingId);

        var item = PlayerItemsColection.ItemFoSave(itemId, 1);
        AddItem(item, true);
        foreach(var i in item)
        {
            AtomicActionChecker.AddAction(new AtomicGet
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = new ActionEntityWhatItem { Name = i.itemName, Subtype = i.itemInfo.type, Amount = i.itemCount },
                From = new ActionEntityWhereFromTake { Name = "BuildingDespawn" }
            });
        }
    }

    /// <summary>
    /// With InfinityStat on, nothing changes. HP is clamped to 0..MAX_HP, and damage counts toward
    /// statistics only when the player survives. On the first drop to zero, death is counted and
    /// shown, the game freezes with timeScale 0, and m_PlayerDie blocks repeats until Resurrect.
    /// </summary>
    public void AddHP(float count = 0, bool forcePlayer = false)
    {
        if (PanelAdmin.InfinityStat)
            return;

        float HP = stats.GetStatValue(StatEnum.HP);
        float MaxHP = stats.GetStatValue(StatEnum.MAX_HP);

        HP += count;

        HP = Mathf.Clamp(HP, 0, MaxHP);

        if (HP > 0 && count < 0)
            statistic.AddDamage(-count);

        if (HP <= 0)
        {
            if (m_PlayerDie == false)
            {
                statistic.AddDeads();
                PlayerSound.PlayerDeath();

                WorldEvents.PlayerDie();
                SceneController.instance.panelDie.Show();
                UserControlPerson.instance.m_Character.SetDeathAnim(1f);
                
                UnityEngine.Time.timeScale = 0;
                m_PlayerDie = true;
            }
        }

        stats.SetStatValue(StatEnum.HP, HP);

        WorldEvents.UpdateHP();
    }

    /// <summary>
    /// Returns the food value after clamping to 0..MAX_FOOD, or the current value unchanged when
    /// InfinityStat is on.
    /// </summary>
    public float AddFood(float count = 0)
    {
        float food = stats.GetStatValue(StatEnum.FOOD);
        if (PanelAdmin.InfinityStat)
            return food;

        float maxFood = stats.GetStatValue(StatEnum.MAX_FOOD);

        food += count;
        food = Mathf.Clamp(food, 0, maxFood);

        stats.SetStatValue(StatEnum.FOOD, food);

        WorldEvents.UpdateFood();
        WorldEvents.UpdateSpeedBtn();
        return food;
    }

    /// <summary>
    /// Same as AddFood for oxygen, clamped to 0..MAX_OXYGEN, without the speed button update.
    /// </summary>
    public float AddOxygen(float count = 0)
    {
        float oxygen = stats.GetStatValue(StatEnum.OXYGEN);
        if (PanelAdmin.InfinityStat)
            return oxygen;

        float maxOxygen = stats.GetStatValue(StatEnum.MAX_OXYGEN);

        oxygen += count;
        oxygen = Mathf.Clamp(oxygen, 0, maxOxygen);

        stats.SetStatValue(StatEnum.OXYGEN, oxygen);

        WorldEvents.UpdateOxygen();
        return oxygen;
    }

    /// <summary>
    /// Combines one stat of a two-handed shooting weapon and its quiver. The result is 0 without a
    /// shooting weapon, without a quiver, or when neither item has the stat. The two-handed slot
    /// must hold an item, because it is read without a null check.
    /// </summary>
    public int GetShootingWeaponStat(StatEnum stat)
    {
        var bothArm = items.GetItemInSlot(EquipedSlot.BothArm);
        if (bothArm.itemInfo.forShooting)
        {
            var quiver = items.GetItemInSlot(EquipedSlot.Quiver);
            if (quiver != null)
            {
                var equiped = new List<PlayerItemsTemplate> { bothArm, quiver };
                var currentStats = stats.CalculateStats(equiped);

                if (currentStats.ContainsKey(stat))
                    return (int)currentStats[stat];

                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Fills HP, food and oxygen to their maximums and shows the quest menu. It also clears the
    /// death flag so the next death is handled again, and restores timeScale to 1 after the freeze
    /// set by AddHP.
    /// </summary>
    public void Resurrect()
    {
        UserControlPerson.instance.m_Character.SetDeathAnim(0f);

        float maxHP = stats.GetStatValue(StatEnum.MAX_HP);
        stats.SetStatValue(StatEnum.HP, maxHP);

        float maxFood = stats.GetStatValue(StatEnum.MAX_FOOD);
        stats.SetStatValue(StatEnum.FOOD, maxFood);

        float maxOxygen = stats.GetStatValue(StatEnum.MAX_OXYGEN);
        stats.SetStatValue(StatEnum.OXYGEN, maxOxygen);

        SceneController.instance.panelInteraction.OnGroundEnter();

        WorldEvents.UpdateHP();
        WorldEvents.UpdateOxygen();
        WorldEvents.UpdateFood();
        WorldEvents.UpdateSpeedBtn();

        SceneQuest.Instance.MenuQuest.gameObject.SetActive(true);

        if (m_PlayerDie)
            m_PlayerDie = false;

        if (UnityEngine.Time.timeScale != 1)
            UnityEngine.Time.timeScale = 1;

        SceneController.instance.panelDie.Hide();
    }

    /// <summary>
    /// Copies session state into a new SaveLoad, including weather, every tutorial step,
    /// statistics, inventory, skills, stats, despawned objects, boxes, chests, buildings, the pet
    /// and difficulty. It writes to the current slot, optionally to the cloud, and then saves
    /// sales, obritras, the action log and news on their own.
    /// </summary>
    public void Save(bool onCloud = false)
    {
        var save = new SaveLoad();

        // The save records whether the low-quality pixel mode is active.
        save.IsPixelMod = QualityManager.isLow;

        var weather = GameObject.FindObjectOfType<TOD_Weather>();

        save.SetWeather(weather);
        save.TutorialQuest = tutorial.tutorialQuest;
        save.TutorialStep = tutorial.tutorialStep;

        save.EnergyQuestTutorialStep = tutorial.EnergyQuestTutorialStep;
        save.AppleQuestTutorialStep = tutorial.AppleQuestTutorialStep;
        save.BonfireQuestTutorialStep = tutorial.BonfireQuestTutorialStep;
        save.RopeQuestTutorialStep = tutorial.RopeQuestTutorialStep;
        save.DinoQuestTutorialStep = tutorial.DinoQuestTutorialStep;
        save.HuntQuestTutorialStep = tutorial.HuntQuestTutorialStep;

        save.playerStatistic = new SavePlayerStatistic(statistic);
        save.diePosition = diePosition;
        save.bedPosition = bedPosition;

        save.SetPlayer(savePosition, saveRotation);
        save.BagSize = bag.size;
        save.SetPlayerItems(items.Items);

        save.fastItems = fastItems;
        save.playerSkills = skills.skills;
        save.playerStatsArray = new SavePlayerStats(stats);

        save.despawnResource = resources.GetDespawed();
        save.despawnAnimals = animals.GetDespawed();
        save.despawnBuilding = buildings.GetDespawed();
        save.boxs = dropBox.boxs;
        save.chests = playerChest.boxs;
        save.SetBuildings(buildings.GetBuildings());
        save.playerPet = new SavePlayerPet(pet);
        save.petCollection = new SavePlayerPetCollection(petCollection);
        save.gameDifficult = new SaveGameDifficult(difficult);

        SaveController.Save(SaveController.CurrentSlot, save, onCloud);

        SalesChecker.Instance.SaveAllSales();
        ObritraChecker.Instance.SaveObritras();
        AtomicActionChecker.Instance.SaveLog();
        SceneNews.instance.SaveNews();
    }

    /// <summary>
    /// Clears drop boxes and buildings so Load starts without objects left from the previous
    /// session.
    /// </summary>
    public void Clear()
    {
        dropBox.Clear();
        buildings.Clear();
    }

    /// <summary>
    /// A null save does nothing. Items are loaded before quick slots are checked and before the id
    /// pool is rebuilt. Stats are replaced outright, with new defaults when missing. Optional
    /// sections such as despawned buildings, chests and difficulty keep their current values when
    /// absent. UpdateStats runs last so loaded equipment is applied to the loaded stats.
    /// </summary>
    public void Load(ref SaveLoad newSave)
    {
        if (newSave == null)
            return;

        Clear();
        UserControlPerson.instance.m_Character.SetDeathAnim(0f);

        statistic = newSave.GetStatistic();

        LoadTutorial(newSave);
        diePosition = newSave.diePosition;
        bedPosition = newSave.bedPosition;

        savePosition = newSave.playerPosition;
        saveRotation = newSave.playerRotation;

        tutorial.tutorialQuest = newSave.TutorialQuest;
        tutorial.tutorialStep = newSave.TutorialStep;

        bag.size = newSave.BagSize;
        items.LoadItem(newSave.PlayerItems);

        fastItems = items.CheckItemId(newSave.fastItems);
        UpdatePullItemId();

        skills.Load(newSave.playerSkills);

        // Saves without a stats array start from fresh default stats.
        stats = newSave.playerStatsArray == null ? new PlayerStats() : newSave.playerStatsArray.Get();

        resources.SetDespawed(newSave.despawnResource);
        animals.SetDespawed(newSave.despawnAnimals);
        if (newSave.despawnBuilding != null)
            buildings.SetDespawed(newSave.despawnBuilding);

        if (newSave.chests != null)
            playerChest.boxs = newSave.chests;

        dropBox.boxs = newSave.boxs;
        dropBox.Load();

        buildings.SetBuildings(newSave.buildings);
        buildings.Load();

        // The pet is rebuilt from the save before the collection, because the fallback below needs
        // pet.IsInit and its template.
        pet = newSave.playerPet.GetPet();
        pet.Load();

        if (newSave.petCollection != null)
            petCollection = newSave.petCollection.GetCollection();
        else if (pet.IsInit) // для совместимости со старыми сохранениями
        {
            petCollection = new PlayerPetCollection();
            petCollection.BuyPet(pet.template, NPCColorEnum.NORMAL);
        }

        if (newSave.gameDifficult != null)
            difficult = newSave.gameDifficult.GetGameDifficult();
         
        UpdateStats();
    }

    /// <summary>
    /// Any tutorial quest that had started is set to End, so a reload never resumes mid-tutorial;
    /// quests that had not started stay None. An unstarted apple quest is instead sent to the
    /// controller's PressQuestMenu step.
    /// </summary>
    void LoadTutorial(SaveLoad newSave)
    {
        if (newSave.HuntQuestTutorialStep != HuntQuestTutorialStep.None)
            tutorial.HuntQuestTutorialStep = HuntQuestTutorialStep.End;
        else
            tutorial.HuntQuestTutorialStep = HuntQuestTutorialStep.None;

        if (newSave.BonfireQuestTutorialStep != BonfireQuestTutorialStep.None)
            tutorial.BonfireQuestTutorialStep = BonfireQuestTutorialStep.End;
        else
            tutorial.BonfireQuestTutorialStep = BonfireQuestTutorialStep.None;

        if (newSave.RopeQuestTutorialStep != RopeQuestTutorialStep.None)
            tutorial.RopeQuestTutorialStep = RopeQuestTutorialStep.End;
        else
            tutorial.RopeQuestTutorialStep = RopeQuestTutorialStep.None;

        if (newSave.EnergyQuestTutorialStep != EnergyQuestTutorialStep.None)
            tutorial.EnergyQuestTutorialStep = EnergyQuestTutorialStep.End;
        else
            tutorial.EnergyQuestTutorialStep = EnergyQuestTutorialStep.None;

        if (newSave.AppleQuestTutorialStep != AppleQuestTutorialStep.None)
        {
            if (newSave.AppleQuestTutorialStep == AppleQuestTutorialStep.None)
                SceneTutorial.instance.tutorialController.SetQuestStep(AppleQuestTutorialStep.PressQuestMenu);
            else
                tutorial.AppleQuestTutorialStep = AppleQuestTutorialStep.End;
        }
        else
            SceneTutorial.instance.tutorialController.SetQuestStep(AppleQuestTutorialStep.PressQuestMenu);

        if (newSave.DinoQuestTutorialStep != DinoQuestTutorialStep.None)
            tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep.End;
        else
            tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep.None;
    }

    /// <summary>
    /// Replaces the singleton with a new, empty player. MApplication.instance.Init() is not called,
    /// because only the instance getter calls it.
    /// </summary>
    public void NewGame()
    {
        _instance = new MyPlayer();
    }
}
