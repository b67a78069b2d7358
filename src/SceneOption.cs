/*
 * Static holder for the option, settings, inventory, craft, shop and pet panels. Awake initialises
 * the option panel, the gold shop and the settings. While the component is enabled it listens for
 * EventUILoaded, whose handler starts the sales checker.
 */
using UnityEngine;
using Survival.Interface.Game;
using Survival.Interface.Game.Settings;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Pet;
using Survival.Interface.Game.Shop;

public class SceneOption : MonoBehaviour
{
    public static SceneOption instance;
    public PanelOption panelOption;
    public PanelSettings panelSettings;
    public PanelInventory panelInventory;
    public PanelCraft panelCraft;
    public PanelShop panelShop;
    public PanelPet panelPet;



    /// <summary>
    /// Once the UI has loaded, starts the sales checker (its sale and the 3 s check).
    /// </summary>
    private void GetRef(EventUILoaded arg)
    {
        Survival.Interface.Game.Sales.SalesChecker.Instance.Init();
    }


    void Awake()
    {
        instance = this;

        panelOption.Init();
        panelShop.shopGold.Init();
        panelSettings.Init();
    }

    /// <summary>
    /// Paired with OnEnable, so the sales checker is started only by UI loads that happen while the
    /// component is enabled.
    /// </summary>
    private void OnDisable()
    {
        Events.instance.RemoveListener<EventUILoaded>(GetRef);
    }

    private void OnEnable()
    {
        Events.instance.AddListener<EventUILoaded>(GetRef);
    }
}
