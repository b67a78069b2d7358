/*
 * Drives the on-screen controls: it switches between the movement and build button sets, passes
 * button presses to the player controller and scene panels, and keeps the run indicator and aim
 * circle in step through event listeners held only while enabled. Each build-mode change goes
 * through the private SetActionBtn, which also advances tutorial steps and raises the aim-circle
 * event that ShowAimCircleListener handles.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JoystickController : MonoBehaviour
{
	public BuildScript buildScript;
	public GameObject goAim;
	public GameObject[] BtnMove;
	public GameObject[] BtnBuild;
	public Image btn_build;
	public Sprite btn_build_on;
	public Sprite btn_build_off;

	public bool isBuild;

	public GameObject speedEnabled;
	
	
	void OnEnable()
	{
		Events.instance.AddListener<EventUpdateSpeedBtn>(UpdateSpeedBtnListener);
		Events.instance.AddListener<EventUpdateAimCircle>(ShowAimCircleListener);
		// Enabling resets to movement mode, which also runs the tutorial and aim-circle steps.
		SetActionBtn(false);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<EventUpdateSpeedBtn>(UpdateSpeedBtnListener);
		Events.instance.RemoveListener<EventUpdateAimCircle>(ShowAimCircleListener);
		// Listeners are removed to match OnEnable, so a disabled panel receives no events.
		Resources.UnloadUnusedAssets();
	}

	void UpdateSpeedBtnListener(EventUpdateSpeedBtn arg)
	{
		UpdateSpeedImage();
	}

	void ShowAimCircleListener(EventUpdateAimCircle arg)
	{
		if (goAim != null)
		{
			goAim.SetActive(this.isBuild || MyPlayer.instance.items.ShootingWeaponIsEqiped());
		}
	}

	public void SwithActionBtn()
	{
		isBuild = !isBuild;
		SetActionBtn();
	}


	public void SetActionBtn(bool value)
	{
		isBuild = value;
		SetActionBtn();
	}

	public void SetBuildOff()
	{
		// Returning early keeps a redundant switch-off from repeating the tutorial and aim-circle
		// steps.
		if (!isBuild)
		{
			return;
		}
		
		isBuild = false;
		SetActionBtn();
	}

	private void SetActionBtn()
	{
		if (btn_build != null)
		{
			btn_build.sprite = isBuild ? btn_build_off : btn_build_on;
		}

		foreach (var b in BtnMove)
		{
			b.SetActive(!isBuild);
		}


		foreach (var b in BtnBuild)
		{
			b.SetActive(isBuild);
		}
		
		
		// Every mode change advances the general tutorial while its quest flag is unset.
		if (!MyPlayer.instance.tutorial.tutorialQuest)
		{
			Debug.Log("TutorialNextStep");
			WorldEvents.TutorialNextStep();
		}
		
		// The bonfire tutorial moves on only at its build-mode or close-building steps, in either
		// toggle direction.
		if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep ==
			Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep.BuildMode ||
			MyPlayer.instance.tutorial.BonfireQuestTutorialStep ==
			Survival.Interface.Game.Tutorial.BonfireQuestTutorialStep.CloseBuildingMode)
		{
			SceneTutorial.instance.tutorialController.NextStepBonFire();
		}
		// Raised last so the aim listener reads the already updated isBuild.
		WorldEvents.UpdateAimCircle();
	}


	public void JumpButtonClick()
	{
		UserControlPerson.instance.JumpClick();
	}

	public void AttackButtonClick()
	{
		UserControlPerson.instance.m_Character.AttackButtonClick();
	}

	public void SpeedButtonSwith()
	{
		UserControlPerson.instance.RunClick();
	}

	public void SwitchAnimator()
	{
		UserControlPerson.instance.SwitchAnimator();
		if (!MyPlayer.instance.tutorial.tutorialQuest)
		{
			WorldEvents.TutorialNextStep();
		}
	}

	public void UpdateSpeedImage()
	{
		// Nothing changes until the player controller exists.
		if (UserControlPerson.instance != null)
		{
			if (UserControlPerson.instance.isRunning)
			{
				// Running is cancelled once FOOD is zero or less; otherwise the indicator stays on
				// while running.
				if (MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) <= 0)
				{
					UserControlPerson.instance.isRunning = false;
					PlayerMoveSound.instance.SetIsWalk(false);
					speedEnabled.SetActive(false);	
				}
				else
				{
					speedEnabled.SetActive(true);
				}
			}
			else
			{
				speedEnabled.SetActive(false);
			}
		}
	}

	public void TakeScreenShot()
	{
		SceneOther.instance.panelShare.StartShareScreenShot();
	}
	
	public void OpenRouletteEgg()
	{
		CanvasSwitcher.SwitchOnCanvas(SceneRoulette.instance.panelRoulette.transform.root.GetComponent<Canvas>(),
			() => { SceneRoulette.instance.panelRoulette.Show(false); });
	}

	public void ShowPanelAdmin()
	{
		SceneOther.instance.panelAdmin.Show();
	}
	
	public void ShowNewsPanel()
	{
		CanvasSwitcher.SwitchOnCanvas(SceneNews.instance.NewsPanel.transform.root.GetComponent<Canvas>(),
			() => { SceneNews.instance.NewsPanel.Show(); });
	}
}
