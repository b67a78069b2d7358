/*
 * Left side of the chest screen: draws one cell per bag slot, fills the first cells with the
 * player's items in list order and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestLeft : FillScrollBox 
	{
		List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
		private Dictionary<int, PanelPlayerChestLeftSlotTemplate> childDict = new Dictionary<int, PanelPlayerChestLeftSlotTemplate>();

		public void ShowItems()
		{
			itemsSelect = MyPlayer.instance.items.Items;

			itemCountFill = itemsSelect.Count;
			// With 12 items and a bag size of 20, cells 12 to 19 are hidden.
			itemCountAll = MyPlayer.instance.bag.size;
			FillItems();

			SetValueInItems();
		}

		public void HideChild()
		{
			itemsSelect = new List<PlayerItemsTemplate>();
			// Keys run from 0 upward because cells are only fetched by ascending index.
			for (int i = 0; i < childDict.Keys.Count; i++)
			{
				childDict[i].HideIcon();
			}
		}

		private void SetValueInItems()
		{
			for (int i = 0; i < itemCountAll; i++)
			{
				PanelPlayerChestLeftSlotTemplate child = GetChildObject(i);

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
				}
			}
		}

		private PanelPlayerChestLeftSlotTemplate GetChildObject(int i)
		{
			if (!childDict.ContainsKey(i))
			{
				PanelPlayerChestLeftSlotTemplate child = childObject[i].GetComponent<PanelPlayerChestLeftSlotTemplate>();
				childDict.Add(i, child);
			}

			return childDict[i];
		}
	}
}
