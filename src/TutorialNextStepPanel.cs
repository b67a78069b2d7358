/*
 * Slides a tutorial prompt to a given anchored position and, when NextStep is invoked, advances
 * the tutorial controller along the branch matching the stage passed to Show. Unlike the message
 * panel, advancing does not hide the panel; Hide must be called separately, and it kills tweens on
 * the transform before deactivating. The slide runs on unscaled time through SetUpdate(true), so
 * it also moves while the game is paused.
 */
using UnityEngine;
using DG.Tweening;
using Survival.Interface.Game.Tutorial;
using UniRx;

public class TutorialNextStepPanel : MonoBehaviour
{
    private TutorialStage _stage;

    public RectTransform RectTransform;

    void Start()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // CompositeDisposable.Clear disposes every subscription it holds and empties it, so the
        // same instance can be reused after the panel is enabled again.
        _disposables.Clear();
    }

    public void Show(Vector2 position, TutorialStage stage)
    {
        _stage = stage;
        gameObject.SetActive(true);
        RectTransform.DOAnchorPos(position, 0.4f).SetEase(Ease.InOutExpo).SetUpdate(true).Play();
    }

    public void Hide()
    {
        transform.DOKill();
        gameObject.SetActive(false);
    }

    public void NextStep()
    {
        // Calling NextStep before any Show uses the field's default stage value.
        switch (_stage)
        {
            case TutorialStage.Main:
                SceneTutorial.instance.tutorialController.NextStep();
                break;
            case TutorialStage.Apple:
                SceneTutorial.instance.tutorialController.NextStepQuest();
                break;
            case TutorialStage.Energy:
                SceneTutorial.instance.tutorialController.NextStepEnergy();
                break;
            case TutorialStage.Rope:
                SceneTutorial.instance.tutorialController.NextStepRope();
                break;
            case TutorialStage.Bonfire:
                SceneTutorial.instance.tutorialController.NextStepBonFire();
                break;
            case TutorialStage.Hunt:
                SceneTutorial.instance.tutorialController.NextStepHunt();
                break;
            case TutorialStage.Dino:
                SceneTutorial.instance.tutorialController.NextStepDino();
                break;
        }
    }

    private CompositeDisposable _disposables = new CompositeDisposable();
}
