// The menu's save slots and pixel offer, and the settings page, as their scenes hold them (called from SceneTable.cs):
// each slot's button calls its ClickSlot and a load slot's cloud button its LoadFromCloud, as their inspector wiring does;
// the reward panel that the pixel offer shows (RewardPanel.Instance while no island is loaded); the settings page's
// language icons, one sprite a language of Localization's table, named as the table names it.
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Settings;
using Survival.Interface.Menu;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void MenuSaves(GameObject canvas, PanelMenuSlot[] newGameSlots, PanelLoadSlot[] loadSlots)
    {
        foreach (var slot in newGameSlots) slot.GetComponent<Button>().onClick.AddListener(slot.ClickSlot);
        foreach (var slot in loadSlots)
        {
            slot.GetComponent<Button>().onClick.AddListener(slot.ClickSlot);
            slot.btnCloudLoad = slot.gameObject.Add("btnCloudLoad", typeof(Image), typeof(Button));
            slot.btnCloudLoad.GetComponent<Button>().onClick.AddListener(slot.LoadFromCloud);
        }
        var reward = canvas.Add("RewardPanel", typeof(RewardPanel)).Inactive().GetComponent<RewardPanel>();
        canvas.transform.Find("PixelOffer").gameObject.Field<MenuOffer>("rewardPanel", reward);
    }

    static void SettingsPage(GameObject page)
    {
        page.Set<PanelSettings>(p => p.langLocaliz = new[] { LangSprite("CH"), LangSprite("EN") });
    }

    static Sprite LangSprite(string name)
    {
        var sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
