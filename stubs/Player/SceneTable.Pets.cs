// The scene table's pet tab (SceneOption's PanelPet): the row template of the tameable animals and the selected one's
// page (PanelPetTame), with the buttons and the colour-tile template the inspector gives it.
using Survival.Interface.Game.Pet;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void PetPanel(GameObject pets)
    {
        var row = pets.Add("RowTemplate", typeof(Image), typeof(Button), typeof(PanelPetTemplate)).Inactive();
        UIHost.AddPersistentListener(row.GetComponent<Button>().onClick, (UnityAction)row.GetComponent<PanelPetTemplate>().Click);
        var page = pets.Add("PanelPetTame", typeof(PanelPetTame));
        // Taming or reviving (eggs), shown for an untamed or dead pet; colours, buy colour, call and dismiss for a living one.
        var buy = page.Add("panelBuy");
        var eggs = buy.Add("PanelPetTameBuy", typeof(PanelPetTameBuy));
        var revive = buy.Add("ResPanel", typeof(PanelPetResTimerPanel)).Inactive();
        var colors = page.Add("panelColor");
        var tile = colors.Add("ColorTemplate", typeof(Image), typeof(Button), typeof(PanelPetTameColor)).Inactive();
        UIHost.AddPersistentListener(tile.GetComponent<Button>().onClick, (UnityAction)tile.GetComponent<PanelPetTameColor>().Click);
        var tiles = colors.Add("Colors", typeof(HorizontalLayoutGroup));
        // The animal's DinoBase texts, over the page, with its close button.
        var info = page.Add("PanelPetInfo", typeof(PanelPetInfo)).Inactive().GetComponent<PanelPetInfo>();
        Btn(info.gameObject, "BtnClose", info.Hide);
        page.Set<PanelPetTame>(t =>
        {
            t.panelPetInfo = info;
            t.panelBuy = buy;
            t.panelPetTameBuy = eggs.GetComponent<PanelPetTameBuy>();
            t.ResPanel = revive.GetComponent<PanelPetResTimerPanel>();
            t.panelColor = colors;
            t.panelTemplateRectTransform = (RectTransform)tile.transform;
            t.panelContentRectTransform = (RectTransform)tiles.transform;
            t.TameButton = Btn(buy, "TameButton", t.BtnBuyClick);
            t.btnBuyColor = Btn(colors, "btnBuyColor", t.BtnBuyColor).gameObject;
            t.CallButton = Btn(colors, "btnSelectPet", t.BtnSelectPet);
            t.btnSelectPet = t.CallButton.gameObject;
            t.btnUnSelectPet = Btn(colors, "btnUnSelectPet", t.BtnDeselectPet).gameObject;
            t.InfoButton = Btn(page, "InfoButton", t.ShowInfo);
        });
        pets.Set<PanelPet>(p =>
        {
            p.panelPetTame = page.GetComponent<PanelPetTame>();
            p.panelTemplateRectTransform = (RectTransform)row.transform;
        });
    }

    static Button Btn(GameObject parent, string name, UnityAction click)
    {
        var b = parent.Add(name, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }

    // The HUD's pet controls: PanelInteractionTame, on while playing (its buttons turn interactable while a pet is out and
    // near) with the saddle button (the HUD's MountButton), the pet mode and feed buttons; PanelInteractionRide, the ride
    // controls, shown while riding in place of the player's own action and jump buttons.
    static void PetControls(GameObject hud)
    {
        Button Hud(string name) => hud.transform.Find(name).GetComponent<Button>();
        var tame = hud.Add("PanelInteractionTame", typeof(PanelInteractionTame)).GetComponent<PanelInteractionTame>();
        var ride = hud.Add("PanelInteractionRide", typeof(PanelInteractionRide)).Inactive().GetComponent<PanelInteractionRide>();
        tame.btnSaddle = Hud("MountButton");
        tame.btnSaddle.onClick.AddListener(tame.BtnSaddleClick);
        tame.btnSwichPetType = Btn(tame.gameObject, "btnSwichPetType", tame.BtnSwithPetTypeClick);
        tame.btnNursePet = Btn(tame.gameObject, "btnNursePet", tame.AddPetHPButton);
        tame.spritePetType = Sprites(3).ToArray();
        tame.objPlayer = new[] { hud.GetComponentInChildren<PanelInteraction>(true).gameObject, Hud("BtnJump").gameObject };
        tame.objPlayerSwim = new GameObject[0];
        tame.objRide = new[] { ride.gameObject };
        ride.btnUnSaddle = Btn(ride.gameObject, "btnUnSaddle", tame.BtnUnSaddleClick);
        ride.btnAction = Btn(ride.gameObject, "btnAction", ride.BtnActionClick);
    }
}
