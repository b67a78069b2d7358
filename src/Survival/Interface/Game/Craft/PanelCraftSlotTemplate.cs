/*
 * A recipe slot on a craft page. It holds its recipe in myItem, shows the icon and owned count,
 * and tells the craft panel to select the recipe when clicked with its toggle on. HideIcon also
 * disables the toggle and clears the recipe, so later refreshes skip the slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
	public class PanelCraftSlotTemplate : SlotTemplate 
	{
		public PanelCraft panelcraft;
		public RecipeTemplate myItem;
		
		public void SetTemplate(RecipeTemplate val)
		{
			// A null recipe empties the slot through HideIcon.
			if (val == null) 
			{
				HideIcon ();
				return;
			}

			myItem = val;

			// The icon is not set here; UpdateCount or LoadImage sets it.
			SetToogleInteractable(true);
		}
		
		public void LoadImage()
		{
			SetSprite(myItem.GetIcon ());
		}

		public void HideImage()
		{
			imgIcon.sprite = null;
		}
		
		public void UpdateCount()
		{
			if (myItem == null)
				return;
			

			SetSprite(myItem.GetIcon ());

			// The owned count is looked up by recipe name, and zero hides the count.
			int count = MyPlayer.instance.items.GetItemCountByTemplateId(myItem.recipe_name);

			if (count > 0)
			{
				SetCount (count);
			}

			else
				SetCount (false);
		}

		public void BtnClick ()
		{
			// Acts only while this slot's toggle is on and both the panel and the recipe are set.
			if (_thisToogle.isOn && panelcraft != null && myItem != null)
			{
				if (MyPlayer.instance.tutorial.RopeQuestTutorialStep == Tutorial.RopeQuestTutorialStep.Progress)
				{
					SceneOption.instance.panelCraft.craftIngredients.StopCraftAnimation();
				}

				panelcraft.SelectItem (myItem);
			}
		}

		public override void HideIcon()
		{
			base.HideIcon ();
			SetToogleInteractable(false);
			myItem = null;
		}	
	}
}
