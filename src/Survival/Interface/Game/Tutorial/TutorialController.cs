/*
 * Runs a step-by-step guided walkthrough of the game UI. There is one main sequence plus apple,
 * energy, rope, bonfire, hunt and dino quest sequences, each stored as an enum on
 * MyPlayer.instance.tutorial. Each SetXxxStep method ignores requests that do not move forward
 * unless CanBreakStep is set. Otherwise it stores the step, loads localized text and reports the
 * step to Analytics. It then stops this component's coroutines and arranges the Back frame, hand,
 * prompts, tweens and locked controls for that step. The NextStepXxx methods first call
 * ResetStepValues to tear the old step down, then request the next enum value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Survival.Obritra;
using Survival.Interface.Game.Offer;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Tutorial
{
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Frame that UpdateBack moves and resizes for each step. Positions and heights are given
        /// for a reference aspect and rescaled to the real panel at run time.
        /// </summary>
        public RectTransform Back;
        /// <summary>
        /// Pointer that UpdateHand rotates, places and tweens between a point and an offset.
        /// </summary>
        public HandTween Hand;
        /// <summary>
        /// Full and small message panels, used by steps that hide TextBack and show their localized
        /// text in a panel instead.
        /// </summary>
        public TutorialMessagePanel MessagePanel;
        public TutorialMessagePanel SmallMessagePanel;
        /// <summary>
        /// TextBack with Description is the main prompt, moved by UpdateTextPosition. TextBackNext
        /// with DescriptionNext is a second prompt that quest steps show and hide through
        /// UpdateTextNextPosition, Show and Hide.
        /// </summary>
        public GameObject TextBack;
        public TutorialNextStepPanel TextBackNext;
        public Button TextBackButton;
        public Text Description;
        public Text DescriptionNext;
        /// <summary>
        /// GlowEffectGameObject is a template: GlowEffect reconfigures and repositions it, but only
        /// its clones are shown. GradientEffectGameObject is a single object moved onto one target
        /// at a time.
        /// </summary>
        public GameObject ShineEffectGameObject;
        public GameObject GradientEffectGameObject;
        public GameObject GlowEffectGameObject;
        /// <summary>
        /// Sprites, colours and the two materials below are picked per GlowTarget in GlowEffect's
        /// switch.
        /// </summary>
        public Sprite SmallGlowSprite;
        public Sprite BigGlowSprite;
        public Sprite SlotGlowSprite;
        public Sprite AxeGlowSprite;
        public Sprite AppleGlowSprite;
        public Sprite RopeGlowSprite;
        public Sprite MenuSlotGlowSprite;

        public GameObject AxeTarget;
        public Color GlowTabColor;
        public Color GlowAxeSlotColor;
        public Color GlowFastSlotColor;
        public Material GlowMaterial;
        public Material GlowFastSlotMaterial;
        /// <summary>
        /// Progress bar and label shown only in the CutTree step and driven by UpdateGoalSlider.
        /// </summary>
        public Slider GoalSlider;
        public Text GoalText;

        public GameObject GiftTutorial;

        /// <summary>
        /// Last point found by SetToTarget or SetToTargetAnimal, raised 10 units in y.
        /// StopAllCoroutines does not clear it, so CheckToTarget measures against the point found
        /// during the previous step.
        /// </summary>
        private Vector3 targetPosition;
        private RectTransform _textRect;
        private RectTransform _textRectNext;

        /// <summary>
        /// Panel whose buttons, toggles and click triggers SetPanelEnable switches. Each lock
        /// overwrites it, and so does the unlock loop in ResetStepValues.
        /// </summary>
        private Transform _currentPanel;
        /// <summary>
        /// _highlightedImages collects every transform animated by GlowEffect, HighlightEffect or
        /// ShakeEffect, so RemoveHighlightEffect can kill their tweens and restore scale and
        /// rotation. _glowObjects and _glowSequences hold the glow clones and their looping
        /// sequences for RemoveGlowEffect.
        /// </summary>
        private List<Transform> _highlightedImages = new List<Transform>();
        private List<GameObject> _glowObjects = new List<GameObject>();
        private List<Sequence> _glowSequences = new List<Sequence>();
        /// <summary>
        /// Every panel locked during the current step. ResetStepValues unlocks each one and empties
        /// the list, so a lock lasts only until the next transition.
        /// </summary>
        private List<Transform> _disabledPanels = new List<Transform>();
        /// <summary>
        /// Material whose alpha the glow sequence fades. GlowEffect replaces it with GlowMaterial
        /// or GlowFastSlotMaterial on each call, so the most recent call decides which material is
        /// animated.
        /// </summary>
        private Material _glowEffectMaterial;
        /// <summary>
        /// Count the CutTree step runs down from; UpdateGoalSlider shows it as the denominator of
        /// the label.
        /// </summary>
        private const int Goal = 3;
        /// <summary>
        /// Size of this object's RectTransform, cached in OnEnable. UpdateHand and UpdateBack use
        /// it to rescale vertical values for the screen aspect.
        /// </summary>
        private Vector2 _panelSize;
        private GameObject _targetRing;
        private Transform _shakeTransform;
        /// <summary>
        /// Looping sequences built by ShakeEffect, killed by RemoveHighlightEffect.
        /// </summary>
        private List<Sequence> _shakeSequence = new List<Sequence>();
        private int _searchTypeId;

        /// <summary>
        /// Caches components and the panel size, and sets the main step back to None each time this
        /// object is enabled. Because of that reset, the next SetStep call passes the forward-only
        /// guard for any step above None. Back starts hidden until a step places it.
        /// </summary>
        private void OnEnable()
        {
            _panelSize = GetComponent<RectTransform>().rect.size;
            MyPlayer.instance.tutorial.TutorialStep = TutorialSteps.None;
            _textRect = TextBack.GetComponent<RectTransform>();
            _textRectNext = TextBackNext.GetComponent<RectTransform>();
            _glowEffectMaterial = GlowEffectGameObject.GetComponent<Image>().material;
            Back.gameObject.SetActive(false);
        }

        /// <summary>
        /// Entry point. Once tutorialQuest is set (ShowAllObject sets it), the main sequence jumps
        /// to End, which restores the full interface; otherwise the sequence starts from the
        /// beginning.
        /// </summary>
        public void SetTutorial()
        {
            if (MyPlayer.instance.tutorial.tutorialQuest)
            {
                SetStep(TutorialSteps.End);
                return;
            }
            StartTutorial();
        }

        /// <summary>
        /// Hides every gameplay control and the quest menu, so only what each step turns back on is
        /// reachable. It then shows the frame, hand and text, clears tutorialQuest and opens the
        /// first step. ShowAllObject turns these controls back on.
        /// </summary>
        public void StartTutorial()
        {
            SceneController.instance.tutorialObject.PanelSliders.SetActive(false);
            SceneController.instance.tutorialObject.BtnJump.SetActive(false);
            SceneController.instance.tutorialObject.BtnRun.SetActive(false);
            SceneController.instance.tutorialObject.BtnAction.SetActive(false);
            SceneController.instance.tutorialObject.bntbuild.SetActive(false);
            SceneController.instance.tutorialObject.BtnRoulette.SetActive(false);
            SceneController.instance.tutorialObject.BtnOpenOffer.SetActive(false);
            SceneController.instance.tutorialObject.SpecialButton.SetActive(false);
            SceneController.instance.tutorialObject.BtnSwitchCamera.SetActive(false);
            SceneController.instance.tutorialObject.BtnSettings.SetActive(false);
            SceneController.instance.tutorialObject.PanelFastInventory.SetActive(false);
            SceneController.instance.tutorialObject.btnInventory.SetActive(false);
            SceneController.instance.tutorialObject.panelJoystick.SetActive(false);
            SceneQuest.Instance.MenuQuest.gameObject.SetActive(false);
            GoalSlider.gameObject.SetActive(false);
            Back.gameObject.SetActive(true);
            Hand.gameObject.SetActive(true);
            TextBack.SetActive(true);
            MyPlayer.instance.tutorial.tutorialQuest = false;
            SetStep(TutorialSteps.CameraMovement);
        }

        /// <summary>
        /// A left click advances only while CanSkip is true; only the HouseFilter step sets it, and
        /// every SetStep call clears it. Tab asks for End from any step, but SetStep's guard still
        /// ignores the request when End is already stored and CanBreakStep is false.
        /// </summary>
        private void Update()
        {
            if (MyPlayer.instance.tutorial.CanSkip && Input.GetMouseButtonDown(0))
            {
                NextStep();
            }
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                SetStep(TutorialSteps.End);
            }
        }

        /// <summary>
        /// Returns the main and all quest sequences to None, so each SetXxxStep guard accepts any
        /// later value again. It also resets UserControlPerson's own steps and re-enables the
        /// option panel.
        /// </summary>
        public void ResetStep()
        {
            MyPlayer.instance.tutorial.TutorialStep = TutorialSteps.None;
            MyPlayer.instance.tutorial.AppleQuestTutorialStep = AppleQuestTutorialStep.None;
            MyPlayer.instance.tutorial.EnergyQuestTutorialStep = EnergyQuestTutorialStep.None;
            MyPlayer.instance.tutorial.RopeQuestTutorialStep = RopeQuestTutorialStep.None;
            MyPlayer.instance.tutorial.BonfireQuestTutorialStep = BonfireQuestTutorialStep.None;
            MyPlayer.instance.tutorial.HuntQuestTutorialStep = HuntQuestTutorialStep.None;
            MyPlayer.instance.tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep.None;
            UserControlPerson.instance.ResetSteps();
            SceneOption.instance.panelOption.SetEnable(true);
        }

        /// <summary>
        /// Main-sequence state machine. After the guard it stores the step, fills Description,
        /// reports values 0 to 18 to Analytics, stops coroutines and clears the per-step flags,
        /// then lays out the UI for the step. End and unlisted values fall to ShowAllObject.
        /// Callers that want the previous step's glows, shakes and locks removed go through
        /// NextStep, which calls ResetStepValues first; a direct call leaves them running.
        /// </summary>
        public void SetStep(TutorialSteps step)
        {
            // Enum values are compared as numbers. For example, with CutTree stored,
            // SetStep(CutTree) or any lower value returns here unchanged unless CanBreakStep is
            // true, which CheckToTarget sets so it can send the player back a step.
            if (MyPlayer.instance.tutorial.TutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep) return;
            MyPlayer.instance.tutorial.TutorialStep = step;

            // Localization keys are one-based: enum value 0 reads #TutorStep1. If the
            // OpenInventory or CloseInventory flag is still set because no ResetStepValues ran
            // since those helpers, the numbered text is skipped.
            if (!MyPlayer.instance.tutorial.CloseInventory && !MyPlayer.instance.tutorial.OpenInventory)
                Description.text = Localization.GetText("#TutorStep" + ((int) MyPlayer.instance.tutorial.TutorialStep + 1));

            if ((int) step >= 0 && (int) step <= 18)
                Analytics.StartTutorialStep((int) step);

            // StopAllCoroutines ends the previous step's target polling and distance check. It
            // also ends the craft animation, because that coroutine is started on this component.
            // SelectItemId, CanSkip and CanBreakStep are then cleared, so only the new step's case
            // can set them.
            StopAllCoroutines();
            MyPlayer.instance.tutorial.SelectItemId = 0;
            MyPlayer.instance.tutorial.CanSkip = false;
            MyPlayer.instance.tutorial.CanBreakStep = false;
            switch (MyPlayer.instance.tutorial.TutorialStep)
            {
                // Coordinates here are in the reference layout; UpdateBack and UpdateHand scale
                // their y values to the actual aspect.
                case TutorialSteps.CameraMovement:
                    UpdateTextPosition(Vector2.zero);
                    UpdateBack(new Vector2(200, -135), new Vector2(1500, 1500));
                    UpdateHand(new Vector3(0, 0, -90), new Vector2(200, -135), new Vector2(70, 0));
                    break;
                // The joystick is the first gameplay control given back in the sequence.
                case TutorialSteps.PlayerMovement:
                    UpdateBack(new Vector2(-350, -135), new Vector2(1500, 1500));
                    UpdateHand(Vector3.zero, new Vector2(-260, -170), new Vector2(0, 30));
                    SceneController.instance.tutorialObject.panelJoystick.SetActive(true);
                    break;
                // Handled by OpenInventory, which also raises the OpenInventory flag checked near
                // the top of SetStep.
                case TutorialSteps.OpenInventory1:
                    OpenInventory();
                    break;
                // Enables option tab 2 and glows its toggle; the hand is hidden for this step.
                case TutorialSteps.OpenCraft:
                    SceneOption.instance.panelOption.SetEnable(2);
                    GlowEffect(SceneOption.instance.panelOption.GetToggleTransform(2), GlowTarget.TabOptionSlot);
                    UpdateTextPosition(new Vector2(0, -220));
                    Hand.gameObject.SetActive(false);
                    UpdateBack(new Vector2(-120, 190), new Vector2(1500, 1500));
                    break;
                // Shakes the craft panel's weapon category toggle; the shake loops until
                // RemoveHighlightEffect kills it.
                case TutorialSteps.SwitchToWeaponCategiry:
                    ShakeEffect(SceneOption.instance.panelCraft.GetWeaponToggleImage());
                    UpdateBack(new Vector2(-263, 108), new Vector2(1500, 1500));
                    break;
                // The prompt moves into the small message panel. Every button, toggle and click
                // trigger in the craft panel is locked and recorded for ResetStepValues to unlock.
                case TutorialSteps.ResourcesForAxe:
                    UpdateBack(new Vector2(200, 0), new Vector2(2200, 2000));
                    TextBack.gameObject.SetActive(false);
                    SmallMessagePanel.ShowMessage(Localization.GetText("#TutorStep" + ((int) MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
                    _currentPanel = SceneOption.instance.panelCraft.transform;
                    _disabledPanels.Add(_currentPanel);
                    SetPanelEnable(false);
                    break;
                // Locks the craft panel, then re-enables only CraftButton. The order matters:
                // locking after the re-enable would switch CraftButton off again. The step ends on
                // the next EventTutorialNextStep, and neadItem is set to one StoneAxe.
                case TutorialSteps.CraftAxe:
                    UpdateBack(new Vector2(263, -208), new Vector2(1500, 1500));
                    UpdateTextPosition(Vector2.zero);
                    _currentPanel = SceneOption.instance.panelCraft.transform;
                    _disabledPanels.Add(_currentPanel);
                    SetPanelEnable(false);
                    SceneOption.instance.panelCraft.CraftButton.enabled = true;
                    // Started on this component, so the next SetStep's StopAllCoroutines ends it;
                    // ResetStepValues also calls StopCraftAnimation.
                    StartCoroutine(SceneOption.instance.panelCraft.craftIngredients.CraftAnimation(1, true));
                    HighlightEffect(SceneOption.instance.panelCraft.craftIngredients.btnCraft.transform, 1.1f, .5f, .2f);
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("StoneAxe", 1);
                    break;
                // Shows the step text in MessagePanel with Back centred. No listener or coroutine
                // is registered in this case.
                case TutorialSteps.CraftInfo:
                    Hand.gameObject.SetActive(false);
                    UpdateBack(new Vector2(0, 0), new Vector2(1500, 1500));
                    TextBack.gameObject.SetActive(false);
                    MessagePanel.ShowMessage(Localization.GetText("#TutorStep" + ((int) MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
                    break;
                // Enables option tab 1 and glows its toggle.
                case TutorialSteps.GoToInventory:
                    UpdateTextPosition(new Vector2(0, -220));
                    UpdateBack(new Vector2(-190, 220), new Vector2(1500, 1500));
                    SceneOption.instance.panelOption.SetEnable(1);
                    GlowEffect(SceneOption.instance.panelOption.GetToggleTransform(1), GlowTarget.TabOptionSlot);
                    break;
                // SelectItemId is set before the inventory panel is locked. Only the selected
                // item's toggle and the fast-slot button are then re-enabled, each marked with its
                // own glow clone. The step waits for EventTutorialNextStep.
                case TutorialSteps.AxeToFastSlot:
                    UpdateTextPosition(new Vector2(100, -220));
                    UpdateBack(new Vector2(-250, 0), new Vector2(1500, 3000));
                    MyPlayer.instance.tutorial.SelectItemId = 1001000;
                    GlowEffect(SceneOption.instance.panelInventory.GetSelectedTutorialImage(), GlowTarget.AxeSlot);
                    _currentPanel = SceneOption.instance.panelInventory.transform;
                    _disabledPanels.Add(_currentPanel);
                    SetPanelEnable(false);
                    SceneOption.instance.panelInventory.GetSelectedTutorialImage().parent.GetComponent<Toggle>().enabled = true;
                    SceneOption.instance.panelInventory.GetFastSlotImage().GetComponent<Button>().enabled = true;
                    GlowEffect(SceneOption.instance.panelInventory.GetFastSlotImage(), GlowTarget.InventorySlot);
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    break;
                case TutorialSteps.CloseInventory1:
                    CloseInventory();
                    break;
                // Shakes the fast-inventory entry whose id matches SelectItemId, located through
                // PanelInventoryFast.
                case TutorialSteps.UseAxeFromFastSlot:
                    MyPlayer.instance.tutorial.SelectItemId = 1001000;
                    UpdateBack(new Vector2(0, -220), new Vector2(2800, 1500));
                    UpdateTextPosition(Vector2.zero);
                    ShakeEffect(SceneController.instance.tutorialObject.PanelFastInventory.GetComponentInChildren<Survival.Interface.Game.Inventory.PanelInventoryFast>().GetItemTransformById(1001000));
                    break;
                // Hides the frame and hand, gives back jump and run, and shakes the target marker.
                // It starts SetToTarget, which registers ListenerTargetFind; the step advances
                // when an EventTargetFind arrives.
                case TutorialSteps.FindTree:
                    UpdateTextPosition(Vector2.zero);
                    Back.gameObject.SetActive(false);
                    Hand.gameObject.SetActive(false);
                    SceneController.instance.tutorialObject.BtnJump.SetActive(true);
                    SceneController.instance.tutorialObject.BtnRun.SetActive(true);
                    ShakeEffect(SceneController.instance.targetUI.marker);
                    StartCoroutine(SetToTarget(7, TargetUI.TargetAnimationType.Axe));
                    break;
                // Shows the goal bar at 0 / 3 and the action button, then waits for
                // EventTutorialNextStep. Meanwhile CheckToTarget sends the player back one step if
                // they move farther than TargetUI.MIN_DIST from the last found target.
                case TutorialSteps.CutTree:
                    UpdateTextPosition(Vector2.zero);
                    Back.gameObject.SetActive(false);
                    Hand.gameObject.SetActive(false);
                    GoalSlider.gameObject.SetActive(true);
                    GoalSlider.value = 0;
                    GoalText.text = 0 + " / " + Goal;
                    SceneController.instance.tutorialObject.BtnAction.SetActive(true);
                    SceneController.instance.tutorialObject.BtnJump.SetActive(true);
                    SceneController.instance.tutorialObject.BtnRun.SetActive(true);
                    HighlightEffect(SceneController.instance.tutorialObject.BtnAction.transform.GetChild(0).transform, 1.2f, .5f, .2f);
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("Stick", 3);
                    StartCoroutine(CheckToTarget());
                    break;
                case TutorialSteps.ResourcesInfo:
                    Hand.gameObject.SetActive(false);
                    UpdateBack(new Vector2(0, 0), new Vector2(1500, 1500));
                    TextBack.gameObject.SetActive(false);
                    MessagePanel.ShowMessage(Localization.GetText("#TutorStep" + ((int) MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
                    break;
                // Hides the other controls again, leaving only the build button and fast inventory
                // visible. The hand is placed with changeSprite set, and the step waits for
                // EventTutorialNextStep.
                case TutorialSteps.BuilderMode:
                    SceneController.instance.tutorialObject.PanelSliders.SetActive(false);
                    SceneController.instance.tutorialObject.BtnJump.SetActive(false);
                    SceneController.instance.tutorialObject.BtnRun.SetActive(false);
                    SceneController.instance.tutorialObject.BtnAction.SetActive(false);
                    SceneController.instance.tutorialObject.BtnRoulette.SetActive(false);
                    SceneController.instance.tutorialObject.BtnOpenOffer.SetActive(false);
                    SceneController.instance.tutorialObject.SpecialButton.SetActive(false);
                    SceneController.instance.tutorialObject.BtnSwitchCamera.SetActive(false);
                    SceneController.instance.tutorialObject.BtnSettings.SetActive(false);
                    SceneController.instance.tutorialObject.panelJoystick.SetActive(false);

                    SceneController.instance.tutorialObject.bntbuild.SetActive(true);
                    SceneController.instance.tutorialObject.PanelFastInventory.SetActive(true);
                    SceneController.instance.tutorialObject.btnInventory.SetActive(false);
                    Back.gameObject.SetActive(false);
                    UpdateTextPosition(new Vector2(0, -230));
                    UpdateHand(new Vector3(0, 0, -90), new Vector2(-315, 50), new Vector2(0, -15), true, true);
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    break;
                // The only main step that sets CanSkip, so a left click in Update moves on.
                case TutorialSteps.HouseFilter:
                    MyPlayer.instance.tutorial.CanSkip = true;
                    Hand.gameObject.SetActive(false);
                    UpdateBack(new Vector2(-50, -180), new Vector2(2000, 1500));
                    UpdateTextPosition(Vector2.zero);
                    break;
                // The hand is hidden first, and UpdateHand then shows it again at the same place
                // and with the same tween as in BuilderMode.
                case TutorialSteps.ExitBuilderMode:
                    Hand.gameObject.SetActive(false);
                    Back.gameObject.SetActive(false);
                    UpdateTextPosition(new Vector2(0, -230));
                    UpdateHand(new Vector3(0, 0, -90), new Vector2(-315, 50), new Vector2(0, -15), true, true);
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    break;
                case TutorialSteps.GoodLuck:
                    Hand.gameObject.SetActive(false);
                    UpdateBack(new Vector2(0, 0), new Vector2(1500, 1500));
                    TextBack.gameObject.SetActive(false);
                    MessagePanel.ShowMessage(Localization.GetText("#TutorStep" + ((int) MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
                    break;
                // End and any value without a case restore the full interface through
                // ShowAllObject.
                case TutorialSteps.End:
                    ShowAllObject();
                    break;
                default:
                    ShowAllObject();
                    break;
            }
        }

        /// <summary>
        /// Configures the template for the target type and places it as the first sibling of the
        /// target, so it is drawn behind the target. A clone is then shown there. The clone and its
        /// looping sequence are recorded, so several glows can run at once until RemoveGlowEffect,
        /// while the template stays inactive. The target itself is also pulsed and listed for
        /// RemoveHighlightEffect.
        /// </summary>
        public void GlowEffect(Transform animateTransform, GlowTarget target = GlowTarget.TabOptionSlot)
        {
            _highlightedImages.Add(animateTransform);
            animateTransform.localScale = Vector3.one;
            // Anchors and sizeDelta are set while the template is still a child of the target;
            // each case then sets how far anchorMax reaches, between 1 and 1.3.
            var rectTransform = GlowEffectGameObject.GetComponent<RectTransform>();
            rectTransform.anchorMax = Vector2.one;
            var image = GlowEffectGameObject.GetComponent<Image>();
            GlowEffectGameObject.transform.SetParent(animateTransform);
            // The template stays inactive; only the clone made below is made visible.
            GlowEffectGameObject.SetActive(false);
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.sizeDelta = Vector2.zero;
            image.preserveAspect = true;
            switch (target)
            {
                case GlowTarget.InventorySlot:
                    rectTransform.anchorMax = Vector2.one * 1.2f;
                    rectTransform.sizeDelta = new Vector2(1, 1);
                    // Setting colour on these material objects changes every image that shares the
                    // same material, not just this glow.
                    _glowEffectMaterial = GlowFastSlotMaterial;
                    image.sprite = SlotGlowSprite;
                    image.material = GlowFastSlotMaterial;
                    image.material.color = GlowFastSlotColor;
                    break;
                case GlowTarget.InventoryButton:
                    rectTransform.anchorMax = Vector2.one * 1.2f;
                    rectTransform.sizeDelta = new Vector2(1, 1);
                    _glowEffectMaterial = GlowMaterial;
                    image.sprite = BigGlowSprite;
                    image.material = GlowMaterial;
                    _glowEffectMaterial.color = GlowTabColor;
                    break;
                case GlowTarget.TabOptionSlot:
                    rectTransform.anchorMax = Vector2.one * 1f;
                    rectTransform.sizeDelta = new Vector2(1, 1);
                    _glowEffectMaterial = GlowMaterial;
                    image.sprite = SmallGlowSprite;
                    image.material = GlowMaterial;
                    _glowEffectMaterial.color = GlowTabColor;
                    break;
                case GlowTarget.AxeSlot:
                    rectTransform.anchorMax = Vector2.one * 1.1f;
                    rectTransform.sizeDelta = new Vector2(0, -1);
                    _glowEffectMaterial = GlowMaterial;
                    image.material = GlowMaterial;
                    _glowEffectMaterial.color = GlowAxeSlotColor;
                    image.sprite = AxeGlowSprite;
                    break;
                case GlowTarget.Apple:
                    rectTransform.anchorMax = Vector2.one * 1.3f;
                    rectTransform.sizeDelta = new Vector2(0, -1);
                    _glowEffectMaterial = GlowMaterial;
                    image.material = GlowMaterial;
                    _glowEffectMaterial.color = GlowAxeSlotColor;
                    image.sprite = AppleGlowSprite;
                    break;
                case GlowTarget.Rope:
                    rectTransform.anchorMax = Vector2.one * 1.3f;
                    rectTransform.sizeDelta = new Vector2(0, -1);
                    _glowEffectMaterial = GlowMaterial;
                    image.material = GlowMaterial;
                    _glowEffectMaterial.color = GlowAxeSlotColor;
                    image.sprite = RopeGlowSprite;
                    break;
                case GlowTarget.InventoryMenu:
                    rectTransform.anchorMax = Vector2.one * 1.2f;
                    rectTransform.sizeDelta = new Vector2(1, 1);
                    _glowEffectMaterial = GlowMaterial;
                    image.material = GlowMaterial;
                    _glowEffectMaterial.color = GlowTabColor;
                    image.sprite = MenuSlotGlowSprite;
                    break;
            }

            // After being placed on the target, the template moves to the target's parent. As a
            // sibling rather than a child, it is not scaled along with the target's pulse.
            rectTransform.position = animateTransform.position;
            GlowEffectGameObject.transform.SetParent(animateTransform.parent);
            GlowEffectGameObject.transform.SetAsFirstSibling();
            var glowEffectClone = Instantiate(GlowEffectGameObject, animateTransform.parent);
            glowEffectClone.transform.SetAsFirstSibling();
            glowEffectClone.SetActive(true);
            _glowObjects.Add(glowEffectClone);
            glowEffectClone.transform.localScale = Vector3.one;
            // Alpha goes back to 1 and earlier tweens on the material are killed without
            // completing. A new sequence therefore starts fully opaque even if a previous fade
            // stopped halfway.
            _glowEffectMaterial.color = new Color(_glowEffectMaterial.color.r, _glowEffectMaterial.color.g, _glowEffectMaterial.color.b, 1f);
            _glowEffectMaterial.DOKill(false);
            // DOTween's global time scale is forced to 1. SetUpdate(true) on each tween makes
            // these animations ignore Unity's Time.timeScale.
            DOTween.timeScale = 1;
            var glowSequence = DOTween.Sequence();
            // In one pass, target and clone grow to 1.1 and back, 0.5 s each way after a 0.5 s
            // delay. At the start, the material fades to half alpha and back in 0.25 s each way.
            // OnComplete restarts the sequence, so it loops until killed.
            glowSequence.Append(animateTransform.DOScale(Vector3.one * 1.1f, 0.5f)
                .SetEase(Ease.Linear)
                .SetLoops(2, LoopType.Yoyo)
                .SetDelay(0.5f)
                .SetUpdate(true));
            glowSequence.Insert(0, _glowEffectMaterial.DOFade(0.5f, 0.25f)
                .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .SetDelay(0));
            glowSequence.Insert(0, glowEffectClone.transform.DOScale(Vector3.one * 1.1f, 0.5f)
                .SetLoops(2, LoopType.Yoyo)
                .SetDelay(0.5f)
                .SetEase(Ease.Linear)
                .SetUpdate(true))
                .OnComplete(() => { glowSequence.Restart(false); });
            _glowSequences.Add(glowSequence);
        }

        /// <summary>
        /// Pulses the transform to scale and back over duration each way after delay. OnComplete
        /// restarts all tweens on that transform, so the pulse repeats until RemoveHighlightEffect
        /// kills them. CraftAxe, for example, uses 1.1 scale, 0.5 s delay and 0.2 s per half.
        /// </summary>
        private void HighlightEffect(Transform animateTransform, float scale = 1.1f, float delay = 1f, float duration = .5f)
        {
            _highlightedImages.Add(animateTransform);
            animateTransform.DOScale(scale, duration)
                .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .SetDelay(delay)
                .SetRecyclable(true).Play()
                .OnComplete(() =>
                {
                    animateTransform.DORestart(true);
                });
        }

        /// <summary>
        /// Moves the single gradient object into the target and sizes it, using a smaller rect when
        /// closeButton is true, then starts its animation. Since the same object is reused, a later
        /// call takes it away from the earlier target; ResetStepValues hides it.
        /// </summary>
        private void GradientEffect(Transform imageTransform, float delay, float duration, bool closeButton = false)
        {
            GradientEffectGameObject.transform.SetParent(imageTransform);
            GradientEffectGameObject.SetActive(true);
            GradientEffectGameObject.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            if (closeButton)
            {
                GradientEffectGameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.81f, 0.65f);
                GradientEffectGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 5);
            }
            else
            {
                GradientEffectGameObject.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.85f);
                GradientEffectGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            }

            GradientEffectGameObject.GetComponent<RectTransform>().position = imageTransform.position;
            GradientEffectGameObject.transform.SetAsFirstSibling();
            GradientEffectGameObject.GetComponent<GradientEffect>().PlayAnimation(delay, duration);
        }

        /// <summary>
        /// Builds a looping sequence. After 0.5 s the transform grows to 1.2 over 0.25 s. After
        /// another 0.1 s it is punched 15 degrees around z for 0.7 s with 6 vibrations, then
        /// shrinks back to 1 over 0.25 s. OnComplete restarts it, and the transform is listed so
        /// its scale and rotation can be reset.
        /// </summary>
        public void ShakeEffect(Transform animateTransform, bool delay = false, bool animateScale = true)
        {
            _highlightedImages.Add(animateTransform);
            var sequence = DOTween.Sequence();
            sequence = sequence.Append(animateTransform
                                       .DOScale(Vector3.one * 1.2f, 0.25f)
                                       .SetEase(Ease.Linear)
                                       .SetUpdate(true)
                                       .SetDelay(0.5f)
                );
            sequence.Append(animateTransform
                            .DOPunchRotation(new Vector3(0, 0, 15), 0.7f, 6, 5f)
                            .SetEase(Ease.Linear)
                            .SetUpdate(true)
                            .SetDelay(0.1f));
            sequence.Append(animateTransform
                            .DOScale(Vector3.one * 1, 0.25f)
                            .SetEase(Ease.Linear)
                            .SetUpdate(true)
                            .SetDelay(0)
                ).OnComplete(() => { sequence.Restart(false); });
            _shakeSequence.Add(sequence);
        }

        /// <summary>
        /// Kills tweens on each listed transform without completing them, which is why scale and
        /// rotation are set back by hand. It then kills the shake sequences.
        /// </summary>
        public void RemoveHighlightEffect()
        {
            foreach (var highlightedImage in _highlightedImages)
            {
                highlightedImage.DOKill(false);
                highlightedImage.localScale = Vector3.one;
                highlightedImage.rotation = Quaternion.identity;
            }

            _highlightedImages = new List<Transform>();
            foreach (var sequence in _shakeSequence)
            {
                sequence.Kill();
            }
        }

        /// <summary>
        /// Destroys every glow clone and kills their sequences; the template GlowEffectGameObject
        /// is kept for later calls.
        /// </summary>
        public void RemoveGlowEffect()
        {
            foreach (var glowObject in _glowObjects)
            {
                Destroy(glowObject);
            }

            _glowObjects = new List<GameObject>();
            foreach (var glowSequence in _glowSequences)
            {
                glowSequence.Kill();
            }

            _glowSequences = new List<Sequence>();
        }

        /// <summary>
        /// Sets the enabled flag of buttons, toggles and UniRx click triggers on _currentPanel and
        /// its children, so controls stay visible but stop reacting. GetComponentsInChildren
        /// without includeInactive skips objects inactive at the time of the call. A null
        /// _currentPanel makes this a no-op.
        /// </summary>
        private void SetPanelEnable(bool enable)
        {
            if (_currentPanel == null)
                return;
            var buttons = _currentPanel.GetComponentsInChildren<Button>();
            foreach (var button in buttons)
            {
                button.enabled = enable;
            }

            var toggles = _currentPanel.GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles)
            {
                toggle.enabled = enable;
            }

            var pointerClickTriggers = _currentPanel.GetComponentsInChildren<UniRx.Triggers.ObservablePointerClickTrigger>();
            foreach (var pointerClickTrigger in pointerClickTriggers)
            {
                pointerClickTrigger.enabled = enable;
            }
        }

        /// <summary>
        /// Scales only y, by 1.7 divided by width over height, so heights are authored for a 1.7
        /// aspect. For a 1920 x 1080 panel the ratio is about 1.778, so y -135 becomes about
        /// -129.1.
        /// </summary>
        private void UpdateHand(Vector3 rotation, Vector2 position, Vector2 offset, bool startTween = true, bool changeSprite = false)
        {
            var ratio = _panelSize.x / _panelSize.y;
            var pos = new Vector2(position.x, position.y * (1.7f / ratio));
            Hand.gameObject.SetActive(true);
            Hand.SetRotation(rotation);
            Hand.SetTweener(pos, offset, startTween, changeSprite);
        }

        /// <summary>
        /// Applies the same factor to y of both position and size; at 1920 x 1080 a 1500 x 1500
        /// request becomes 1500 x about 1434. If Back is already visible it glides there in 0.2 s.
        /// Otherwise it is shown in place at once and its image fades in from transparent.
        /// </summary>
        private void UpdateBack(Vector2 position, Vector2 sizeDelta)
        {
            var ratio = _panelSize.x / _panelSize.y;
            var size = new Vector2(sizeDelta.x, sizeDelta.y * (1.7f / ratio));
            var pos = new Vector2(position.x, position.y * (1.7f / ratio));
            if (Back.gameObject.activeInHierarchy)
            {
                Back.DOAnchorPos(pos, 0.2f)
                    .SetEase(Ease.OutExpo).SetUpdate(true).Play();
                Back.DOSizeDelta(size, 0.2f)
                    .SetEase(Ease.OutExpo).SetUpdate(true).Play();
            }
            else
            {
                Back.gameObject.SetActive(true);
                Back.GetComponent<Image>().DOFade(0, 0.2f).From().SetUpdate(true).Play();
                Back.anchoredPosition = pos;
                Back.sizeDelta = size;
            }
        }

        /// <summary>
        /// Shows TextBack and slides it to the anchored position in 0.4 s. The button under it is
        /// hidden unless enableButton is true.
        /// </summary>
        private void UpdateTextPosition(Vector2 position, bool enableButton = false)
        {
            TextBack.gameObject.SetActive(true);
            TextBackButton.gameObject.SetActive(enableButton);
            _textRect.DOAnchorPos(position, 0.4f)
                .SetEase(Ease.InOutExpo).SetUpdate(true).Play();
        }

        private void UpdateTextNextPosition(Vector2 position, TutorialStage stage)
        {
            TextBackNext.Show(position, stage);
        }

        /// <summary>
        /// Counterpart of StartTutorial. It sets tutorialQuest so SetTutorial goes straight to End
        /// later, shows every control (the offer button only while OfferChecker reports offers) and
        /// hides the overlay. It calls the saddle handler while the pet is ridden, opens the offer
        /// panel when network time is available and clears MApplication.pause.
        /// </summary>
        public void ShowAllObject()
        {
            SceneOption.instance.panelOption.SetEnable(true);
            MyPlayer.instance.tutorial.tutorialQuest = true;
            SceneController.instance.tutorialObject.PanelSliders.SetActive(true);
            SceneController.instance.tutorialObject.BtnJump.SetActive(true);
            SceneController.instance.tutorialObject.BtnRun.SetActive(true);
            SceneController.instance.tutorialObject.BtnAction.SetActive(true);
            SceneController.instance.tutorialObject.bntbuild.SetActive(true);
            SceneController.instance.tutorialObject.BtnRoulette.SetActive(true);
            SceneController.instance.tutorialObject.BtnOpenOffer.SetActive(OfferChecker.Instance.HasOffers.Value);
            SceneController.instance.tutorialObject.SpecialButton.SetActive(true);
            SceneController.instance.tutorialObject.BtnSwitchCamera.SetActive(true);
            SceneController.instance.tutorialObject.BtnSettings.SetActive(true);
            SceneController.instance.tutorialObject.PanelFastInventory.SetActive(true);
            SceneController.instance.tutorialObject.btnInventory.SetActive(true);
            SceneController.instance.tutorialObject.panelJoystick.SetActive(true);
            SceneQuest.Instance.MenuQuest.gameObject.SetActive(true);
            Back.gameObject.SetActive(false);
            Hand.gameObject.SetActive(false);
            TextBack.SetActive(false);
            TextBackNext.Hide();
            if (MyPlayer.instance.pet.isRiding)
            {
                SceneController.instance.panelInteractionTame.BtnSaddleClick();
            }

            if (MyNetworkTime.Instance.isNetworkTime)
            {
                CanvasSwitcher.SwitchOnCanvas(SceneOffer.Instance.PanelOffer.transform.root.GetComponent<Canvas>(), () =>
                {
                    SceneOffer.Instance.PanelOffer.Show(string.Empty);
                });
            }

            MApplication.pause = false;
        }

        public void SkipTutorial()
        {
            SetStep(TutorialSteps.End);
        }

        /// <summary>
        /// Tears the current step down, then asks for the stored value plus one. That value is
        /// always above the stored one, so SetStep's guard lets it through; from End the request
        /// lands in the default case and calls ShowAllObject again.
        /// </summary>
        public void NextStep()
        {
            ResetStepValues();
            var nextStep = MyPlayer.instance.tutorial.TutorialStep + 1;
            SetStep(nextStep);
        }

        /// <summary>
        /// Shared teardown before every NextStepXxx transition and in CheckToTarget. It clears the
        /// inventory flags, hides the goal bar and gradient, disables the target UI, and removes
        /// highlight, shake and glow effects. It then unlocks every recorded panel and stops the
        /// craft animation, leaving _currentPanel on the last panel unlocked.
        /// </summary>
        public void ResetStepValues()
        {
            MyPlayer.instance.tutorial.OpenInventory = false;
            MyPlayer.instance.tutorial.CloseInventory = false;
            GoalSlider.gameObject.SetActive(false);
            GradientEffectGameObject.gameObject.SetActive(false);
            SceneController.instance.targetUI.Disable();
            RemoveHighlightEffect();
            RemoveGlowEffect();
            // Each panel becomes current in turn because SetPanelEnable reads _currentPanel; a
            // panel recorded twice is simply unlocked twice.
            foreach (var disabledPanel in _disabledPanels)
            {
                _currentPanel = disabledPanel;
                SetPanelEnable(true);
            }

            _disabledPanels = new List<Transform>();
            SceneOption.instance.panelCraft.craftIngredients.StopCraftAnimation();
        }

        /// <summary>
        /// Raises the OpenInventory flag and overwrites Description with its own key after SetStep
        /// filled it. It shows the fast inventory and the inventory button and glows the button.
        /// </summary>
        private void OpenInventory()
        {
            MyPlayer.instance.tutorial.OpenInventory = true;
            Description.text = Localization.GetText("#TutorStepOpenInventory");
            UpdateBack(new Vector2(-180, -245), new Vector2(1500, 1500));
            UpdateTextPosition(Vector2.zero);
            Hand.gameObject.SetActive(false);
            SceneController.instance.tutorialObject.PanelFastInventory.SetActive(true);
            SceneController.instance.tutorialObject.btnInventory.SetActive(true);
            GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
        }

        /// <summary>
        /// Hides the inventory button and marks the option panel's close button with the gradient
        /// and a pulse.
        /// </summary>
        private void CloseInventory()
        {
            MyPlayer.instance.tutorial.CloseInventory = true;
            UpdateTextPosition(Vector2.zero);
            Description.text = Localization.GetText("#TutorStepCloseInventory");
            SceneController.instance.tutorialObject.btnInventory.SetActive(false);
            UpdateBack(new Vector2(270, 220), new Vector2(1500, 1500));
            GradientEffect(SceneOption.instance.panelOption.CloseButton.transform, .2f, .9f, true);
            HighlightEffect(SceneOption.instance.panelOption.CloseButton.transform, 1.1f, .5f, .3f);
        }

        /// <summary>
        /// Registers ListenerTargetFind once, then repeats once a second. Each pass asks the spawn
        /// controller for objects of typeId, takes the one nearest the player, lifts it 10 units
        /// and points the target UI at it. The loop has no exit of its own; the next SetXxxStep's
        /// StopAllCoroutines ends it.
        /// </summary>
        private IEnumerator SetToTarget(int typeId, TargetUI.TargetAnimationType animationType)
        {
            _searchTypeId = typeId;
            targetPosition = Vector3.zero;
            Events.instance.AddListener<EventTargetFind>(ListenerTargetFind);
            while (true)
            {
                var positions = SceneIsland.instance.spawnResourceController.GetObject(typeId);
                targetPosition = BelnoFen.Utility.MyUtils.GetNear(SceneIsland.instance.player.position, positions);
                targetPosition = new Vector3(targetPosition.x, targetPosition.y + 10f, targetPosition.z);
                if (targetPosition != Vector3.zero)
                {
                    SceneController.instance.targetUI.SetTargetPosition(targetPosition, animationType);
                }

                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Same search over spawned animals, repeated every frame and always with the Spear
        /// animation. No EventTargetFind listener is registered here.
        /// </summary>
        private IEnumerator SetToTargetAnimal(int typeId)
        {
            _searchTypeId = typeId;
            targetPosition = Vector3.zero;
            while (true)
            {
                var positions = SceneIsland.instance.spawnAnimalController.GetObject(typeId);
                targetPosition = BelnoFen.Utility.MyUtils.GetNear(SceneIsland.instance.player.position, positions);
                targetPosition = new Vector3(targetPosition.x, targetPosition.y + 10f, targetPosition.z);
                if (targetPosition != Vector3.zero)
                {
                    SceneController.instance.targetUI.SetTargetPosition(targetPosition, TargetUI.TargetAnimationType.Spear);
                }

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Allows a backward step, then checks once a second whether the player is farther than
        /// TargetUI.MIN_DIST from targetPosition. When that happens it tears the step down and asks
        /// for the value one below. SetStep accepts it thanks to CanBreakStep and then clears the
        /// flag again.
        /// </summary>
        private IEnumerator CheckToTarget()
        {
            MyPlayer.instance.tutorial.CanBreakStep = true;
            while (true)
            {
                if (Vector3.Distance(SceneIsland.instance.player.position, targetPosition) > TargetUI.MIN_DIST)
                {
                    break;
                }
                yield return new WaitForSeconds(1);
            }

            ResetStepValues();
            SetStep(MyPlayer.instance.tutorial.TutorialStep - 1);
            yield return null;
        }

        /// <summary>
        /// Advances the main sequence and unregisters itself, except while the apple quest is at
        /// Progress. In that case it stays registered and does nothing; the apple PressArrow step
        /// removes it.
        /// </summary>
        private void ListenerTargetFind(EventTargetFind arg)
        {
            if (MyPlayer.instance.tutorial.AppleQuestTutorialStep != AppleQuestTutorialStep.Progress)
            {
                Events.instance.RemoveListener<EventTargetFind>(ListenerTargetFind);
                NextStep();
            }
        }

        /// <summary>
        /// Unregisters before advancing, so each AddListener made by a step leads to exactly one
        /// NextStep.
        /// </summary>
        private void ListenerTutorialNextStep(EventTutorialNextStep arg)
        {
            Events.instance.RemoveListener<EventTutorialNextStep>(ListenerTutorialNextStep);
            NextStep();
        }

        /// <summary>
        /// With Goal 3, a currentValue of 2 shows 1 / 3 and moves the bar to one third. A
        /// currentValue of 0 shows 3 / 3 and fills the bar, and when that 0.5 s tween completes it
        /// calls NextStep.
        /// </summary>
        public void UpdateGoalSlider(int currentValue)
        {
            GoalText.text = (Goal - currentValue) + " / " + Goal;
            GoalSlider.DOValue((Goal - currentValue) / 3f, .5f)
                .SetUpdate(true)
                .SetEase(Ease.OutExpo)
                .Play()
                .OnComplete(() =>
                {
                    if (currentValue <= 0)
                    {
                        NextStep();
                    }
                });
        }

        /// <summary>
        /// Apple quest version of SetStep. It uses keys #AppleTutorStepN, fills both prompts and
        /// reports values 0 to 9. Unlike SetStep, it does not clear CanBreakStep, CanSkip or
        /// SelectItemId.
        /// </summary>
        public void SetQuestStep(AppleQuestTutorialStep step)
        {
            if (MyPlayer.instance.tutorial.AppleQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep) return;
            MyPlayer.instance.tutorial.AppleQuestTutorialStep = step;

            DescriptionNext.text = Localization.GetText("#AppleTutorStep" + ((int) MyPlayer.instance.tutorial.AppleQuestTutorialStep + 1));
            Description.text = Localization.GetText("#AppleTutorStep" + ((int) MyPlayer.instance.tutorial.AppleQuestTutorialStep + 1));

            if ((int) step >= 0 && (int) step <= 9)
                Analytics.StartAppleTutorialStep((int) step);
            
            StopAllCoroutines();
            switch (MyPlayer.instance.tutorial.AppleQuestTutorialStep)
            {
                case AppleQuestTutorialStep.SelectQuestInfo:
                    UpdateBack(new Vector2(-50, 110), new Vector2(3000, 800));
                    UpdateTextPosition(Vector2.up * -220);
                    break;
                // Back is hidden first, so UpdateBack takes its fade-in branch: the frame
                // reappears at the new place instead of gliding there.
                case AppleQuestTutorialStep.QuestConditionInfo:
                    TextBack.gameObject.SetActive(false);
                    Back.gameObject.SetActive(false);
                    UpdateBack(new Vector2(20, 30), new Vector2(3000, 800));
                    UpdateTextNextPosition(Vector2.up * -230, TutorialStage.Apple);
                    break;
                case AppleQuestTutorialStep.QuestRewardInfo:
                    UpdateBack(new Vector2(20, -150), new Vector2(3000, 800));
                    UpdateTextNextPosition(Vector2.zero, TutorialStage.Apple);
                    break;
                case AppleQuestTutorialStep.CloseQuest:
                    UpdateBack(new Vector2(270, 220), new Vector2(1500, 1500));
                    TextBackNext.Hide();
                    UpdateTextPosition(Vector2.up * -220);
                    break;
                // Shakes the target marker and starts SetToTarget. ListenerTargetFind gets
                // registered but ignores finds while this step is current.
                case AppleQuestTutorialStep.Progress:
                    Back.gameObject.SetActive(false);
                    TextBack.gameObject.SetActive(false);
                    ShakeEffect(SceneController.instance.targetUI.marker, false);
                    StartCoroutine(SetToTarget(2, TargetUI.TargetAnimationType.Leaf));
                    break;
                // Removes the target listener, locks the controller panel and re-enables only the
                // click trigger on the quest menu's scroll arrow.
                case AppleQuestTutorialStep.PressArrow:
                    Events.instance.RemoveListener<EventTargetFind>(ListenerTargetFind);
                    UpdateBack(new Vector2(-320, -30), new Vector2(1800, 1500));
                    UpdateTextPosition(Vector2.up);
                    ShakeEffect(SceneQuest.Instance.MenuQuest.OpenScrollTransform, false);
                    DisablePanel(SceneController.instance.panelController.transform);
                    SceneQuest.Instance.MenuQuest.OpenScrollTransform.GetComponent<UniRx.Triggers.ObservablePointerClickTrigger>().enabled = true;
                    break;
                // Locks both the quest menu and the controller panel, then re-enables only the
                // apple quest box's click trigger.
                case AppleQuestTutorialStep.PressQuestIcon:
                    UpdateBack(new Vector2(-370, -70), new Vector2(1900, 1500));
                    UpdateTextPosition(Vector2.up);
                    ShakeEffect(SceneQuest.Instance.MenuQuest.MainScroll.AppleQuestBoxTransfom, false);
                    DisablePanel(SceneQuest.Instance.MenuQuest.transform);
                    DisablePanel(SceneController.instance.panelController.transform);
                    Debug.Log(SceneQuest.Instance.MenuQuest.MainScroll.AppleQuestBoxTransfom);
                    SceneQuest.Instance.MenuQuest.MainScroll.AppleQuestBoxTransfom.GetComponent<UniRx.Triggers.ObservablePointerClickTrigger>().enabled = true;
                    break;
                // Back is hidden and then shown again through UpdateBack's fade-in branch, as in
                // QuestConditionInfo.
                case AppleQuestTutorialStep.ClaimReward:
                    UpdateTextPosition(Vector2.up * 0);
                    Back.gameObject.SetActive(false);
                    UpdateBack(new Vector2(50, -170), new Vector2(3000, 800));
                    break;
                case AppleQuestTutorialStep.FinalStep:
                    TextBack.gameObject.SetActive(false);
                    Back.gameObject.SetActive(false);
                    UpdateTextNextPosition(Vector2.up * 0, TutorialStage.Apple);
                    break;
                case AppleQuestTutorialStep.End:
                    TextBackNext.Hide();
                    Analytics.EndAppleTutorialStep();
                    break;
            }
        }

        public void NextStepQuest()
        {
            ResetStepValues();
            var nextStep = MyPlayer.instance.tutorial.AppleQuestTutorialStep + 1;
            SetQuestStep(nextStep);
        }

        /// <summary>
        /// Energy quest version of SetStep; Analytics covers values 0 to 5.
        /// </summary>
        public void SetEnergyStep(EnergyQuestTutorialStep step)
        {
            if (MyPlayer.instance.tutorial.EnergyQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep) return;
            MyPlayer.instance.tutorial.EnergyQuestTutorialStep = step;

            DescriptionNext.text = Localization.GetText("#EnergyTutorStep" + ((int) MyPlayer.instance.tutorial.EnergyQuestTutorialStep + 1));
            Description.text = Localization.GetText("#EnergyTutorStep" + ((int) MyPlayer.instance.tutorial.EnergyQuestTutorialStep + 1));

            if ((int) step >= 0 && (int) step <= 5)
                Analytics.StartEnergyTutorialStep((int) step);
            
            StopAllCoroutines();
            switch (MyPlayer.instance.tutorial.EnergyQuestTutorialStep)
            {
                case EnergyQuestTutorialStep.LowEnergy:
                    UpdateBack(new Vector2(-270, 250), new Vector2(2000, 2000));
                    UpdateTextNextPosition(Vector2.up * -220, TutorialStage.Energy);
                    break;
                // Locks the whole SceneController hierarchy until the next transition.
                case EnergyQuestTutorialStep.OpenQuest:
                    DisablePanel(SceneController.instance.transform);
                    Back.gameObject.SetActive(false);
                    TextBackNext.Hide();
                    break;
                case EnergyQuestTutorialStep.SelectQuestInfo:
                    DisablePanel(SceneController.instance.transform);
                    UpdateBack(new Vector2(-50, 110), new Vector2(3000, 800));
                    TextBackNext.Hide();
                    break;
                case EnergyQuestTutorialStep.AcceptQuest:
                    Back.gameObject.SetActive(false);
                    UpdateBack(new Vector2(20, 30), new Vector2(3000, 800));
                    UpdateTextNextPosition(Vector2.up * -220, TutorialStage.Energy);
                    break;
                // Glows the inventory button, sets SelectItemId, and tops apples up to at least
                // five. With no apples the player gets 5, with 3 they get 2 more, and with 5 or
                // more nothing is added.
                case EnergyQuestTutorialStep.Progress:
                    Back.gameObject.SetActive(false);
                    TextBackNext.Hide();
                    GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
                    MyPlayer.instance.tutorial.SelectItemId = 28;
                    var apple = MyPlayer.instance.items.Items.Find((PlayerItemsTemplate itm) => itm.itemInfo.itemName == "Apple");
                    if (apple == null || apple.itemCount < 5)
                    {
                        if (apple == null)
                        {
                            MyPlayer.instance.AddItem("Apple", 5, false);
                        }
                        else
                        {
                            MyPlayer.instance.AddItem("Apple", 5 - apple.itemCount, false);
                        }
                    }

                    break;
                case EnergyQuestTutorialStep.ClaimReward:
                    UpdateTextNextPosition(Vector2.up * 0, TutorialStage.Energy);
                    break;
                case EnergyQuestTutorialStep.End:
                    TextBackNext.Hide();
                    Analytics.EndEnergyTutorialStep();
                    break;
            }
        }

        public void NextStepEnergy()
        {
            ResetStepValues();
            var nextStep = MyPlayer.instance.tutorial.EnergyQuestTutorialStep + 1;
            SetEnergyStep(nextStep);
        }

        /// <summary>
        /// Rope quest version of SetStep; only values 0 and 1 go to Analytics. The Prepare case can
        /// advance again before this call returns.
        /// </summary>
        public void SetRopeStep(RopeQuestTutorialStep step)
        {
            if (MyPlayer.instance.tutorial.RopeQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep) return;
            MyPlayer.instance.tutorial.RopeQuestTutorialStep = step;

            DescriptionNext.text = Localization.GetText("#RopeTutorStep" + ((int) MyPlayer.instance.tutorial.RopeQuestTutorialStep + 1));
            Description.text = Localization.GetText("#RopeTutorStep" + ((int) MyPlayer.instance.tutorial.RopeQuestTutorialStep + 1));

            if ((int) step >= 0 && (int) step <= 1)
                Analytics.StartRopeTutorialStep((int) step);
            
            StopAllCoroutines();
            var temp = MyPlayer.instance.tutorial.RopeQuestTutorialStep;
            switch (temp)
            {
                case RopeQuestTutorialStep.Progress:
                    GlowEffect(SceneController.instance.CraftButtonTransform, GlowTarget.InventoryMenu);
                    GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
                    MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("Rope", 1);
                    TextBackNext.Hide();
                    break;
                // With five or more Leaf items already held, the step is passed at once through
                // SceneTutorial.instance's NextStepRope, which resets and requests the following
                // value.
                case RopeQuestTutorialStep.Prepare:
                    var apple = MyPlayer.instance.items.Items.Find((PlayerItemsTemplate itm) => itm.itemInfo.itemName == "Leaf");
                    if (apple != null && apple.itemCount >= 5)
                    {
                        SceneTutorial.instance.tutorialController.NextStepRope();
                    }

                    break;
                case RopeQuestTutorialStep.End:
                    TextBackNext.Hide();
                    Analytics.EndRopeTutorialStep();
                    break;
            }
        }

        public void NextStepRope()
        {
            ResetStepValues();
            var nextStep = MyPlayer.instance.tutorial.RopeQuestTutorialStep + 1;
            SetRopeStep(nextStep);
        }

        /// <summary>
        /// Bonfire counterpart of NextStep.
        /// </summary>
        public void NextStepBonFire()
        {
            ResetStepValues();
            var nextStep = MyPlayer.instance.tutorial.BonfireQuestTutorialStep + 1;
            SetBonfireStep(nextStep);
        }

        /// <summary>
        /// Bonfire quest version of SetStep, reporting values 0 to 8. Description goes through
        /// Regex.Unescape, so escape sequences such as \n in the localized text become real
        /// characters; DescriptionNext shows the text unchanged.
        /// </summary>
        public void SetBonfireStep(BonfireQuestTutorialStep step)
        {
            if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep) return;
            MyPlayer.instance.tutorial.BonfireQuestTutorialStep = step;

            DescriptionNext.text = Localization.GetText("#BonfireTutorStep" + ((int) MyPlayer.instance.tutorial.BonfireQuestTutorialStep + 1));
            var descr = Localization.GetText("#BonfireTutorStep" + ((int) MyPlayer.instance.tutorial.BonfireQuestTutorialStep + 1));
            Description.text = System.Text.RegularExpressions.Regex.Unescape(descr);

            if ((int) step >= 0 && (int) step <= 8)
                Analytics.StartBonfireTutorialStep((int) step);
            
            StopAllCoroutines();
            switch (MyPlayer.instance.tutorial.BonfireQuestTutorialStep)
            {
                case BonfireQuestTutorialStep.Progress:
                    MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("Firecamp", 1);
                    GlowEffect(SceneController.instance.CraftButtonTransform, GlowTarget.InventoryMenu);
                    GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
                    TextBackNext.Hide();
                    break;
                case BonfireQuestTutorialStep.LetsMakeFire:
                    UpdateBack(new Vector2(-250, 50), new Vector2(1300, 1300));
                    TextBackNext.Show(new Vector2(0, -200), TutorialStage.Bonfire);
                    break;
                case BonfireQuestTutorialStep.CloseInventory:
                    UpdateBack(new Vector2(270, 220), new Vector2(1500, 1500));
                    UpdateTextPosition(Vector2.zero);
                    TextBackNext.Hide();
                    break;
                case BonfireQuestTutorialStep.BuildMode:
                    UpdateBack(new Vector2(-320, 170), new Vector2(1500, 1500));
                    UpdateTextPosition(Vector2.up * -200);
                    TextBackNext.Hide();
                    // Locks the quest menu's controls and records it for ResetStepValues.
                    _currentPanel = SceneQuest.Instance.MenuQuest.transform;
                    _disabledPanels.Add(_currentPanel);
                    SetPanelEnable(false);
                    break;
                case BonfireQuestTutorialStep.BonfireMenu:
                    UpdateBack(new Vector2(0, -190), new Vector2(2500, 1000));
                    UpdateTextPosition(Vector2.zero);
                    TextBackNext.Hide();
                    Back.gameObject.SetActive(false);
                    break;
                case BonfireQuestTutorialStep.SelectBonfire:
                    UpdateTextPosition(Vector2.zero);
                    TextBackNext.Hide();
                    break;
                // Locks six controls one by one, each recorded so ResetStepValues unlocks it, and
                // shakes the build button.
                case BonfireQuestTutorialStep.FindPlace:
                    Back.gameObject.SetActive(false);
                    UpdateTextPosition(Vector2.zero);
                    TextBackNext.Hide();
                    DisablePanel(SceneController.instance.tutorialObject.SpecialButton.transform);
                    DisablePanel(SceneController.instance.tutorialObject.BtnAction.transform);
                    DisablePanel(SceneController.instance.tutorialObject.btnInventory.transform);
                    DisablePanel(SceneController.instance.tutorialObject.BtnSettings.transform);
                    DisablePanel(SceneController.instance.tutorialObject.bntbuild.transform);
                    DisablePanel(SceneQuest.Instance.MenuQuest.transform);
                    ShakeEffect(SceneController.instance.tutorialObject.BuildButton.transform);
                    break;
                case BonfireQuestTutorialStep.CloseBuildingMode:
                    UpdateBack(new Vector2(-270, 220), new Vector2(1500, 1500));
                    UpdateTextPosition(Vector2.up * -200);
                    TextBackNext.Hide();
                    DisablePanel(SceneQuest.Instance.MenuQuest.transform);
                    break;
                case BonfireQuestTutorialStep.Final:
                    TextBack.gameObject.SetActive(false);
                    UpdateBack(Vector2.zero, new Vector2(1500, 1500));
                    TextBackNext.Show(new Vector2(0, -200), TutorialStage.Bonfire);
                    break;
                case BonfireQuestTutorialStep.End:
                    Back.gameObject.SetActive(false);
                    TextBackNext.Hide();
                    Analytics.EndBonfireTutorialStep();
                    break;
            }
        }

        /// <summary>
        /// Hunt quest version of SetStep, reporting values 0 to 4; Progress polls every frame for
        /// the nearest animal of the given type.
        /// </summary>
        public void SetHuntStep(HuntQuestTutorialStep step)
        {
            if (MyPlayer.instance.tutorial.HuntQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep) return;
            MyPlayer.instance.tutorial.HuntQuestTutorialStep = step;

            DescriptionNext.text = Localization.GetText("#HuntTutorStep" + ((int) MyPlayer.instance.tutorial.HuntQuestTutorialStep + 1));
            Description.text = Localization.GetText("#HuntTutorStep" + ((int) MyPlayer.instance.tutorial.HuntQuestTutorialStep + 1));

            if ((int) step >= 0 && (int) step <= 4)
                Analytics.StartHuntTutorialStep((int) step);
            
            StopAllCoroutines();
            switch (MyPlayer.instance.tutorial.HuntQuestTutorialStep)
            {
                case HuntQuestTutorialStep.Progress:
                    TextBackNext.Hide();
                    StartCoroutine(SetToTargetAnimal(1017));
                    break;
                case HuntQuestTutorialStep.OpenInventory:
                    UpdateBack(new Vector2(0, -220), new Vector2(2900, 1500));
                    UpdateTextPosition(new Vector2(0, 0));
                    GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
                    break;
                case HuntQuestTutorialStep.ResourcesInfo:
                    TextBackNext.Show(new Vector2(0, -250), TutorialStage.Hunt);
                    TextBack.gameObject.SetActive(false);
                    UpdateBack(new Vector2(-70, 40), new Vector2(2300, 1500));
                    break;
                case HuntQuestTutorialStep.EggsInfo:
                    UpdateBack(new Vector2(-70, 40), new Vector2(2300, 1500));
                    TextBackNext.Show(new Vector2(0, -250), TutorialStage.Hunt);
                    break;
                case HuntQuestTutorialStep.CloseMenu:
                    UpdateBack(new Vector2(320, 240), new Vector2(1500, 1500));
                    TextBackNext.Hide();
                    UpdateTextPosition(new Vector2(0, -230));
                    break;
                case HuntQuestTutorialStep.End:
                    Back.gameObject.SetActive(false);
                    TextBack.gameObject.SetActive(false);
                    TextBackNext.Hide();
                    Analytics.EndHuntTutorialStep();
                    break;
            }
        }

        public void NextStepHunt()
        {
            ResetStepValues();
            var nextStep = MyPlayer.instance.tutorial.HuntQuestTutorialStep + 1;
            SetHuntStep(nextStep);
        }

        /// <summary>
        /// Dino quest version of SetStep, reporting values 0 to 7.
        /// </summary>
        public void SetDinoStep(DinoQuestTutorialStep step)
        {
            if (MyPlayer.instance.tutorial.DinoQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep) return;
            MyPlayer.instance.tutorial.DinoQuestTutorialStep = step;

            DescriptionNext.text = Localization.GetText("#DinoTutorStep" + ((int) MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1));
            Description.text = Localization.GetText("#DinoTutorStep" + ((int) MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1));

            if ((int) step >= 0 && (int) step <= 7)
                Analytics.StartDinoTutorialStep((int) step);
            
            StopAllCoroutines();
            switch (MyPlayer.instance.tutorial.DinoQuestTutorialStep)
            {
                // Locks the controller panel, then re-enables the pet call button and the dino
                // button; the re-enable must come after the lock.
                case DinoQuestTutorialStep.OpenDinoMenu:
                    UpdateBack(new Vector2(260, 240), new Vector2(1500, 1500));
                    UpdateTextPosition(new Vector2(0, -200));
                    GlowEffect(SceneController.instance.DinoButtonTransform, GlowTarget.InventoryMenu);
                    _currentPanel = SceneController.instance.panelController.transform;
                    _disabledPanels.Add(_currentPanel);
                    SetPanelEnable(false);
                    SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform().GetComponent<Button>().enabled = true;
                    SceneController.instance.DinoButtonTransform.GetComponent<Button>().enabled = true;
                    break;
                // Pulses the Galimim entry and plays the gradient on its first child.
                case DinoQuestTutorialStep.SelectGalimim:
                    UpdateBack(new Vector2(-150, -50), new Vector2(2500, 1000));
                    HighlightEffect(SceneOption.instance.panelPet.GetDinoTransform("Galimim"), 1.05f, 1f);
                    GradientEffect(SceneOption.instance.panelPet.GetDinoTransform("Galimim").GetChild(0), 1f, 1f);
                    UpdateTextPosition(new Vector2(0, -230));
                    break;
                // Locks the pet panel and then re-enables only the tame button, which is pulsed
                // and marked with the gradient.
                case DinoQuestTutorialStep.TameGalimim:
                    UpdateBack(new Vector2(200, -200), new Vector2(2500, 1500));
                    HighlightEffect(SceneOption.instance.panelPet.panelPetTame.GetButtonTameTransform(), 1.1f, .5f, .4f);
                    GradientEffect(SceneOption.instance.panelPet.panelPetTame.GetButtonTameTransform(), .4f, .9f);
                    UpdateTextPosition(Vector2.zero);

                    _currentPanel = SceneOption.instance.panelPet.transform;
                    _disabledPanels.Add(_currentPanel);
                    SetPanelEnable(false);
                    SceneOption.instance.panelPet.panelPetTame.GetButtonTameTransform().GetComponent<Button>().enabled = true;
                    break;
                case DinoQuestTutorialStep.CallGalimim:
                    UpdateBack(new Vector2(200, -200), new Vector2(2500, 1500));
                    HighlightEffect(SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform(), 1.1f, .4f, .4f);
                    GradientEffect(SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform(), .4f, .9f);
                    UpdateTextPosition(Vector2.zero);
                    DisablePanel(SceneOption.instance.panelPet.transform);
                    DisablePanel(SceneOption.instance.panelPet.panelPetTame.panelColor.transform);
                    SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform().GetComponent<Button>().enabled = true;
                    break;
                // Locks the info button's hierarchy and also disables InfoButton itself directly.
                case DinoQuestTutorialStep.CloseMenu:
                    TextBackNext.Hide();
                    UpdateBack(new Vector2(320, 240), new Vector2(1500, 1500));
                    UpdateTextPosition(new Vector2(0, 0));
                    DisablePanel(SceneOption.instance.panelPet.panelPetTame.InfoButton.transform);
                    SceneOption.instance.panelPet.panelPetTame.InfoButton.enabled = false;
                    break;
                case DinoQuestTutorialStep.MountInfo:
                    TextBack.gameObject.SetActive(false);
                    UpdateBack(new Vector2(300, -200), new Vector2(1500, 1500));
                    TextBackNext.Show(new Vector2(0, -250), TutorialStage.Dino);
                    DisablePanel(SceneController.instance.panelController.transform);
                    SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform().GetComponent<Button>().enabled = true;
                    break;
                case DinoQuestTutorialStep.MountUp:
                    TextBackNext.Hide();
                    UpdateBack(new Vector2(300, -200), new Vector2(1500, 1500));
                    UpdateTextPosition(new Vector2(0, 0));
                    DisablePanel(SceneController.instance.panelController.transform);
                    SceneController.instance.tutorialObject.MountButton.GetComponent<Button>().enabled = true;
                    ShakeEffect(SceneController.instance.tutorialObject.MountButton.transform);
                    break;
                case DinoQuestTutorialStep.PetInfo:
                    Hand.gameObject.SetActive(false);
                    UpdateBack(new Vector2(0, 0), new Vector2(1500, 1500));
                    TextBack.gameObject.SetActive(false);
                    MessagePanel.ShowMessage(Localization.GetText("#DinoTutorStep" + ((int) MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1)), TutorialStage.Dino);
                    break;
                case DinoQuestTutorialStep.End:
                    Back.gameObject.SetActive(false);
                    Analytics.EndDinoTutorialStep();
                    break;
            }
        }

        /// <summary>
        /// Records and locks a panel in one call; the lock lasts until the next ResetStepValues.
        /// </summary>
        public void DisablePanel(Transform panelTransform)
        {
            _currentPanel = panelTransform;
            _disabledPanels.Add(_currentPanel);
            SetPanelEnable(false);
        }

        /// <summary>
        /// Dino counterpart of NextStep.
        /// </summary>
        public void NextStepDino()
        {
            ResetStepValues();
            var nextStep = MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1;
            SetDinoStep(nextStep);
        }

        /// <summary>
        /// Shows the gift tutorial object; nothing in this class hides it again.
        /// </summary>
        public void ShowGiftTutorial()
        {
            GiftTutorial.SetActive(true);
        }
    }
}
