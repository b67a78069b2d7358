/*
 * Drives end-to-end play on the island: each test boots to the menu, starts a new game through the
 * menu's command strings, then works the HUD's buttons, animation-event handlers and player calls,
 * and asserts on stats, bag counts and scene objects. The helpers wrap the repeated sequences:
 * NewGame, Action for a swing with its events, Equip for the take animation, and StepTo, Dive and
 * Tap to place the player or touch the screen. Most checks compare a count or stat read before a
 * step with the same one after it.
 */
using System.Linq;
using Survival.Obritra;
using Time = UnityEngine.Time;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Playing on the island (J06-J11): a new game through the menu, then the HUD's buttons, the animation events
// and the player's input.
public class IslandTests : GameTest
{
    /// <summary>
    /// Read through the singleton on every use rather than stored, so it always reaches the player
    /// the current new game made; the base class clears that field between tests.
    /// </summary>
    static MyPlayer P => MyPlayer.instance;
    static int Count(string item) => P.items.GetItemCountByTemplateId(item);
    static float Stat(StatEnum s) => P.stats.GetStatValue(s);

    // A new game on the first slot without the tutorial, as the menu's buttons start it, the offers window closed.
    void NewGame(int difficulty = 0)
    {
        // The order is the menu's own: pick the slot, then the difficulty, then start without the
        // tutorial. The 90 frames let the island come up before the offers window is closed.
        BootToMenu();
        Run("call PanelNewGameSlot.ClickSlot");
        Run("call PanelNewGame.SetDifficult " + difficulty);
        Run("call PanelNewGame.NoTutorial");
        Frames(90);
        Run("call PanelOfferBuy.Hide");
        Frames(20);
    }

    /// <summary>
    /// Inactive objects are searched too, so a felled tree or a despawned animal can still be found
    /// and checked. First throws if no component has that exact name.
    /// </summary>
    static T World<T>(string name) where T : Component
        => Object.FindObjectsOfType<T>(true).First(c => c.name == name);

    // The action button and the animation events of the swing it starts (start, hit, end).
    static void Action()
    {
        // The three events are called in the order the swing's animation fires them; the 35 frames
        // let the swing's time run out, since a click before then is refused (see
        // J08_ABusyAction...).
        Assert.StartsWith("clicked", Run("click btnAction"));
        Run("call ShootControllerCharacter.OnAttackStart");
        Run("call ShootControllerCharacter.PlayerActionActionEvent");
        Run("call ShootControllerCharacter.OnAttackEnd");
        Frames(35);
    }

    [Fact]
    public void J06_IslandAssemblesTheUiScenesAndTheHudShowsHpFoodOxygenAndGold()
    {
        NewGame();
        Assert.True(SceneController.instance.panelController.gameObject.activeSelf);
        Assert.Same(SceneController.instance.NewsButtonIndicator, SceneNews.instance.NewsPanel.NewsIndicator);
        Assert.True(SceneQuest.Instance.Checker.gameObject.activeSelf);
        Assert.Same(SceneController.instance.OfferButton.gameObject, Survival.Interface.Game.Offer.SceneOffer.Instance.Checker.OfferButtonObject);
        var sliders = SlidersController.Instance;
        Assert.Equal(1f, sliders.HPBar.fillAmount);
        Assert.Equal(1f, sliders.FoodBar.fillAmount);
        Assert.Contains("BalanceWindow/textFild: 0", Run("ui"));

        // From full bars: HP 100 - 40 = 60 gives a fill of 0.6, and food 100 - 25 = 75 gives 0.75.
        P.AddHP(-40);
        P.AddFood(-25);
        Balance.Add(Currency.GOLD, 30);
        Frames(2);
        Assert.Equal(0.6f, sliders.HPBar.fillAmount, 3);
        Assert.Equal(0.75f, sliders.FoodBar.fillAmount, 2);
        Assert.Contains("BalanceWindow/textFild: 30", Run("ui"));
        // Under water the oxygen panel shows, and oxygen drains.
        Dive();
        // Three seconds under water take oxygen from its full 100 into the 96 to 98 range.
        Run("seconds 3");
        Assert.True(SceneController.instance.UnderwaterPanel.gameObject.activeSelf);
        Assert.InRange(Stat(StatEnum.OXYGEN), 96f, 98f);
    }

    // The player walks into the sea north of the spawn (set down on its bed, 20 under the surface).
    static void Dive()
    {
        // The 0.3 drop and SeaOffset together set the player below the spawn point's height,
        // shifted into the sea; the five frames let the character update inWater.
        UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint() - new Vector3(0, 0.3f, 0) + SceneTable.SeaOffset, Quaternion.identity);
        Frames(5);
        Assert.True(UserControlPerson.instance.m_Character.inWater);
    }

    // A tap on the screen where the point is seen (PanelOnPointerEvent takes the touch, as the EventSystem hands it on).
    static void Tap(Vector3 world)
    {
        // The drag starts and ends at the same screen point, a zero-length drag that acts as a
        // tap. Drag's true result means the panel took it.
        Vector2 at = Camera.main.WorldToScreenPoint(world);
        Assert.True(UIHost.Drag(SceneController.instance.panelOnPointerEvent.gameObject, at, at));
        Frames(1);
    }

    [Fact]
    public void J08_GatheringATreeWithTheAxeAddsDropsWearsItLogsAndTheTreeComesBackAfterItsTime()
    {
        NewGame();
        // A count of 0 skips AddItem and equips the axe the new game already put in the bag.
        Equip("StoneAxe", 0);
        var axe = P.items.GetItemInMainArm();
        var tree = World<ResourceObject>("Tree");
        int wood = Count("Wood");
        Action();
        Assert.True(Count("Wood") > wood);
        // One hit on the tree takes 5 off the axe's durability, leaving 95.
        Assert.Equal(95, axe.itemDurability);
        // Slot 0 of the action log is the one checked for the use, the get and later the
        // destruction.
        var log = AtomicActionChecker.Instance.Log.AtomicActionsSlot[0];
        Assert.Contains(log, a => a is AtomicUse u && u.From is ActionEntityWhereFromResBase f && f.Name == "Tree");
        Assert.Contains(log, a => a is AtomicGet g && g.What is ActionEntityWhatItem w && w.Name == "Wood");
        // Up to ten swings, with 40 more frames each, stop as soon as the tree goes inactive.
        for (int i = 0; i < 10 && tree.gameObject.activeSelf; i++) { Action(); Frames(40); }
        Assert.False(tree.gameObject.activeSelf);
        Assert.Contains(log, a => a is AtomicDestruction d && d.What is ActionEntityWhatResBase r && r.Name == "Tree");

        // Play time is moved on by 600 seconds, then six seconds of frames pass before the tree is
        // expected back.
        P.statistic.AddTime(600);
        Run("seconds 6");
        Assert.True(tree.gameObject.activeSelf);
    }

    [Fact]
    public void J08_ATappedBoulderIsHitWithoutAPickAndATappedBushIsPickedByHand()
    {
        NewGame();
        // With auto-targeting off, the target comes only from the tap.
        MyGameManager.autoTarget = false;
        var boulder = World<ResourceObject>("Boulder");
        UserControlPerson.instance.SetPosition(boulder.transform.position - new Vector3(0, 0, 3), Quaternion.identity);
        Frames(5);
        int stone = Count("Stone"), rock = Count("Rock");
        float gold = Balance.Get(Currency.GOLD);
        // Its top: the camera looks over the player's shoulder.
        Tap(boulder.transform.position + Vector3.up * 1.9f);
        Action();
        Assert.True(Count("Stone") > stone, "stone");
        // A boulder hit gives stone every time; the second drop may be rock or gold, so either one
        // passes.
        Assert.True(Count("Rock") > rock || Balance.Get(Currency.GOLD) > gold, "rock or gold");

        var bush = World<ResourceObject>("AppleBush");
        UserControlPerson.instance.SetPosition(bush.transform.position - new Vector3(0, 0, 3), Quaternion.identity);
        Frames(5);
        int apples = Count("Apple"), leaves = Count("Leaf");
        Tap(bush.transform.position + Vector3.up * 1.9f);
        Action();
        // Picking by hand gives exactly one apple and one leaf per action.
        Assert.Equal(apples + 1, Count("Apple"));
        Assert.Equal(leaves + 1, Count("Leaf"));
    }

    [Fact]
    public void J07_JoystickMovesThePlayerJumpAndRunChangeItsStateCameraFollows()
    {
        NewGame();
        var player = UserControlPerson.instance;
        var character = player.m_Character;
        Vector3 start = player.position;
        var cam = Camera.main.transform;
        Vector3 camStart = cam.position;
        // A finger down on the joystick panel, dragged 100 up and held there for a second.
        var stick = Object.FindObjectOfType<PanelJoystick>();
        // Down at (200, 200) and dragged to (200, 300): 100 pixels straight up on the stick, held
        // for 30 frames. The up event reuses the down event.
        var down = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = new Vector2(200, 200) };
        stick.OnPointerDown(down);
        stick.OnDrag(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = new Vector2(200, 300) });
        Frames(30);
        stick.OnPointerUp(down);
        Frames(5);
        Assert.True(character.isGrounded);
        // Walking (half the run clip's speed) for a second, straight ahead; the camera came along.
        Assert.InRange(player.position.z - start.z, 2f, 4f);
        // A purely vertical drag must leave x unchanged to two decimals.
        Assert.Equal(start.x, player.position.x, 2);
        Assert.Equal(player.position.z - start.z, cam.position.z - camStart.z, 1);
        Assert.StartsWith("clicked", Run("click BtnRun"));
        Assert.True(player.isRunning);
        Assert.StartsWith("clicked", Run("click BtnJump"));
        Frames(3);
        Assert.True(player.position.y > start.y + 0.2f);

        // A swipe of 120 pixels turns the camera by its share of the HUD canvas's width (the screen's), and back.
        float yaw = cam.eulerAngles.y, turn = 120f * MyGameManager.cameraSesitivity / Screen.width * cam.GetComponent<ThirdPersonCameraController>().rotateSpeed;
        Run("drag PanelOnPointerEvent 900 300 1020 300");
        // DeltaAngle keeps the comparison right when the yaw wraps past 360.
        Assert.Equal(turn, Mathf.DeltaAngle(yaw, cam.eulerAngles.y), 1);
        // The reverse swipe, from 1020 back to 900, must bring the yaw back to where it started.
        Run("drag PanelOnPointerEvent 1020 300 900 300");
        Assert.Equal(0f, Mathf.DeltaAngle(yaw, cam.eulerAngles.y), 1);
    }

    // A tap on the bag's cell holding the item (its toggle selects it).
    static void Select(string item)
    {
        // The first cell whose item has that name is used; PathOf turns its transform into the
        // path the click command takes.
        var cell = Object.FindObjectsOfType<Survival.Interface.Game.Inventory.PanelInventoySlotTemplate>()
            .First(c => c.myItem != null && c.myItem.itemInfo.itemName == item);
        Assert.StartsWith("clicked", Run("click " + UIHost.PathOf(cell.transform)));
    }

    [Fact]
    public void J11_TheBagEquipsUnequipsAndEats()
    {
        NewGame();
        P.AddItem("CrystallSword", 1);
        Assert.StartsWith("clicked", Run("click BtnInventory"));
        var sword = P.items.GetItemWithName("CrystallSword");
        // A base stat of magnitude up to 1 counts as it is.
        sword.itemInfo.stats = sword.itemInfo.stats.Append(new ItemStat { name = StatEnum.DEFENSE, value = 0.5f }).ToArray();
        float defense = Stat(StatEnum.DEFENSE);
        Select("CrystallSword");
        Assert.Contains("panelInfo/textName: " + sword.itemInfo.GetNameLocalization(), Run("ui"));
        Assert.StartsWith("clicked", Run("click btnUse"));
        Assert.True(sword.isEquipped);
        Assert.Same(sword, P.items.GetItemInSlot(EquipedSlot.RightArm));
        // The sword sets attack to 20; after it is taken off, attack falls back to 5.
        Assert.Equal(20f, Stat(StatEnum.ATTACK));
        Assert.Equal(defense + 0.5f, Stat(StatEnum.DEFENSE));
        // Still selected: Use again takes it off; bare hands hit with the default attack.
        Run("click btnUse");
        Assert.False(sword.isEquipped);
        Assert.Equal(5f, Stat(StatEnum.ATTACK));

        // Food 100 - 50 = 50, and one berry adds 5, giving 55; the bag goes from 10 berries to 9.
        P.AddFood(-50);
        Select("Berries");
        Run("click btnUse");
        Assert.Equal(55f, Stat(StatEnum.FOOD));
        Assert.Equal(9, Count("Berries"));
    }

    // The player steps up to the target, `distance` in front of it (facing it), and waits for the auto-target.
    static void StepTo(Transform target, float distance)
    {
        // The player stands distance units back along -z with identity rotation, so it faces +z,
        // toward the target.
        Vector3 p = target.position - Vector3.forward * distance;
        UserControlPerson.instance.SetPosition(p, Quaternion.identity);
        Frames(5);
    }

    // The item (given to the player) equipped, and the events of the take animation that equipping a weapon plays.
    static void Equip(string item, int count = 1)
    {
        if (count > 0) P.AddItem(item, count);
        P.EquipItem(P.items.GetItemWithName(item));
        // The switch event and its end are called in that order, as the take animation fires them.
        Run("call ShootControllerCharacter.SwitchWeaponEvent");
        Run("call ShootControllerCharacter.SwitchWeaponEnd");
    }

    [Fact]
    public void J09_HuntingKillsTheAnimalWhichDropsLootAndDespawns()
    {
        NewGame();
        Equip("CrystallSword");
        var prey = World<AnimalObject>("Litopterna");
        // Up to six approaches and swings, stopping once the prey is inactive or the first kill is
        // counted.
        for (int i = 0; i < 6 && prey.gameObject.activeSelf && P.statistic.Kills == 0; i++)
        {
            StepTo(prey.transform, 2);
            Action();
        }
        Assert.Equal(1, P.statistic.Kills);
        Assert.True(Count("Meat") >= 2 && Count("Hide") >= 1, "loot");
        // The kill marks the animal as despawned in the player's animal data at once; the object
        // itself goes inactive only after the 200 frames.
        Assert.False(P.animals.isNotDespawned(prey.uniqueId));
        Frames(200);
        Assert.False(prey.gameObject.activeSelf);
    }

    [Fact]
    public void J09_ALionAttacksThePlayerAndABowShootsArrows()
    {
        NewGame();
        var lion = World<AnimalObject>("Lion");
        StepTo(lion.transform, 4);
        // Ten frames give the lion time to pick the player as its target.
        Frames(10);
        Assert.Same(UserControlPerson.instance.transform, lion.GetComponent<NPCAnimalController>().TargetObject);
        // The lion's bite, as its attack animation's event calls it.
        Assert.Equal("NPCAnimalController.OnAttack done", Run("call NPCAnimalController.OnAttack"));
        // The bite takes HP from 100 to 85, so it does 15.
        Assert.Equal(85f, Stat(StatEnum.HP));
        Assert.True(Object.FindObjectOfType<MusicController>().musics[2].clips[0].audio.isPlaying);   // the battle track

        // The bow is equipped first, then the five arrows; one shot leaves 4.
        Equip("WoodBow");
        Equip("Arrow", 5);
        MyGameManager.autoTarget = false;
        var prey = World<AnimalObject>("Galimim");
        StepTo(prey.transform, 3);
        Assert.StartsWith("clicked", Run("click btnAction"));
        Run("call ShootControllerCharacter.ShootStart");
        Run("call ShootControllerCharacter.ShootEvent");
        Assert.Equal(4, Count("Arrow"));
        Frames(30);
        // The animal's hp is read from the player's animal data, by id and type, and must be below
        // its template's max_hp.
        var hit = P.animals.GetAnimal(prey.uniqueId, prey.typeId);
        Assert.True(hit.hp < hit.template.stats.max_hp);
    }

    static Survival.Interface.Game.Die.PanelDie Die => SceneController.instance.panelDie;

    [Fact]
    public void J10_HungerDrainsFoodThenHpDeathShowsThePanelAndARewardedAdResurrects()
    {
        NewGame();
        // Three seconds take food from 100 into 98 to 99.5; once food is emptied, HP starts to
        // drain.
        Run("seconds 3");
        Assert.InRange(Stat(StatEnum.FOOD), 98f, 99.5f);
        P.AddFood(-100);
        Run("seconds 3");
        Assert.InRange(Stat(StatEnum.HP), 96f, 98.5f);

        // 200 damage is more than the full 100 HP; the death panel shows and pauses the game
        // (timeScale 0).
        P.AddHP(-200);
        Assert.True(Die.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The rewarded resurrect restores HP to 100 and food to nearly full, hides the panel,
        // resumes time and counts one death.
        Assert.StartsWith("clicked", Run("click btnResurrect"));
        Frames(3);
        Assert.Equal(100f, Stat(StatEnum.HP));
        Assert.InRange(Stat(StatEnum.FOOD), 99f, 100f);
        Assert.False(Die.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, P.statistic.Deads);
    }

    [Fact]
    public void J10_MovingToBedRespawnsAtTheSpawnAndOnHardDropsWhatIsNotEquipped()
    {
        // Difficulty 1 is the hard setting this test's name refers to. The sword is the only item
        // equipped, so it is the one that stays.
        NewGame(1);
        Equip("CrystallSword");
        // Dying 30 away on each axis shows the respawn really moves the player back to within 1 of
        // the spawn.
        UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint() + new Vector3(30, 0, 30), Quaternion.identity);
        P.AddHP(-200);
        Assert.StartsWith("clicked", Run("click btnMoveToPoint"));
        Frames(3);
        Assert.Equal(100f, Stat(StatEnum.HP));
        Assert.True((UserControlPerson.instance.position - GetSpawnPoint.GetPoint()).magnitude < 1f);
        // On hard, the bag's berries and the unequipped axe are both gone after the respawn.
        Assert.Equal(0, Count("Berries"));
        Assert.Equal(0, Count("StoneAxe"));
        Assert.Equal(1, Count("CrystallSword"));
        Assert.True(SceneController.instance.panelAfterResurrect.gameObject.activeSelf);
    }

    [Fact]
    public void J10_TheHudsRefillsEatFromTheBagElseOfferARewardedVideo()
    {
        NewGame();
        // Food 100 - 60 = 40 shows the food refill button; pressing it eats one berry from the
        // bag: 40 + 5 = 45, berries 10 to 9.
        P.AddFood(-60);
        var sliders = SlidersController.Instance;
        Assert.True(sliders.FoodAddButton.activeSelf);
        Assert.StartsWith("clicked", Run("click FoodAddButton"));
        Assert.Equal(45f, Stat(StatEnum.FOOD));
        Assert.Equal(9, Count("Berries"));

        P.AddHP(-60);
        // The bag holds nothing that restores HP, so the HP refill button opens the paused video
        // offer instead; accepting it sets HP to 100 and resumes time.
        Assert.StartsWith("clicked", Run("click HPAddButton"));
        Assert.True(sliders.panelAddStat.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.StartsWith("clicked", Run("click BtnAddStatYes"));
        Frames(3);
        Assert.Equal(100f, Stat(StatEnum.HP));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J07_RunNeedsFoodAndTheCameraButtonSwitchesToFirstPerson()
    {
        NewGame();
        var player = UserControlPerson.instance;
        // With food at 0, the run button does not start running.
        P.AddFood(-100);
        Run("click BtnRun");
        Assert.False(player.isRunning);
        // First person: strafing, the first-person model shown, the third-person one hidden, and
        // the camera turned around the first-person pivot.
        Assert.StartsWith("clicked", Run("click BtnSwitchCamera"));
        Assert.True(player.m_Character.isStrafing);
        Assert.True(player.m_Character.modelFirst.activeSelf);
        Assert.False(player.m_Character.modelThird.activeSelf);
        Assert.Same(player.m_Character.CameraPaviotFirst, player.m_CameraController.rotationSpace);
    }

    [Fact]
    public void J08_AFelledTreeStaysDownAfterASaveAndALoad()
    {
        NewGame();
        var tree = World<ResourceObject>("Tree");
        for (int i = 0; i < 10 && tree.gameObject.activeSelf; i++) { Action(); Frames(40); }
        Assert.False(tree.gameObject.activeSelf);
        var save = SceneIsland.instance.saveManager;
        // Save and load are each followed by frames before the tree's state is read; slot 0 is
        // loaded back.
        save.SaveGame();
        Frames(10);
        Assert.True(save.LoadGame(0));
        Frames(10);
        Assert.False(tree.gameObject.activeSelf);
        Assert.False(P.resources.isNotDespawned(tree.uniqueId));
    }

    [Fact]
    public void J08_ABusyActionAndATargetOutOfRangeGatherNothing()
    {
        NewGame();
        // A swing at the tree (it stands several hits), and a second one before the first one's time is up: the click is
        // refused, its hit event finds no action.
        Assert.StartsWith("clicked", Run("click btnAction"));
        Run("call ShootControllerCharacter.OnAttackStart");
        Run("call ShootControllerCharacter.PlayerActionActionEvent");
        Run("call ShootControllerCharacter.OnAttackEnd");
        int wood = Count("Wood"), sticks = Count("Stick"), leaves = Count("Leaf");
        Assert.True(wood > 0 && World<ResourceObject>("Tree").gameObject.activeSelf);
        Run("click btnAction");
        Run("call ShootControllerCharacter.PlayerActionActionEvent");
        // The sum of wood, sticks and leaves catches any drop the refused swing might have added.
        Assert.Equal(wood + sticks + leaves, Count("Wood") + Count("Stick") + Count("Leaf"));
        Frames(35);
        // Walked away: the selection is dropped, the button swings at the air.
        UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint() + new Vector3(0, 0, -25), Quaternion.identity);
        Frames(5);
        Action();
        Assert.Equal(wood + sticks + leaves, Count("Wood") + Count("Stick") + Count("Leaf"));
    }

    [Fact]
    public void J09_ArmourLowersABiteAKilledAnimalComesBackAndABowWithoutArrowsDoesNotShoot()
    {
        NewGame();
        Equip("LeatherArmor");
        var lion = World<AnimalObject>("Lion");
        StepTo(lion.transform, 4);
        Frames(10);
        Run("call NPCAnimalController.OnAttack");
        // With the armour on, the same bite leaves 85.75 instead of 85: 14.25 damage, which is 95%
        // of the unarmoured 15.
        Assert.Equal(85.75f, Stat(StatEnum.HP), 2);

        // The lion killed (as the player's blows end it): it despawns, and comes back after its respawn time.
        P.AttackAnimals(lion, 1000);
        Frames(200);
        Assert.False(lion.gameObject.activeSelf);
        P.statistic.AddTime(600);
        Run("seconds 6");
        Assert.True(lion.gameObject.activeSelf);
        Assert.Equal(150, P.animals.GetAnimal(lion.uniqueId, lion.typeId).hp);

        // The bow is equipped with no arrows, so CanAttack is false and the click is a free
        // attack.
        Equip("WoodBow");
        MyGameManager.autoTarget = false;
        UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint() + new Vector3(20, 0, 20), Quaternion.identity);
        Frames(5);
        Assert.False(ShootController.instance.CanAttack());
        Assert.StartsWith("clicked", Run("click btnAction"));
        Assert.Equal(EnumInteractionAction.ATTACK_FREE, P.actionType);
    }

    [Fact]
    public void J10_DeathCountsOnceAndMovingToASetBedRespawnsThereKeepingTheBagOnEasy()
    {
        NewGame();
        Vector3 bed = GetSpawnPoint.GetPoint() + new Vector3(10, 0, 10);
        P.bedPosition = bed;
        // A second hit on the dead player must not count a second death.
        P.AddHP(-200);
        P.AddHP(-50);
        Assert.Equal(1, P.statistic.Deads);
        Assert.StartsWith("clicked", Run("click btnMoveToPoint"));
        Frames(3);
        // Only x and z are checked at the bed: the height comes from the ground there.
        Assert.Equal(bed.x, UserControlPerson.instance.position.x, 2);
        Assert.Equal(bed.z, UserControlPerson.instance.position.z, 2);
        // On the default difficulty the bag keeps all 10 berries, and the panel that hard shows
        // after a respawn stays hidden.
        Assert.Equal(10, Count("Berries"));
        Assert.Equal(100f, Stat(StatEnum.HP));
        Assert.False(SceneController.instance.panelAfterResurrect.gameObject.activeSelf);
    }

    [Fact]
    public void J10_UnderWaterOxygenRunsOutThenHpDrains()
    {
        NewGame();
        Dive();
        // Oxygen drops to about 2 after the dive; four seconds empty it and take HP into 85 to 96.
        P.AddOxygen(-98);
        Run("seconds 4");
        Assert.Equal(0f, Stat(StatEnum.OXYGEN));
        Assert.InRange(Stat(StatEnum.HP), 85f, 96f);
        // The oxygen bar's tween restarts every frame and still eases down to the empty stat.
        Assert.InRange(UnityEngine.Object.FindObjectOfType<PanelUnderwater>().OxygenSlider.fillAmount, 0f, 0.1f);
    }

    [Fact]
    public void J11_DropMakesABoxTrashAsksFirstAndEquippedItemsCannotGo()
    {
        NewGame();
        Equip("StoneAxe", 0);
        Run("click BtnInventory");
        var bag = SceneOption.instance.panelOption.GetComponentInChildren<Survival.Interface.Game.Inventory.PanelInventory>();
        Select("StoneAxe");
        // While equipped, the axe can be neither dropped nor trashed.
        Assert.False(bag.btnDrop.interactable);
        Assert.False(bag.btnTrash.interactable);
        Select("StoneAxe");

        Select("Berries");
        // Dropping takes the whole berry stack out of the bag and makes exactly one box.
        Assert.StartsWith("clicked", Run("click btnDrop"));
        Assert.Equal(0, Count("Berries"));
        Assert.Single(P.dropBox.boxs);

        // ShowPage redraws the bag so the new wood has a cell to select.
        P.AddItem("Wood", 5);
        bag.ShowPage();
        Select("Wood");
        // Trash only asks at first, and the five wood stay; the dialog's own trash button deletes
        // them.
        Assert.StartsWith("clicked", Run("click btnTrash"));
        Assert.Equal(5, Count("Wood"));
        Assert.StartsWith("clicked", Run("click PanelDeleteItem/BtnTrash"));
        Assert.Equal(0, Count("Wood"));
    }

    [Fact]
    public void J11_FiltersFastSlotsAndThePlayerTabsEquipmentSlots()
    {
        NewGame();
        Run("click BtnInventory");
        Assert.StartsWith("clicked", Run("click btnWeaponFilter"));
        // After the weapon filter, the only filled cell left is the axe.
        var shown = Object.FindObjectsOfType<Survival.Interface.Game.Inventory.PanelInventoySlotTemplate>().Where(c => c.myItem != null).Select(c => c.myItem.itemInfo.itemName).ToArray();
        Assert.Equal(new[] { "StoneAxe" }, shown);
        Run("click btnAllFilter");

        // Berries into the first quick slot, the bag closed, the HUD's quick slot eats one.
        Select("Berries");
        Assert.StartsWith("clicked", Run("click FastPanel/Slot1"));
        // The quick slot stores the berries' item object id, not a name.
        Assert.Equal(P.items.GetItemWithName("Berries").itemObjectId, P.fastItems[0]);
        SceneOption.instance.panelOption.Hide();
        Frames(15);
        P.AddFood(-50);
        // The quick slot eats one berry: 50 + 5 = 55, less what the 15 frames drained, so it lands
        // between 54.6 and 55.
        Assert.StartsWith("clicked", Run("click PanelInventoryFast/Slot1"));
        Assert.InRange(Stat(StatEnum.FOOD), 54.6f, 55f);

        // The player tab: the right-hand slot lists the axe; its row equips it, the empty row takes it off.
        Run("click BtnInventory");
        Assert.StartsWith("clicked", Run("click PanelOption/Tabs/Tab1"));
        Assert.StartsWith("clicked", Run("click EquipSlots/RightArm"));
        // The first row with an item is the axe the right-arm slot lists.
        var row = Object.FindObjectsOfType<Survival.Interface.Game.Player.PanelPlayerSlotTemplate>().First(r => r.GetItem() != null);
        Assert.StartsWith("clicked", Run("click " + UIHost.PathOf(row.transform)));
        Assert.True(P.items.GetItemWithName("StoneAxe").isEquipped);
        Assert.StartsWith("clicked", Run("click EmptySlot"));
        Assert.False(P.items.GetItemWithName("StoneAxe").isEquipped);
    }

    [Fact]
    public void J11_ATwoHandedWeaponFreesBothHandsAndAOneHandedOneTakesItsPlace()
    {
        NewGame();
        Equip("StoneAxe", 0);
        Equip("Torch");
        // The two-handed pike goes into BothArm and empties both hands, taking off the axe and the
        // torch; attack reads 12.
        Equip("StonePike");
        Assert.Same(P.items.GetItemWithName("StonePike"), P.items.GetItemInSlot(EquipedSlot.BothArm));
        Assert.Null(P.items.GetItemInSlot(EquipedSlot.RightArm));
        Assert.Null(P.items.GetItemInSlot(EquipedSlot.LeftArm));
        Assert.Equal(12f, Stat(StatEnum.ATTACK));
        // Equipping the one-handed axe again empties BothArm, and attack reads 5.
        Equip("StoneAxe", 0);
        Assert.Null(P.items.GetItemInSlot(EquipedSlot.BothArm));
        Assert.Equal(5f, Stat(StatEnum.ATTACK));
    }
}
