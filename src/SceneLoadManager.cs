/*
 * Loads the scenes in scenelist one after another as additive scenes, then starts or resumes the
 * game. Each sceneLoaded event takes the next name and appends QualityManager.prefixScene to it.
 * The last name is loaded by a coroutine that waits for it and then calls StartGame. StartGame
 * either builds a new game, with or without the tutorial, from the static IsNewGame and IsTutorial
 * flags set beforehand, or loads SaveController.CurrentSlot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.SceneManagement;
using Survival.Interface.Game.Tutorial;
public class SceneLoadManager : MonoBehaviour
{
    public List<string> scenelist;
    public static bool IsNewGame = false;
    public static bool IsTutorial = false;

    void Start()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += sceneLoaded;
        LoadSceneList();
    }

    private void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= sceneLoaded;
    }

    private void sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        LoadSceneList();
    }

    /// <summary>
    /// Works through the list from the front. With [A, B], A loads asynchronously and the list
    /// becomes [B]; when A finishes, B is the only entry left, so it goes through LoadLastScene.
    /// Once the list is empty, the next call raises UIIsLoaded.
    /// </summary>
    private void LoadSceneList()
    {
        if (scenelist.Count > 0)
        {
            if (scenelist.Count == 1)
            {
                StartCoroutine(LoadLastScene(scenelist[0] + QualityManager.prefixScene));
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scenelist[0] + QualityManager.prefixScene, LoadSceneMode.Additive);
            }
            scenelist.RemoveAt(0);
        }
        else
        {
            WorldEvents.UIIsLoaded();
        }
    }

    private IEnumerator LoadLastScene(string sceneName)
    {
        AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        StartGame();
    }

    private void StartGame()
    {
        // Marks the action checker active and logs an enter action at the player's x and z,
        // stamped with the network UTC time.
        Survival.Obritra.AtomicActionChecker.GameActive = true;
        Survival.Obritra.AtomicActionChecker.AddAction(new Survival.Obritra.AtomicEnter
        {
            Position = new Survival.Obritra.Coordinate
            {
                X = SceneIsland.instance.player.position.x,
                Z = SceneIsland.instance.player.position.z
            },
            Time = MyNetworkTime.Instance.GetTimeUTC()
        });
        MyPlayer.instance.inMenu = false;
        SceneController.instance.panelController.Show();

        if(IsNewGame)
        {
            SceneTutorial.instance.tutorialController.gameObject.SetActive(true);
            SceneIsland.instance.saveManager.NewGame();
            // Both static flags are cleared after use, so a later scene load resumes a save
            // instead of starting a new game.
            IsNewGame = false;
            if (IsTutorial == true)
            {
                YesTutorial();
            }
            else
            {
                NoTutorial();
            }
            
            IsTutorial = false;
            SceneTutorial.instance.tutorialController.SetTutorial();
        }
        else
        {
            SceneIsland.instance.saveManager.LoadGame(SaveController.CurrentSlot);            
        }   
        
        if(Balance.pixelMod)
        {
            MyPlayer.instance.AddPixelModItem();
        }
    }

    /// <summary>
    /// Resets the tutorial step and gives the tutorial start items. Difficulty comes from the
    /// PlayerPrefs key Difficult, with a default of 0.
    /// </summary>
    public void YesTutorial()
    {
        MyPlayer.instance.difficult.difficult = (Difficult)PlayerPrefs.GetInt("Difficult", 0);
        SceneTutorial.instance.tutorialController.ResetStep();
        MyPlayer.instance.tutorial.tutorialQuest = false;
        MyPlayer.instance.AddStartItemsTutorial();
        SceneIsland.instance.saveManager.SaveGame(null, true);
        MyPlayer.instance.tutorial.AppleQuestTutorialStep = AppleQuestTutorialStep.PressQuestMenu;
        MyPlayer.instance.tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep.None;
    }

    /// <summary>
    /// Same as YesTutorial but with the non-tutorial start items and tutorialQuest set to true, and
    /// the save happens after every field is set.
    /// </summary>
    public void NoTutorial()
    {
        MyPlayer.instance.difficult.difficult = (Difficult)PlayerPrefs.GetInt("Difficult", 0);
        MyPlayer.instance.AddStartItemsNoTutorial();
        MyPlayer.instance.tutorial.tutorialQuest = true;
        MyPlayer.instance.tutorial.AppleQuestTutorialStep = AppleQuestTutorialStep.PressQuestMenu;        
        MyPlayer.instance.tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep.None;

        SceneIsland.instance.saveManager.SaveGame(null, true);
    }
}
