/*
 * One page of recipe slots, taken from this object's children. SetSelectItem gives the page its
 * recipes, and SetItem binds them to the child slots in child order and empties the rest. Enabling
 * the page selects the first slot's toggle and refreshes counts and tutorial highlights; disabling
 * it clears the slot images. Slots are fetched from the children on first use and cached by index
 * in childDict.
 */
using System.Collections.Generic;
using UnityEngine;
using Survival.Interface.Game.Tutorial;

namespace Survival.Interface.Game.Craft
{
	public class PanelCraftPage : MonoBehaviour 
	{
		public bool isFirst;
		public bool isLast;

		List<RecipeTemplate> selectItems = new List<RecipeTemplate>();
		Dictionary<byte, PanelCraftSlotTemplate> childDict = new Dictionary<byte, PanelCraftSlotTemplate>();

		public void OnEnable()
		{
			foreach(byte i in childDict.Keys)
			{
				childDict[i].SetToogleIsOn(false);
			}
			
			// Relies on SetItem having cached child 0, so SetSelectItem must run before the page
			// is enabled.
			childDict[0].SetToogleIsOn(true);

			UpdateItem();
		}

		public void OnDisable()
		{
			foreach(byte i in childDict.Keys)
			{
				childDict[i].HideImage();
			}
		}
		
		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}
		
		public void SetSelectItem(List<RecipeTemplate> listItems, bool first, bool last) 
		{
			isFirst = first;
			isLast = last;
			selectItems = listItems;
			
			SetItem ();
		}
		
		public void SetItem() 
		{
			// Loops over every child, not just the recipes: with 20 slots and 5 recipes, slots 5
			// to 19 are emptied.
			byte children = (byte)transform.childCount;
			byte selectCount =(byte)selectItems.Count;

			for (byte i = 0; i < children; i++) 
			{
				PanelCraftSlotTemplate child = GetChildObject(i);

				if (i < selectCount) 
				{
					child.SetTemplate (selectItems[i]);
				} 

				else
				{
					child.HideIcon ();							
				}
			}
		}

		public void UpdateItem()
		{
			byte selectCount =(byte)selectItems.Count;

			// Only slots that hold a recipe are refreshed.
			for (byte i = 0; i < selectCount; i++) 
			{
				PanelCraftSlotTemplate child = GetChildObject(i);
				child.UpdateCount ();

				// During the tutorial steps the Rope slot glows and the Firecamp slot shakes.
				if (MyPlayer.instance.tutorial.RopeQuestTutorialStep == RopeQuestTutorialStep.Progress && child.myItem.recipe_name == "Rope")
				{
					SceneTutorial.instance.tutorialController.ResetStepValues();
					SceneTutorial.instance.tutorialController.GlowEffect(child.imgIcon.transform, GlowTarget.Rope);
				}

				if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep == BonfireQuestTutorialStep.BonfireMenu && child.myItem.recipe_name == "Firecamp")
				{
					SceneTutorial.instance.tutorialController.ResetStepValues();
					SceneTutorial.instance.tutorialController.ShakeEffect (child.imgIcon.transform, false, true);
				}
			}
		}

		public bool FindOnPage (string recipe_name)
		{
			return selectItems.Find(r => r.recipe_name.CompareTo(recipe_name) == 0) != null;
		}

		public void SelectOnPage (string recipe_name)
		{
			foreach (byte i in childDict.Keys)
			{
				PanelCraftSlotTemplate slot = childDict[i];
				
				// Skips slots whose recipe was cleared by HideIcon.
				if (slot != null && slot.myItem != null && slot.myItem.recipe_name.CompareTo(recipe_name) == 0)
				{
					slot.SetToogleIsOn (true);
				}
			}
		}
		
		PanelCraftSlotTemplate GetChildObject(byte i)
		{
			if(!childDict.ContainsKey(i))
			{
				// Key i is the child's position under this page's transform.
				PanelCraftSlotTemplate child = transform.GetChild(i).GetComponent<PanelCraftSlotTemplate>();
				childDict.Add(i, child);
			}
			
			return childDict[i];
		}
	}
}
