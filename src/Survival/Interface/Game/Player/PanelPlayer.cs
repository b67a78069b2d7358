/*
 * Player screen with a row of equipment slots, a stats panel and a scroll list of the items that
 * fit the chosen slot. Toggling an equipment slot calls SelectSlot, which swaps the stats panel
 * for the item list. Picking an item in that list calls SelectItem to equip or unequip it, and
 * then the equipment slots are refreshed. Arm slots also accept two-handed items. List cells come
 * from the FillScrollBox base and are cached per index in childDict.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Interface.Game.Player
{
	public class PanelPlayer : FillScrollBox 
	{
		public GameObject panelList;
		public GameObject panelInfo;
		public Text textInfo;
		public PanelPlayerSlotTemplate emptySlot;
		public PanelPlayerEquipSlotTemplate[] EquipSlot;
		PanelPlayerEquipSlotTemplate selectSlot;
		List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
		private Dictionary<int, PanelPlayerSlotTemplate> childDict = new Dictionary<int, PanelPlayerSlotTemplate>();

		public bool isFilling;

		public void OnEnable()
		{
			// Each opening starts on the stats view with no slot chosen.
			SelectSlot(null);
			UpdateSlotValue();
		}

		public void OnDisable()
		{
			selectSlot = null;
			itemsSelect = new List<PlayerItemsTemplate>();
			HideChild();

			Resources.UnloadUnusedAssets();
		}

		private void HideChild()
		{
			// Walks keys from 0 up to the count, which holds because GetChildObject is only asked
			// for indices counting up from 0.
			for (int i = 0; i < childDict.Keys.Count; i++)
			{
				childDict[i].HideIcon();
			}
		}

		private void UpdateSlotValue(bool UpdateIsOn = true)
		{
			foreach (PanelPlayerEquipSlotTemplate slot in EquipSlot)
			{
				if (UpdateIsOn)
				{
					// Only a full refresh clears the toggles; SelectItem passes false so the slot
					// being edited stays on.
					slot._thisToogle.isOn = false;
				}

				var obj = MyPlayer.instance.items.GetItemInSlot(slot.slotName);
				if (obj == null)
				{
					// An empty arm slot shows the two-handed item, if there is one, so both arms
					// display it.
					if (slot.slotName == EquipedSlot.RightArm || slot.slotName == EquipedSlot.LeftArm)
					{
						obj = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.BothArm);
					}
				}

				slot.SetTemplate(obj);
			}
		}

		public void SelectSlot(PanelPlayerEquipSlotTemplate slot)
		{
			selectSlot = slot;
			if (selectSlot != null)
			{
				panelList.SetActive(true);
				panelInfo.SetActive(false);

				ShowItems();
			}
			else
			{
				panelList.SetActive(false);
				panelInfo.SetActive(true);
				SetInfo();
			}
		}

		private void ShowItems()
		{
			itemsSelect = MyPlayer.instance.items.GetItemsForSlot(selectSlot.slotName);
			if(selectSlot.slotName == EquipedSlot.RightArm || selectSlot.slotName == EquipedSlot.LeftArm)
			{
				itemsSelect.AddRange(MyPlayer.instance.items.GetItemsForSlot(EquipedSlot.BothArm));
			}

			// Every listed cell holds an item, so no empty cells are drawn.
			itemCountAll = itemCountFill = itemsSelect.Count;
			FillItems();
			SetValueInItems();
		}

		private void SetValueInItems()
		{
			// List cells check isFilling in BtnClick, so the toggle states set here are not taken
			// as player picks.
			isFilling = true;
			bool isBtnOn = true;
			for (int i = 0; i < itemCountAll; i++)
			{
				PanelPlayerSlotTemplate child = GetChildObject(i);

				if (child)
				{
					if (i < itemCountFill)
					{
						child.SetTemplate(itemsSelect[i]);
					}
					else
					{
						child.HideIcon();
					}

					if (isBtnOn && itemsSelect[i].isEquipped)
					{
						isBtnOn = false;
					}
				}
			}

			// When no listed item is equipped, the empty-slot cell is switched on instead.
			if (isBtnOn)
			{
				emptySlot._thisToogle.isOn = isBtnOn;
			}
			isFilling = false;
		}

		private void SetInfo()
		{
			string info = string.Empty;
			info += string.Format("{0} {1}/{2}\n", Localization.GetText("#Stat_HP"), (int)MyPlayer.instance.stats.GetStatValue(StatEnum.HP), (int)MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP));
			info += string.Format("{0} {1}\n", Localization.GetText("#Stat_DEFENSE"), MyPlayer.instance.stats.GetStatValue(StatEnum.DEFENSE));
			info += string.Format("{0} {1}\n", Localization.GetText("#Stat_ATTACK"), MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK));
			info += string.Format("{0} {1}\n", Localization.GetText("#DaysOnTheIsland"), MyPlayer.instance.statistic.daysCount);
			info += string.Format("{0} {1}\n", Localization.GetText("#Kills"), MyPlayer.instance.statistic.Kills);
			info += string.Format("{0} {1}\n", Localization.GetText("#Dies"), MyPlayer.instance.statistic.Deads);
			info += string.Format("{0} {1}\n", Localization.GetText("#CreateBuildings"), MyPlayer.instance.statistic.Builds);
			textInfo.text = info;
		}

		/// <summary>
		/// A null item means the empty choice: the selected slot is cleared and its item
		/// unequipped. The slot toggles are then refreshed without being switched off.
		/// </summary>
		public void SelectItem(PlayerItemsTemplate clickItem)
		{
			if (clickItem != null)
			{
				selectSlot.SetTemplate(clickItem);
				MyPlayer.instance.EquipItem(clickItem, true);
			}
			else
			{
				selectSlot.HideIcon();
				MyPlayer.instance.UnEquipItem(selectSlot.slotName, true);
			}
			UpdateSlotValue(false);
		}
			
		private PanelPlayerSlotTemplate GetChildObject(int i)
		{
			if (!childDict.ContainsKey(i))
			{
				PanelPlayerSlotTemplate child = childObject[i].GetComponent<PanelPlayerSlotTemplate>();
				childDict.Add(i, child);
			}

			return childDict[i];
		}
	}
}
