using System.Linq;
using Survival.Interface.Game.Pet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PetTests : GameTest
{
    static PlayerPetCollection Pets => MyPlayer.instance.petCollection;
    static PlayerPet Pet => MyPlayer.instance.pet;
    static PanelPet Panel => SceneOption.instance.panelPet;
    static PanelPetTame Page => Panel.panelPetTame;
    static TameManager Tamer => SceneIsland.instance.tameManager;
    static int Eggs(string egg) => MyPlayer.instance.items.GetItemCountByTemplateId(egg);

    static void Click(string nameOrPath) => Assert.StartsWith("clicked", Run("click " + nameOrPath));
    static void Click(Component c) => Click(UIHost.PathOf(c.transform));

    // A new game on the first slot without the tutorial, as the menu's buttons start it, the offers window closed.
    void NewGame()
    {
        BootToMenu();
        Run("call PanelNewGameSlot.ClickSlot");
        Run("call PanelNewGame.SetDifficult 0");
        Run("call PanelNewGame.NoTutorial");
        Frames(90);
        Run("call PanelOfferBuy.Hide");
        Frames(20);
    }

    // The HUD's dino button opens the pet tab; a click on the animal's row selects it.
    static void OpenPet(string name)
    {
        Click("DinoButton");
        Click(Panel.GetDinoTransform(name));
        Assert.Equal(Localization.GetText("#" + name), Page.txtName.text);
    }

    // Tames the animal with the eggs it needs, as a roulette or a quest gives them.
    static void Tame(string name)
    {
        OpenPet(name);
        var npc = ParseObjects.instance.npcs.GetTemplateByName(name);
        MyPlayer.instance.AddItem(npc.tame.item, npc.tame.count);
        Click(Page.TameButton);
        Assert.True(Pets.isTame(name));
    }

    static void Call(string name)
    {
        Tame(name);
        Click(Page.CallButton);
        Frames(2);
        Assert.NotNull(Tamer.petController);
    }

    [Fact]
    public void J18_PetPanelListsTameablesTamingSpendsEggsThePetIsCalledAndDismissed()
    {
        NewGame();
        // A template without a tame element (a wild animal) is not listed.
        var npcs = ParseObjects.instance.npcs;
        npcs.NPCs = npcs.NPCs.Append(new NPCTemplate { npc_id = 1, name = "Wild" }).ToArray();
        OpenPet("Galimim");
        var names = Panel.GetComponentsInChildren<PanelPetTemplate>().Select(r => r.npc.name).ToArray();
        Assert.Equal(new[] { "Litopterna", "Lion", "Galimim", "Pteranodon", "Mosasaurus" }, names);
        Assert.Equal("0/1", Page.panelPetTameBuy.textCount.text);

        MyPlayer.instance.AddItem("GalimimEgg", 2);
        Click(Page.TameButton);
        Assert.Equal(1, Eggs("GalimimEgg"));
        Assert.True(Pets.isTame("Galimim"));
        Assert.Equal(200f, Pets.GetHP("Galimim"));
        Assert.True(Page.panelColor.activeSelf);
        Assert.False(Page.panelBuy.activeSelf);

        // Called, it comes out beside the player as the pet; dismissed, it goes back and keeps its HP.
        Click(Page.CallButton);
        Assert.Equal(1007, Pet.id);
        Assert.True(Tamer.Pet.activeInHierarchy);
        Assert.Equal("PlayerPet", Tamer.Pet.tag);
        Click(Page.btnUnSelectPet.GetComponent<Button>());
        Assert.False(Pet.IsInit);
        Assert.Null(Tamer.Pet);
        Assert.True(Page.btnSelectPet.activeSelf);
        Assert.Equal(200f, Pets.GetHP("Galimim"));
    }

    static PetTimerChecker Checker => UnityEngine.Object.FindObjectOfType<PetTimerChecker>();
    // The slot's resurrection timer of the pet (a new game started after another may hold one of the earlier game's pet).
    static PetRessurectionTimer Timer(string name) => Checker.Timers.Timers[SaveController.CurrentSlot].SingleOrDefault(t => t.DinoName == name);

    // The game's clock is one for the process: after a test without a time server it waits to ask again, so a fresh one asks now.
    static void WaitForNetworkTime()
    {
        if (!MyNetworkTime.Instance.isNetworkTime)
            typeof(MyNetworkTime).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        for (int i = 0; i < 100 && !MyNetworkTime.Instance.isNetworkTime; i++) System.Threading.Thread.Sleep(50);
        Assert.True(MyNetworkTime.Instance.isNetworkTime);
        // A second for the game's checks that run each second (offers) to see it.
        Frames(31);
    }

    [Fact]
    public void TooFewEggsOpenTheAnimalsSourceAndSpendNothing()
    {
        NewGame();
        WaitForNetworkTime();
        // The lion comes from the gold roulette: two of its three eggs are not enough.
        OpenPet("Lion");
        MyPlayer.instance.AddItem("LionEgg", 2);
        Click(Page.TameButton);
        Assert.Equal(2, Eggs("LionEgg"));
        Assert.False(Pets.isTame("Lion"));
        Frames(5);
        var roulette = SceneRoulette.instance.panelRoulette;
        Assert.True(roulette.gameObject.activeInHierarchy);
        Assert.False(SceneController.instance.gameObject.activeSelf);
        // Its close button goes back to the pet tab.
        Run("call PanelRoulette.Hide");
        Frames(2);
        // The pteranodon comes from the offers: their window opens while offers run on network time.
        Assert.True(Panel.gameObject.activeInHierarchy);
        Assert.True(Survival.Interface.Game.Offer.OfferChecker.Instance.HasOffers.Value);
        OpenPet("Pteranodon");
        Click(Page.TameButton);
        Assert.False(Pets.isTame("Pteranodon"));
        Frames(5);
        Assert.True(Survival.Interface.Game.Offer.SceneOffer.Instance.PanelOffer.transform.parent.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ColourIsBoughtForItsGoldOnlyAndThePetIsCalledInIt()
    {
        NewGame();
        Tame("Galimim");
        var tiles = Page.panelContentRectTransform.GetComponentsInChildren<PanelPetTameColor>();
        Assert.Equal(new[] { false, true, true }, tiles.Select(t => t.textCost.gameObject.activeSelf));
        Balance.golds = 150;
        // Blue costs 200: nothing is spent, the tip shows.
        Click(tiles[2]);
        Click(Page.btnBuyColor.GetComponent<Button>());
        Assert.Equal(150, Balance.golds);
        Assert.False(Pets.isBuyColor("Galimim", NPCColorEnum.BLUE));
        Frames(15);
        Assert.Equal(Vector3.one, Page.m_CoinNotEnough.transform.localScale);
        // Red costs 100.
        Click(tiles[1]);
        Assert.Equal("100", tiles[1].textCost.text);
        Assert.True(Page.btnBuyColor.activeSelf);
        Assert.False(Page.btnSelectPet.activeSelf);
        Click(Page.btnBuyColor.GetComponent<Button>());
        Assert.Equal(50, Balance.golds);
        Assert.True(Pets.isBuyColor("Galimim", NPCColorEnum.RED));
        Assert.False(tiles[1].textCost.gameObject.activeSelf);
        Click(Page.CallButton);
        Assert.Equal(NPCColorEnum.RED, Pet.color);
        Assert.True(Page.btnUnSelectPet.activeSelf);
    }

    [Fact]
    public void DeadPetRevivesWhenItsNetworkTimerEndsOrAtOnceForEggs()
    {
        NewGame();
        WaitForNetworkTime();
        Call("Galimim");
        Pet.AddHP(-1000);
        Assert.False(Pet.IsInit);
        Assert.Equal(0f, Pets.GetHP("Galimim"));
        var timer = Timer("Galimim");
        Assert.InRange((timer.EndTime - MyNetworkTime.Instance.GetTimeUTC()).TotalSeconds, 595, 600);
        OpenPet("Galimim");
        Assert.True(Page.panelBuy.activeSelf);
        Assert.True(Page.ResPanel.gameObject.activeSelf);
        Assert.Matches("^00:(10:00|09:5[0-9])$", Page.ResPanel.TimerText.text);
        Assert.Equal("0/1", Page.panelPetTameBuy.textCount.text);
        Frames(60);
        Assert.Equal(0f, Pets.GetHP("Galimim"));
        // Another animal's page stops the countdown (its panel would start a new timer for a pet without one).
        Click(Panel.GetDinoTransform("Litopterna"));
        Assert.False(Page.ResPanel.gameObject.activeSelf);
        // Ten minutes later by the network clock the checker revives it.
        timer.EndTime = MyNetworkTime.Instance.GetTimeUTC().AddSeconds(-1);
        Frames(31);
        Assert.Equal(200f, Pets.GetHP("Galimim"));
        Assert.Null(Timer("Galimim"));

        // Killed again, an egg revives it at once and drops its timer.
        Click(Panel.GetDinoTransform("Galimim"));
        Click(Page.CallButton);
        Pet.AddHP(-1000);
        Assert.NotNull(Timer("Galimim"));
        MyPlayer.instance.AddItem("GalimimEgg", 1);
        Click(Panel.GetDinoTransform("Galimim"));
        Click(Page.TameButton);
        Assert.Equal(0, Eggs("GalimimEgg"));
        Assert.Equal(200f, Pets.GetHP("Galimim"));
        Assert.False(Page.ResPanel.gameObject.activeSelf);
        Assert.Null(Timer("Galimim"));
        Assert.True(Page.btnSelectPet.activeSelf);
    }

    [Fact]
    public void WithoutNetworkTimeAnEggStillRevivesADeadPet()
    {
        BootToMenu();
        Services.Install(null, "off");   // as the Player's --ntp off
        typeof(MyNetworkTime).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Run("call PanelNewGameSlot.ClickSlot");
        Run("call PanelNewGame.SetDifficult 0");
        Run("call PanelNewGame.NoTutorial");
        Frames(110);
        Assert.False(MyNetworkTime.Instance.isNetworkTime);
        Call("Galimim");
        Pet.AddHP(-1000);
        MyPlayer.instance.AddItem("GalimimEgg", 1);
        Click(Panel.GetDinoTransform("Galimim"));
        Click(Page.TameButton);
        Assert.Equal(0, Eggs("GalimimEgg"));
        Assert.Equal(200f, Pets.GetHP("Galimim"));
        Assert.True(Page.btnSelectPet.activeSelf);
    }

    [Fact]
    public void InfoPanelShowsTheDinoBaseTextsOfTheFirstAndLastAnimal()
    {
        NewGame();
        // The last animal of the CSV, and the first.
        OpenPet("Mosasaurus");
        Click(Page.InfoButton);
        var info = Page.panelPetInfo;
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal("15米", info.textLenght.text);
        Assert.Equal("15吨", info.textWeight.text);
        Assert.Equal("海洋中的巨型掠食者，可以在水下骑乘。", info.textInfo.text);
        Click(Panel.GetDinoTransform("Litopterna"));
        Assert.False(info.gameObject.activeSelf);
        Click(Page.InfoButton);
        Assert.Equal("约700万年前", info.textTimeExistence.text);
        Assert.Equal("0.8米", info.textHeight.text);
    }

    static Button MountButton => SceneController.instance.tutorialObject.MountButton.GetComponent<Button>();
    static PanelInteractionRide Ride => SceneController.instance.panelInteractionRide;

    // Calls the pet, closes the menu and lets the HUD see it near.
    void RideReady(string name)
    {
        NewGame();
        Call(name);
        Run("call PanelOption.Hide");
        Frames(20);
        Assert.True(MountButton.interactable);
    }

    [Fact]
    public void J19_PetModeSwitchesSaddlingMountsThePlayerAndUnsaddlingDismounts()
    {
        RideReady("Galimim");
        // The mode button cycles guard, indifferent, aggressive.
        var mode = SceneController.instance.panelInteractionTame.btnSwichPetType;
        Assert.Equal(PlayerPetType.GUARD, Pet.type);
        Click(mode);
        Assert.Equal(PlayerPetType.INDIFFERENT, Pet.type);
        Assert.Same(SceneController.instance.panelInteractionTame.spritePetType[1], mode.GetComponent<Image>().sprite);
        Click("MountButton");
        Assert.True(Pet.isRiding);
        Assert.Same(Tamer.petController.componentManager.ridePositions, UserControlPerson.instance.transform.parent);
        Assert.True(Ride.gameObject.activeInHierarchy);
        Assert.False(SceneController.instance.tutorialObject.BtnAction.activeSelf);
        // The first saddle asks for a rating.
        Assert.True(PanelRateUs.RateUsDinoSaddle);
        Assert.True(SceneOther.instance.panelRateUs.gameObject.activeSelf);

        Click(Ride.btnUnSaddle);
        Assert.False(Pet.isRiding);
        Assert.Null(UserControlPerson.instance.transform.parent);
        Assert.False(Ride.gameObject.activeInHierarchy);
        Assert.True(SceneController.instance.tutorialObject.BtnAction.activeSelf);
        // Only the first saddle asks.
        Click("panelRateUs/BtnClose");
        Click("MountButton");
        Assert.True(Pet.isRiding);
        Assert.False(SceneOther.instance.panelRateUs.gameObject.activeSelf);
    }

    [Fact]
    public void FeedingRaisesThePetsHPOnlyWithFood()
    {
        RideReady("Galimim");
        var nurse = SceneController.instance.panelInteractionTame.btnNursePet;
        Pet.AddHP(-100);
        Frames(20);
        Assert.False(nurse.interactable);
        MyPlayer.instance.AddItem("CookedMeat", 2);
        Frames(20);
        Assert.True(nurse.interactable);
        Click(nurse);
        // Cooked meat heals 10 HP and 30 food, both go to the pet.
        Assert.Equal(140f, Pet.HP);
        Assert.Equal(140f, Pets.GetHP("Galimim"));
        Assert.Equal(1, Eggs("CookedMeat"));
    }

    [Fact]
    public void RiddenFlyerRisesWithTheRidePanelsUpButtonAndCannotDismountInFlight()
    {
        RideReady("Pteranodon");
        Click("MountButton");
        Frames(5);
        Assert.True(Ride.btnMoveUp.activeSelf);
        float y = Tamer.Pet.transform.position.y;
        Run("call PanelInteractionRide.BtnMoveUpPointerDown");
        Frames(30);
        Run("call PanelInteractionRide.BtnMovePointerUp");
        Assert.True(Tamer.petController.isFly);
        Assert.True(Tamer.Pet.transform.position.y > y + 1);
        Frames(5);
        // No dismounting in flight.
        Assert.False(Ride.btnUnSaddle.interactable);
    }

    [Fact]
    public void RidePanelsAttackMakesThePetBiteItsAutoTarget()
    {
        RideReady("Galimim");
        Click("MountButton");
        Run("call PanelRateUs.HidePanel");
        var pet = Tamer.Pet.transform;
        // A wild lion beside the pet, spawned as the world's cells spawn their animals.
        var lion = PullObjects.Get("Lion");
        lion.transform.position = pet.position + pet.forward * 2;
        lion.GetComponent<AnimalComponentManager>().SetNPC();
        var animal = lion.GetComponent<AnimalObject>();
        animal.uniqueId = 990001;
        animal.Show();
        Frames(10);
        Assert.Same(lion.transform, Tamer.petController.TargetObject);

        // The action button attacks; the attack's animation events start the ride panel's cooldown, then bite.
        Click(Ride.btnAction);
        Assert.Equal("PetController.OnAttackStart done", Run("call PetController.OnAttackStart"));
        Assert.True(Tamer.petController.isBusy);
        Assert.Equal(1f, Ride.imgActionCD.fillAmount);
        Run("call PetController.OnAttack");
        Assert.Equal(150 - 10, MyPlayer.instance.animals.GetAnimal(animal.uniqueId, animal.typeId).hp);
    }

    [Fact]
    public void RiddenSwimmerIsCalledAtSeaAndDivesWithTheRidePanelsDownButton()
    {
        NewGame();
        // A swimmer is not called on land.
        Tame("Mosasaurus");
        Click(Page.CallButton);
        Assert.False(Pet.IsInit);
        // Out at sea, swimming at its surface (13 under the water line), it is.
        Run("call PanelOption.Hide");
        var sea = GameObject.Find("Sea").transform.position;
        UserControlPerson.instance.SetPosition(new Vector3(sea.x, sea.y - 13.5f, sea.z), Quaternion.identity);
        Frames(5);
        Assert.True(UserControlPerson.instance.m_Character.onWater);
        Click("DinoButton");
        Click(Panel.GetDinoTransform("Mosasaurus"));
        Click(Page.CallButton);
        Assert.Equal(1021, Pet.id);
        Run("call PanelOption.Hide");
        Frames(20);
        Click("MountButton");
        Run("call PanelRateUs.HidePanel");
        Frames(5);
        // Ridden under water, the up and down buttons show; down takes it deeper.
        Assert.True(Tamer.petController.inWater);
        Assert.True(Ride.btnMoveUp.activeSelf);
        Assert.True(Ride.btnMoveDown.activeSelf);
        float y = Tamer.Pet.transform.position.y;
        Run("call PanelInteractionRide.BtnMoveDownPointerDown");
        Frames(10);
        Run("call PanelInteractionRide.BtnMovePointerUp");
        Assert.True(Tamer.Pet.transform.position.y < y - 2, Tamer.Pet.transform.position.y + " " + y);
        Assert.True(Tamer.petController.inWater);
    }
}
