/*
 * Static holder for the tutorial controller, set in Awake.
 */
using UnityEngine;
using Survival.Interface.Game.Tutorial;

public class SceneTutorial : MonoBehaviour
{

    public static SceneTutorial instance;
    public TutorialController tutorialController;

    private void Awake()
    {
        instance = this;
    }
}
