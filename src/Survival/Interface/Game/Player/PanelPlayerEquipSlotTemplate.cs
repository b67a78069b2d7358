/*
 * Equipment slot cell that shows the item worn in one slot, with either its total inventory count
 * or its durability. Clicking it toggles the player panel between the slot's item list and the
 * stats view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Interface.Game.Player
{
	public class PanelPlayerEquipSlotTemplate : SlotTemplate
	{
		public GameObject backImage;
		public PanelPlayer panelPlayer;
		public EquipedSlot slotName;
		public bool showCount;
		PlayerItemsTemplate myItem;

		public void SetTemplate(PlayerItemsTemplate val)
		{
			// Also hides when the previously shown item has lost its item info.
			if (val == null || (myItem != null && myItem.itemInfo == null))
			{
				HideIcon();
				return;
			}

			myItem = val;
			backImage.SetActive(true);
			SetSprite(myItem.itemInfo.GetIcon());
			if (showCount)
			{
				SetCount(MyPlayer.instance.items.GetItemCountByTemplateId(myItem.itemInfo.itemName));
			}
			else
			{
				SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
			}
		}

		public void BtnClick()
		{
			if (_thisToogle.isOn && panelPlayer != null)
			{
				panelPlayer.SelectSlot(this);
			}
			else
			{
				panelPlayer.SelectSlot(null);
			}
		}

		public override void HideIcon()
		{
			base.HideIcon();
			backImage.SetActive(false);
			myItem = null;
		}
	}
}
