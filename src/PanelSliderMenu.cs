/*
 * Slide-out side menu. BtnClick toggles it between the "Open" and "Close" animator states and
 * swaps the button sprite to match. isShow starts true, so the first click closes the menu. The
 * Open* handlers each show one tab of the options panel. OpenPet and OpenInventory also advance
 * tutorial steps when the player is at the matching step.
 */
using DG.Tweening;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using UnityEngine.UI;

public class PanelSliderMenu : MonoBehaviour {
    public Image imgBtn;
    public Sprite spriteOpen;
    public Sprite spriteClose;

    private Animator anim;

    private bool isShow = true;

    void Start() {
        // Show and Hide use this Animator, which is only fetched here in Start.
        anim = GetComponent<Animator>();
    }

    public void Show() {
        isShow = true;
        anim.Play("Open");
        imgBtn.sprite = spriteOpen;
    }
    public void Hide() {
        isShow = false;
        anim.Play("Close");
        imgBtn.sprite = spriteClose;
    }
    public void BtnClick() {
        if (isShow) {
            Hide();
        }
        else {
            Show();
        }
    }
    public void OpenMap() {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Map);
    }
    public void OpenShop() {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
    }
    public void OpenPet() {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Pet);
        // The dino tutorial advances only from its Start step, and only after the Pet tab has been
        // opened.
        if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == DinoQuestTutorialStep.Start) {
            SceneTutorial.instance.tutorialController.NextStepDino();
        }
    }
    public void OpenCraft() {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Craft);
    }
    public void OpenInventory() {
        // These two checks are independent, so one click can advance both the main tutorial and
        // the hunt tutorial before the Bag tab opens.
        if (MyPlayer.instance.tutorial.TutorialStep == TutorialSteps.OpenInventory1)
            SceneTutorial.instance.tutorialController.NextStep();
        if (MyPlayer.instance.tutorial.HuntQuestTutorialStep == HuntQuestTutorialStep.OpenInventory)
            SceneTutorial.instance.tutorialController.NextStepHunt();
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Bag);
    }
    public void OpenSettings() {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Settings);
    }
}
