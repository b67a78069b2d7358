/*
 * Drives the build-mode panel. The player picks a building category from a toggle group, the panel
 * fills a horizontal row of slot objects with the player's stacked items of that category, and a
 * clicked item's name is handed to BuildScript. SetSelectType refreshes the slots whenever the
 * category changes, and it runs on enable and disable as well. While the panel is enabled it
 * listens for item count and delete events and rebuilds the row when a buildable item changes.
 * OnDisable removes the same listeners that OnEnable added. Slot objects are cloned from a
 * template on demand and reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Tutorial;

namespace Survival.Interface.Game.Building 
{
	public class PanelBuilding : MonoBehaviour 
	{
		public BuildScript buildScript;
		public JoystickController joystick;
		/// <summary>
		/// Order matters: an index into this array is also used as an index into toggleGroup, so
		/// the toggles must be laid out in the same category order.
		/// </summary>
		private WeaponType[] selectTypes = new WeaponType[]{WeaponType.BuildingsWood, WeaponType.BuildingsStone, WeaponType.BuildingsInterior, WeaponType.BuildingsOther};
		public WeaponType selectType = WeaponType.BuildingsWood;
		private List<PanelBuildingSlotTemplate> childObject = new List<PanelBuildingSlotTemplate>();
		private List<PlayerItemsTemplate> selectItems = new List<PlayerItemsTemplate> ();

		const float TemplateWidth = 40f;
		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;
		public Toggle[] toggleGroup;

		public void Show (PlayerItemsTemplate itemTemplate)
		{
			// Build mode is refused while riding the pet or while the character is in or on water,
			// and the toggles are left untouched.
			if (MyPlayer.instance.pet.isRiding)
				return;
			
			if (UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater)
				return;

			// Every toggle is cleared first, so only the one chosen below ends up on.
			for (int i = 0; i < toggleGroup.Length; i++) 
			{
				toggleGroup[i].isOn = false;
			}
			
			// Maps the item's type name to its position in selectTypes. A type that matches
			// nothing falls back to index 0, the wood category.
			int active = GetActiveToggle (itemTemplate.itemInfo.type.ToString());
			toggleGroup[active].isOn = true;

			joystick.SetActionBtn (true);
			SetBuildType (itemTemplate.itemInfo.itemName);
		}

		void OnEnable ()
		{
			MenuSound.BuildMode ();
			SetSelectType();			

			Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
			Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
		}

		void OnDisable ()
		{
			SetSelectType ();

			Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
			Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
		}

		void ActionItemUpdateCount (EventItemUpdateCount res)
		{
			if (res.item.itemInfo.properties.is_for_build)
				SetChild ();
		}

		void ActionItemDelete (EventItemDelete res)
		{
			if (res.item.itemInfo.properties.is_for_build)
				SetChild ();
		}

		public void SetSelectType ()
		{
			// The index of the first toggle that is on, or 0 if none is on.
			int active = GetActiveToggle ();

			selectType = selectTypes[active];

			SetChild ();	
			buildScript.SetBuildTypeMove ();
			
			// Index 3 is BuildingsOther. Opening it during the BonfireMenu tutorial step advances
			// the bonfire tutorial.
			if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep == BonfireQuestTutorialStep.BonfireMenu && active == 3)
			{
				SceneTutorial.instance.tutorialController.NextStepBonFire ();
			}
		}

		public void SetSelectType(WeaponType type)
		{
			selectType = type;

			foreach (Toggle tog in toggleGroup) 
			{
				// A toggle is turned on only when its GameObject name compares equal to the enum
				// name, e.g. a toggle named BuildingsStone for WeaponType.BuildingsStone.
				tog.isOn = tog.name.CompareTo (selectType.ToString ()) == 0;				
			}
		}

		void SetChild ()
		{
			selectItems = MyPlayer.instance.items.GetItemsTypeWithStack (selectType);			
			int selectCount = selectItems.Count;

			// Content width is the template width times the item count: a template 80 wide with 5
			// items gives a row 400 wide, and the height is kept.
			panelContentRectTransform.sizeDelta = new Vector2 (panelTemplateRectTransform.sizeDelta.x * selectCount, panelContentRectTransform.sizeDelta.y);
			

			for (int i = 0; i < selectCount; i++) 
			{
				GetChild (i).SetTemplate (selectItems[i]);
			}

			// Slots left over from an earlier, longer list are hidden rather than destroyed.
			for (int i = selectCount; i < childObject.Count; i++) 
			{
				GetChild (i).Hide ();
			}
		}

		public void SetBuildType (string name)
		{
			buildScript.SetBuildType (name);
		}

		int GetActiveToggle()
		{
			for (int i = 0; i < toggleGroup.Length; i++) 
			{
				if (toggleGroup[i].isOn)
				{
					return i;
				}
			}

			return 0;
		}
		
		int GetActiveToggle(string name)
		{
			for (int i = 0; i < selectTypes.Length; i++) 
			{
				if (name.CompareTo(selectTypes[i].ToString()) == 0)
				{
					return i;
				}
			}

			return 0;
		}

		PanelBuildingSlotTemplate GetChild (int i)
		{
			// Clones the template until index i exists, so asking for index 5 with 3 slots creates
			// slots 3, 4 and 5 in that order, each parented under the content panel at unit scale.
			while (i >= childObject.Count) {
				GameObject obj = GameObject.Instantiate (panelTemplateRectTransform.gameObject) as GameObject;
				RectTransform objTr = obj.GetComponent<RectTransform>();
				obj.SetActive(true);
				obj.name = "Item_" + i;
				objTr.SetParent(panelContentRectTransform);
				obj.transform.localScale = Vector3.one;
				PanelBuildingSlotTemplate child = obj.GetComponent<PanelBuildingSlotTemplate>();
				childObject.Add(child);
			}
			
			return childObject[i];
		}
	}
}
