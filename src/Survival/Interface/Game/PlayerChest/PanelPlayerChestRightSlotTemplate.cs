/*
 * Chest cell that shows a saved item and sends it back to the inventory when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestRightSlotTemplate : SlotTemplate
	{
		public PanelPlayerChest panelPlayerChest;

		SavePlayerItems myItem;

		public void SetTemplate(SavePlayerItems val)
		{
			if (val == null)
			{
				HideIcon();
				return;
			}

			myItem = val;
			SetBtnInteractable(true);

			// Saved items carry only a template id, so the template supplies the icon, the maximum
			// durability and the stacking rule.
			ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(myItem.itemTemplateId);

			SetSprite(itemTemplate.GetIcon());

			if (itemTemplate.is_for_equip && itemTemplate.max_stack == 1)
			{
				SetDurability(myItem.itemDurability, itemTemplate.durability);
			}
			else
			{
				SetCount(myItem.itemCount);
			}

			SetIsEqiped(myItem.isEquipped);
		}

		public void BtnClick()
		{
			// Clicks on an empty cell do nothing.
			if ((panelPlayerChest != null) && (myItem != null))
			{
				panelPlayerChest.ToInventory(myItem);
			}
		}

		public override void HideIcon()
		{
			base.HideIcon();
			SetBtnInteractable(false);
			myItem = null;
		}
	}
}
