// The menu's screens, save slots and pixel offer, and the settings page, as their scenes hold them (called from
// SceneTable.cs): each slot's button calls its ClickSlot and a load slot's cloud button its LoadFromCloud, as their
// inspector wiring does (a load slot's image shows the cloud save's icon); the reward panel that the pixel offer shows
// (RewardPanel.Instance while no island is loaded); the settings page's controls, each calling its handler on a change,
// its buttons, and its language icons, one sprite a language of Localization's table, named as the table names it.
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Settings;
using Survival.Interface.Menu;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The menu's screens: the choice of the game type (normal or pixel) and, for each type, continue, load, new game and
    // back to the choice; the privacy-policy button (shown on the choice, in the EU); the new-game and load panels' buttons.
    static void MenuScreens(GameObject menuGo, PanelNewGame newGame, PanelLoad load)
    {
        var menu = menuGo.GetComponent<PanelMenu>();
        var select = menuGo.Add("SelectType");
        menuGo.Field<PanelMenu>("SelectType", select);
        CallBtn(select, "btnNormalType", menu.ChooseNormalType);
        CallBtn(select, "btnPixelType", menu.ChoosePixelType);
        foreach (var type in new[] { "Normal", "Pixel" })
        {
            var screen = menuGo.Add(type + "Type");
            menuGo.Field<PanelMenu>(type + "Type", screen);
            var play = CallBtn(screen, "btn" + type + "Continue", menu.StartGame);
            menuGo.Field<PanelMenu>("btn" + type + "Continue", play.GetComponent<Button>());
            menuGo.Field<PanelMenu>("text" + type + "Continue", play.Add("text" + type + "Continue", typeof(Text)).GetComponent<Text>());
            var loadBtn = CallBtn(screen, "btn" + type + "Load", load.Show);
            menuGo.Field<PanelMenu>("btn" + type + "Load", loadBtn.GetComponent<Button>());
            CallBtn(screen, "btn" + type + "NewGame", newGame.Show);
            CallBtn(screen, "btn" + type + "Back", menu.ResetType);
        }
        menuGo.Field<PanelMenu>("PRIVACY_POLICY", CallBtn(menuGo, "PRIVACY_POLICY", menu.PRIVACYPOLICYOpen));

        // The new-game panel's windows: overwrite a saved slot, the difficulty, the tutorial; each panel's close button.
        var ng = newGame.gameObject;
        newGame.panelAccept = ng.Add("panelAccept", typeof(Image));
        CallBtn(newGame.panelAccept, "BtnOverwrite", newGame.CreateNewGame);
        CallBtn(newGame.panelAccept, "BtnKeep", newGame.PanelAcceptHide);
        newGame.DiffWindow = ng.Add("DiffWindow", typeof(Image));
        CallBtn(newGame.DiffWindow, "BtnEasy", () => newGame.SetDifficult((int)Difficult.EASY));
        CallBtn(newGame.DiffWindow, "BtnHard", () => newGame.SetDifficult((int)Difficult.HARD));
        CallBtn(newGame.DiffWindow, "BtnBack", newGame.SetDifficultClose);
        newGame.TutorialWindow = ng.Add("TutorialWindow", typeof(Image));
        CallBtn(newGame.TutorialWindow, "BtnTutorialYes", newGame.YesTutorial);
        CallBtn(newGame.TutorialWindow, "BtnTutorialNo", newGame.NoTutorial);
        CallBtn(ng, "BtnClose", newGame.Hide);
        CallBtn(load.gameObject, "BtnClose", load.Hide);
    }

    static void MenuSaves(GameObject canvas, PanelMenuSlot[] newGameSlots, PanelLoadSlot[] loadSlots)
    {
        foreach (var slot in newGameSlots) slot.GetComponent<Button>().onClick.AddListener(slot.ClickSlot);
        foreach (var slot in loadSlots)
        {
            slot.GetComponent<Button>().onClick.AddListener(slot.ClickSlot);
            slot.textNotEnable = slot.gameObject.Add("textNotEnable", typeof(Text)).GetComponent<Text>();
            slot.textNotEnable.text = "空存档";
            slot.btnCloudLoad = slot.gameObject.Add("btnCloudLoad", typeof(Image), typeof(Button));
            slot.btnCloudLoad.GetComponent<Button>().onClick.AddListener(slot.LoadFromCloud);
            slot.imageCloudIcon = slot.gameObject.Add("imageCloudIcon", typeof(Image)).GetComponent<Image>();
        }
        var reward = canvas.Add("RewardPanel", typeof(RewardPanel)).Inactive().GetComponent<RewardPanel>();
        var offer = canvas.transform.Find("PixelOffer").gameObject.Field<MenuOffer>("rewardPanel", reward);
        CallBtn(offer, "BtnBuy", offer.GetComponent<MenuOffer>().BuyOffer);
        CallBtn(offer, "BtnClose", offer.GetComponent<MenuOffer>().CloseOffer);
    }

    static void SettingsPage(GameObject page)
    {
        var p = page.GetComponent<PanelSettings>();
        Slider Slide(string name, UnityAction changed)
        {
            var s = page.Add(name, typeof(Slider)).GetComponent<Slider>();
            s.onValueChanged.AddListener(_ => changed());
            return s;
        }
        Toggle Tick(string name, UnityAction changed)
        {
            var t = page.Add(name, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            t.onValueChanged.AddListener(_ => changed());
            return t;
        }
        p.sliderSound = Slide("sliderSound", p.SliderSound);
        p.sliderMusic = Slide("sliderMusic", p.SliderMusic);
        p.sliderSensitivity = Slide("sliderSensitivity", p.SliderSensitivity);
        p.sliderAutoDistance = Slide("sliderAutoDistance", p.SliderAutoDistance);
        p.toggleFog = Tick("toggleFog", p.ToggleFog);
        p.toggleAutoTarget = Tick("toggleAutoTarget", p.ToggleAutoTarget);
        p.toggleAutoDistance = Tick("toggleAutoDistance", p.ToggleAutoDistance);
        p.dropdownQuality = page.Add("dropdownQuality", typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
        p.dropdownQuality.onValueChanged.AddListener(_ => p.DropdownQuality());
        p.toggleCloud = Tick("toggleCloud", p.ToggleCloud);
        // The language button shows the current language's icon; the links, the bed, save and exit.
        p.imglang = CallBtn(page, "BtnLanguage", p.SwitchLang).GetComponent<Image>();
        CallBtn(page, "BtnVK", p.FollowVK);
        CallBtn(page, "BtnFacebook", p.FollowFB);
        CallBtn(page, "BtnMoveToBed", p.MoveToBed);
        CallBtn(page, "BtnSaveAndExit", p.SaveAndExit);
        p.langLocaliz = new[] { LangSprite("CH"), LangSprite("EN") };
    }

    static Sprite LangSprite(string name)
    {
        var sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
