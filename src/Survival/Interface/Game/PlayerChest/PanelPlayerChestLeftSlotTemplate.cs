/*
 * Inventory cell on the chest screen that shows an item's icon, its durability or count and its
 * equipped mark, and sends the item to the chest when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestLeftSlotTemplate : SlotTemplate
	{
		public PanelPlayerChest panelPlayerChest;

		PlayerItemsTemplate myItem;

		public void SetTemplate(PlayerItemsTemplate val)
		{
			// Also hides when the previous item has lost its item info.
			if (val == null || (myItem != null && myItem.itemInfo == null))
			{
				HideIcon();
				return;
			}

			myItem = val;
			SetBtnInteractable(true);
			SetSprite(myItem.itemInfo.GetIcon());

			if (myItem.itemInfo.is_for_equip && myItem.itemInfo.max_stack == 1)
			{
				SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
			}
			else
			{
				SetCount(myItem.itemCount);
			}

			SetIsEqiped(myItem.isEquipped);
		}

		public void BtnClick()
		{
			if ((panelPlayerChest != null) && (myItem != null))
			{
				panelPlayerChest.ToChest(myItem);
			}
		}

		public override void HideIcon()
		{
			base.HideIcon();
			SetBtnInteractable(false);
			// Clears the icon sprite so an empty cell shows none.
			imgIcon.sprite = null;
			myItem = null;
		}
	}
}
