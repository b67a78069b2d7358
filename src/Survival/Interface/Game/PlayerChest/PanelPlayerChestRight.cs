/*
 * Right side of the chest screen: looks up the chest box by id and draws
 * PlayerChestManager.MAX_SIZE cells, filling the first cells with the box's saved items and hiding
 * the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerChest
{
	public class PanelPlayerChestRight : FillScrollBox
	{
		private int id;
		private DropBox box;
		private Dictionary<int, PanelPlayerChestRightSlotTemplate> childDict = new Dictionary<int, PanelPlayerChestRightSlotTemplate>();

		public void ShowItems(int newId)
		{
			// The id is kept alongside the box; HideChild drops the box reference but leaves the
			// id.
			id = newId;

			box = MyPlayer.instance.playerChest.Get(id);

			itemCountFill = box.items.Count;
			itemCountAll = PlayerChestManager.MAX_SIZE;
			FillItems();

			SetValueInItems();
		}

		public void HideChild()
		{
			box = null;
			// Relies on cell keys running from 0 upward, as cells are fetched by ascending index.
			for (int i = 0; i < childDict.Keys.Count; i++)
			{
				childDict[i].HideIcon();
			}
		}

		private void SetValueInItems()
		{
			for (int i = 0; i < itemCountAll; i++)
			{
				PanelPlayerChestRightSlotTemplate child = GetChildObject(i);

				if (child)
				{
					if (i < itemCountFill)
					{
						child.SetTemplate(box.items[i]);
					}
					else
					{
						child.HideIcon();
					}
				}
			}
		}

		private PanelPlayerChestRightSlotTemplate GetChildObject(int i)
		{
			if (!childDict.ContainsKey(i))
			{
				PanelPlayerChestRightSlotTemplate child = childObject[i].GetComponent<PanelPlayerChestRightSlotTemplate>();
				childDict.Add(i, child);
			}

			return childDict[i];
		}
	}
}
