/*
 * Scene-wide holder for the game UI panels, reached through the static instance set in Awake;
 * SaveManager uses it to drive panels. Awake initialises the die, chest, loot and save-position
 * panels. While the component is enabled it listens for EventUILoaded and then wires the offer
 * button to open the offer panel on its own canvas.
 */
using UnityEngine;

public class SceneController : MonoBehaviour
{
    public static SceneController instance;

    public PanelOnPointerEvent panelOnPointerEvent;  
    public PanelController panelController;
    public Survival.Interface.Game.Inventory.PanelInventoryFast panelInventoryFast;
    public PanelInteraction panelInteraction;
    public PanelInteractionTame panelInteractionTame;
    public PanelInteractionRide panelInteractionRide;

    public BuildScript                          buildScript;
    public Survival.Interface.Game.Building.PanelBuilding panelBuilding;
    public Survival.Interface.Game.AfterResurrect.PanelAfterResurrect panelAfterResurrect;
    public Survival.Interface.Game.Die.PanelDie panelDie;
    public Survival.Interface.Game.PlayerChest.PanelPlayerChest panelPlayerChest;
    public PanelLoot                            panelLoot;
    public PanelSavePosition                    panelSavePosition;
    public TargetUI                             targetUI;
    public UnityEngine.UI.Button OfferButton;
    public GameObject OfferButtonIndicatorObject;
    public GameObject NewsButtonIndicator;
    public PanelUnderwater UnderwaterPanel;
    public Transform CraftButtonTransform;
    public Transform DinoButtonTransform;



    public TutorialObjectStruct tutorialObject;


   
    /// <summary>
    /// Switches to the canvas at the root of the offer panel first, then shows the panel from the
    /// switch callback.
    /// </summary>
    private void GetRef(EventUILoaded arg)
    {
        OfferButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
        {
            CanvasSwitcher.SwitchOnCanvas(Survival.Interface.Game.Offer.SceneOffer.Instance.PanelOffer.transform.root.GetComponent<Canvas>(), new System.Action(() =>
            {
                Survival.Interface.Game.Offer.SceneOffer.Instance.PanelOffer.Show();
            }));
        }));
    }

    void Awake()
    {
        instance = this;

        panelDie.Init();
        panelPlayerChest.Init();

        panelLoot.Init();
        panelSavePosition.Init();
    }

    /// <summary>
    /// Paired with OnEnable, so the listener is registered only while the component is enabled.
    /// </summary>
    private void OnDisable()
    {
        Events.instance.RemoveListener<EventUILoaded>(GetRef);
    }
    private void OnEnable()
    {
        Events.instance.AddListener<EventUILoaded>(GetRef);
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

}
