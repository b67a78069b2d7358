/*
 * One clickable item slot in the build panel. SetTemplate fills it with an item's icon and count,
 * and a click sends the remembered item name to the owning PanelBuilding.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Survival.Interface.Game.Tutorial;

namespace Survival.Interface.Game.Building
{
	public class PanelBuildingSlotTemplate : SlotTemplate 
	{
		public PanelBuilding panelBuilding;

		private string itemTemplateName = string.Empty;
		
		public void SetTemplate (PlayerItemsTemplate itemTemplate)
		{
			// A null item or item info returns early and leaves the slot showing whatever it had
			// before.
			if (itemTemplate == null || itemTemplate.itemInfo == null)
				return;

			this.itemTemplateName = itemTemplate.itemInfo.itemName;

			SetSprite (itemTemplate.itemInfo.GetIcon ());
			SetCount (itemTemplate.itemCount);
			SetBtnInteractable (true);
			SetToogleInteractable(true);
			Show ();
		}

		#region UI Event
		
		public void BtnClick()
		{
			panelBuilding.SetBuildType (itemTemplateName);
			// During the SelectBonfire tutorial step, picking the item named Firecamp advances the
			// bonfire tutorial.
			if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep == BonfireQuestTutorialStep.SelectBonfire && itemTemplateName == "Firecamp")
			{
				SceneTutorial.instance.tutorialController.NextStepBonFire();
			}
		}

		#endregion
	}
}
