/*
 * Runs the new-game dialog chain. A slot click through NewGame goes straight to the difficulty
 * window for an empty slot, or asks for confirmation first for a used one. The difficulty choice
 * then opens the tutorial window, and the tutorial answer stores the difficulty in PlayerPrefs and
 * starts the game through PanelMenu.NewGame. The cloud-save step records a file name for the
 * current slot, or an empty one, before moving on to difficulty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
	public class PanelNewGame :  MonoBehaviour
	{
		public PanelMenu panelMenu;
		public GameObject panelCloudSave;
		public GameObject panelAccept;

		public GameObject TutorialWindow;
		public GameObject DiffWindow;
		public PanelMenuSlot[] slots;

		private Difficult difficult;

		public void Show()
		{
			gameObject.SetActive(true);
			
			PanelAcceptHide();
			DiffWindowHide();
			CloudSaveHide();
			TutorialHide();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			// Clears each slot's loaded data so nothing stale is kept until the slots are enabled
			// again.
			foreach (PanelMenuSlot slot in slots)
			{
				slot.HideSlot();
			}
		}
		
		public void TutorialShow()
		{
			TutorialWindow.SetActive(true);
		}

		public void TutorialHide()
		{
			TutorialWindow.SetActive(false);
		}

		public void DiffWindowShow()
		{
			DiffWindow.SetActive(true);
		}

		public void DiffWindowHide()
		{
			DiffWindow.SetActive(false);
		}

		public void CloudSaveShow()
		{
			panelCloudSave.SetActive(true);
		}

		public void CloudSaveHide()
		{
			panelCloudSave.SetActive(false);
		}

		public void PanelAcceptShow()
		{
			panelAccept.SetActive(true);
		}
		public void PanelAcceptHide()
		{
			panelAccept.SetActive(false);
		}

		public void NewGame(int id, bool isNew)
		{
			// The slot is recorded before any dialog, so later steps and the cloud-name calls use
			// it.
			SaveController.CurrentSlot = id;

			if (isNew)
			{
				CreateNewGame();
			}
			else
			{
				PanelAcceptShow();
			}
		}
		
		public void CreateNewGame()
		{
			DiffWindowShow();
		}

		public void UseCloud(bool use)
		{
			if (use)
			{
				SaveController.SelectSlotToSave(СallbackFileName);
			}
			else
			{
				SaveController.SetCloudFileName(SaveController.CurrentSlot, string.Empty);
				DiffWindowShow();
			}
		}

		private void СallbackFileName(string fileName)
		{
			// A null or empty name from the picker is stored as an empty string, the same as
			// declining cloud saves.
			if (fileName != null && fileName.Length > 0)
			{
				SaveController.SetCloudFileName(SaveController.CurrentSlot, fileName);
			}
			else
			{
				SaveController.SetCloudFileName(SaveController.CurrentSlot, string.Empty);
			}
			DiffWindowShow();
		}

		/// <summary>
		/// The choice is kept only in memory until a tutorial answer writes it to PlayerPrefs.
		/// </summary>
		public void SetDifficult(int dif)
		{
			difficult = (Difficult) dif;
			Analytics.SetDifficult(difficult);

			DiffWindowHide();
			TutorialShow();
		}

		public void SetDifficultClose()
		{
			DiffWindowHide();	
			TutorialHide();
			PanelAcceptHide();
		}

		public void YesTutorial()
		{
			PlayerPrefs.SetInt("Difficult", (int) difficult);
			
			SceneLoadManager.IsTutorial = true;
			
			panelMenu.NewGame();
		}
		
		public void NoTutorial()
		{
			PlayerPrefs.SetInt("Difficult", (int) difficult);
			
			SceneLoadManager.IsTutorial = false;
			panelMenu.NewGame();
			
			Analytics.TutorialSkip();
		}
	}
}
