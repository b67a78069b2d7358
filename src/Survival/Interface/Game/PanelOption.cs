/*
 * Drives the tabbed in-game menu: a row of toggles selects which of the parallel panel and label
 * objects is visible. Opening the menu pauses the game through MApplication flags, and disabling
 * it clears them. ShowGroup, also reached through the craft-place event registered in Init,
 * activates the object, forces one toggle on and then syncs the panels through
 * ToogleOnValueChanged, which also plays the tab sound and moves tutorial glows. Hide adds
 * tutorial step advancement and a periodic interstitial attempt on top of the plain deactivation
 * that HideForce and Close perform. Init must be called for the event listener, and OnDestroy
 * removes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Survival.Interface.Game
{
	public class PanelOption :  MonoBehaviour
	{
		/// <summary>
		/// Tab toggles, indexed in parallel with toggleTextGroup and panelGroup; those two arrays
		/// must be at least as long as this one, though their entries may be null.
		/// </summary>
		public Toggle[] toggleGroup;
		public GameObject[] toggleTextGroup;
		public GameObject[] panelGroup;
		public GameObject CloseButton;
		
		/// <summary>
		/// Counts Hide calls outside the main tutorial since the last interstitial that actually
		/// showed; it lives only as long as this component.
		/// </summary>
		private int hideCounter;

		public void Init()
		{
			Events.instance.AddListener<EventOpenCraftPlace>(OpenCraftPlaceListener);
		}

		private void OnDestroy()
		{
			Events.instance.RemoveListener<EventOpenCraftPlace>(OpenCraftPlaceListener);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Order matters: Show runs first so OnEnable fires, then the exclusive toggle state is
		/// set, and only then are the panels synced to it. The enum value is used directly as a
		/// toggleGroup index.
		/// </summary>
		public void ShowGroup(OptionTabs tab)
		{
			Show();
			ToogleActive((int)tab);
			ToogleOnValueChanged();
		}

		public void Hide()
		{
		
			// During the main tutorial the menu only closes, advancing the step when it is
			// CloseInventory1; the quest glows, the ad counter and the asset unload below are
			// skipped here, though OnDisable still unloads.
			if (MyPlayer.instance.tutorial.isEnable)
			{
				if(MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.CloseInventory1)
				{
					SceneTutorial.instance.tutorialController.NextStep();
					gameObject.SetActive(false);
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			else
			{
				// If a quest still needs the menu (energy or rope in progress, bonfire at
				// CraftInventory), the inventory button glows again so the player reopens it; rope
				// and bonfire also make the craft button glow.
				if (MyPlayer.instance.tutorial.EnergyQuestTutorialStep == Tutorial.EnergyQuestTutorialStep.Progress ||
				    MyPlayer.instance.tutorial.RopeQuestTutorialStep   == Tutorial.RopeQuestTutorialStep.Progress ||
				    MyPlayer.instance.tutorial.BonfireQuestTutorialStep == Tutorial.BonfireQuestTutorialStep.CraftInventory )
				{
					SceneTutorial.instance.tutorialController.ResetStepValues();
					SceneTutorial.instance.tutorialController.GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, Tutorial.GlowTarget.InventoryButton);

					if (MyPlayer.instance.tutorial.RopeQuestTutorialStep == Tutorial.RopeQuestTutorialStep.Progress ||
					    MyPlayer.instance.tutorial.BonfireQuestTutorialStep == Tutorial.BonfireQuestTutorialStep.CraftInventory)
					{
						SceneTutorial.instance.tutorialController.GlowEffect(SceneController.instance.CraftButtonTransform, Tutorial.GlowTarget.InventoryMenu);
					}
				}
				
				// Each of these checks is independent, so several quest lines can advance on the
				// same close.
				if(MyPlayer.instance.tutorial.BonfireQuestTutorialStep == Tutorial.BonfireQuestTutorialStep.CloseInventory)
				{
					SceneTutorial.instance.tutorialController.NextStepBonFire();
				}

				if (MyPlayer.instance.tutorial.HuntQuestTutorialStep == Tutorial.HuntQuestTutorialStep.CloseMenu)
				{
					SceneTutorial.instance.tutorialController.NextStepHunt();
				}
				
				if (MyPlayer.instance.tutorial.DinoQuestTutorialStep == Tutorial.DinoQuestTutorialStep.CloseMenu)
				{
					SceneTutorial.instance.tutorialController.NextStepDino();
				}
				
				gameObject.SetActive(false);
				
				// The counter reaches 5 on the fifth close, and the interstitial is requested then
				// and on every later close until a call returns true, which is the only reset. For
				// example, 4 becomes 5 and the request fails, then 6 requests again.
				hideCounter ++;
				if (hideCounter >= 5)
				{
					if (MyAppodeal.showInterstitial("Hide_Inventory"))
					{
						hideCounter = 0;
					}
				}	

				Resources.UnloadUnusedAssets();
			}
		}

		/// <summary>
		/// Plain deactivation without tutorial or ad handling; the OnDisable cleanup still runs.
		/// </summary>
		public void HideForce()
		{
			gameObject.SetActive(false);
		}
		
		public void Close()
		{
			gameObject.SetActive(false);
		}

		void OnEnable()
		{
			// These flags stay set while the panel is active and are cleared in OnDisable, so
			// every path that hides the object unpauses the game.
			MApplication.pause = true;
			MApplication.fullMenu = true;
			UnityCallSDK.Instance.CloseBanner();
			UnityCallSDK.Instance.opened = true;
		}

		void OnDisable()
		{
			// Clears the craft panel's selected type so the next opening does not carry over the
			// previous selection.
			SceneOption.instance.panelCraft.ResetSelectType();
			MApplication.pause = false;
			MApplication.fullMenu = false;

			Resources.UnloadUnusedAssets();
			MenuSound.BagClose();
			UnityCallSDK.Instance.opened = false;
		}

		public void Start()
		{
			ToogleOnValueChanged();

			// In quest-tutorial mode the trigger on toggle 3 is turned off at start, matching what
			// ToogleTaskClick does in the other mode.
			if (MyPlayer.instance.tutorial.tutorialQuest)
			{
				toggleGroup[3].GetComponent<EventTrigger>().enabled = false;
			}
		}

		private void OpenCraftPlaceListener(EventOpenCraftPlace arg)
		{
			SceneOption.instance.panelCraft.SetCraftPlace(arg.type);
			ShowGroup(OptionTabs.Craft);
		}
		
		public void ToogleOnValueChanged()
		{
			// Shows each toggle's panel and label only while that toggle is on, and moves on
			// toggles to the end of their sibling list so they draw above the others.
			for (int i = 0; i < toggleGroup.Length; i++)
			{
				if (panelGroup[i] != null)
				{
					panelGroup[i].SetActive(toggleGroup[i].isOn);
				}

				if (toggleTextGroup[i] != null)
				{
					toggleTextGroup[i].SetActive(toggleGroup[i].isOn);
				}
				
				if(toggleGroup[i].isOn) toggleGroup[i].transform.SetAsLastSibling();
			}

			// Index of the first on toggle; it stays 0 if none is on, so the index-0 sound plays
			// in that case.
			int select = 0;
			for (int i = 0; i < toggleGroup.Length; i++)
			{
				if (toggleGroup[i].isOn)
				{
					select = i;

					// When a quest step waits on a specific tab (1 for energy, 2 for rope and
					// bonfire) and another tab was picked, the glow moves to the required tab;
					// only the first matching quest is handled.
					if (MyPlayer.instance.tutorial.EnergyQuestTutorialStep == Tutorial.EnergyQuestTutorialStep.Progress && i != 1)
					{
						SceneTutorial.instance.tutorialController.ResetStepValues();
						SceneTutorial.instance.tutorialController.GlowEffect(toggleGroup[1].transform, Tutorial.GlowTarget.TabOptionSlot);
					}
					else if(MyPlayer.instance.tutorial.RopeQuestTutorialStep == Tutorial.RopeQuestTutorialStep.Progress && i != 2)
					{
						SceneTutorial.instance.tutorialController.ResetStepValues();
						SceneTutorial.instance.tutorialController.GlowEffect(toggleGroup[2].transform, Tutorial.GlowTarget.TabOptionSlot);
					}
					else if(MyPlayer.instance.tutorial.BonfireQuestTutorialStep == Tutorial.BonfireQuestTutorialStep.CraftInventory && i != 2)
					{
						SceneTutorial.instance.tutorialController.ResetStepValues();
						SceneTutorial.instance.tutorialController.GlowEffect(toggleGroup[2].transform, Tutorial.GlowTarget.TabOptionSlot);
					}
					
					break;
				}
			}

			// Indices outside 0–7 play no sound.
			switch (select)
			{
				case 0:
					MenuSound.InventoryOpen();
					break;
				case 1:
					MenuSound.InventoryOpen();
					break;
				case 2:
					MenuSound.CraftOpen();
					break;
				case 3:
					MenuSound.QuestsOpen();
					break;
				case 4:
					MenuSound.ShopOpen();
					break;
				case 5:
					MenuSound.MapOpen();
					break;
				case 6:
					MenuSound.InventoryOpen();
					break;
				case 7:
					MenuSound.PetShopOpen();
					break;
			}
		}

		public void ToogleTaskClick()
		{
			// Outside quest-tutorial mode, a click advances the main tutorial once, then the
			// toggle's trigger is disabled so later clicks on that tab stop advancing it. The next
			// three methods follow the same pattern for tabs 2, 7 and 1.
			if (!MyPlayer.instance.tutorial.tutorialQuest)
			{
				SceneTutorial.instance.tutorialController.NextStep();
				toggleGroup[3].GetComponent<EventTrigger>().enabled = false;
			}
		}

		public void ToogleCraftClick()
		{
			if (!MyPlayer.instance.tutorial.tutorialQuest)
			{
				SceneTutorial.instance.tutorialController.NextStep();               
				toggleGroup[2].GetComponent<EventTrigger>().enabled = false;
			}
		}

		public void TooglePetClick()
		{
			if (!MyPlayer.instance.tutorial.tutorialQuest)
			{
				SceneTutorial.instance.tutorialController.NextStep();
				toggleGroup[7].GetComponent<EventTrigger>().enabled = false;
			}
		}

		public void ToogleInventoryClick()
		{
			if (!MyPlayer.instance.tutorial.tutorialQuest)
			{
				SceneTutorial.instance.tutorialController.NextStep();   
				toggleGroup[1].GetComponent<EventTrigger>().enabled = false;
			}
		}

		public void ToogleCraftWeaponClick()
		{
			if (!MyPlayer.instance.tutorial.tutorialQuest)
			{
				// Advances only at the weapon-category step, and the trigger stays enabled.
				if (MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.SwitchToWeaponCategiry)
				{
					SceneTutorial.instance.tutorialController.NextStep();
				}
			}
		}

		/// <summary>
		/// Clears every toggle, then turns on only the given one; an id outside the array throws.
		/// It does not sync panels, so ShowGroup follows it with ToogleOnValueChanged.
		/// </summary>
		public void ToogleActive(int id)
		{
			for (int i = 0; i < toggleGroup.Length; i++)
			{
				toggleGroup[i].isOn = false;
			}
			toggleGroup[id].isOn=true;
			toggleGroup[id].transform.SetAsLastSibling();
		}

		/// <summary>
		/// Leaves only tab id clickable, both as a Toggle and through its EventTrigger if present;
		/// an id outside the range disables every tab instead of throwing.
		/// </summary>
		public void SetEnable(int id)
		{
			for (int i = 0; i < toggleGroup.Length; i++)
			{
                bool enable = i == id;
				toggleGroup[i].interactable = enable;
				var event_trigger = toggleGroup[i].GetComponent<EventTrigger>();
                if (event_trigger!=null)
                {
                	event_trigger.enabled = enable;
                }
			}
		}

		public void SetEnable(bool enable)
		{
			for (int i = 0; i < toggleGroup.Length; i++)
			{
				toggleGroup[i].interactable = enable;

				var event_trigger = toggleGroup[i].GetComponent<EventTrigger>();
				if (event_trigger!=null)
				{
					event_trigger.enabled = enable;
				}
			}
		}
		
		public void BtnShowLeaderboardUI()
		{
			// Both platform UI buttons respond only in quest-tutorial mode.
			if(MyPlayer.instance.tutorial.tutorialQuest)
			GPGSLogin.ShowLeaderboardUI();
		}
		
		public void BtnShowAchivmentUI()
		{
			if (MyPlayer.instance.tutorial.tutorialQuest)
			{
				GPGSLogin.ShowAchivmentUI();
			}
		}

		/// <summary>
		/// Returns null for an out-of-range id instead of throwing, unlike ToogleActive.
		/// </summary>
		public Transform GetToggleTransform(int id)
		{
			if (id < 0 || id >= toggleGroup.Length)
			{
				return null;
			}
			
			return toggleGroup[id].transform;
		}
	}
}
