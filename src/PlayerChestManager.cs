/*
 * Stores chest contents as DropBoxes keyed by id, each holding at most MAX_SIZE item stacks.
 * CheckAdd predicts whether an item would fit, using the same stacking rules that Add applies.
 * Load re-emits every stored box through WorldEvents.DropItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerChestManager
{
	public Dictionary<int, DropBox> boxs = new Dictionary<int, DropBox>();

	public static int MAX_SIZE = 10;

	public void Load()
	{
		foreach (int key in boxs.Keys)
		{
			WorldEvents.DropItem(boxs[key]);
		}
	}

	public void Set(int id, List<SavePlayerItems> items)
	{
		if (boxs.ContainsKey(id))
		{
			DropBox dropBox = boxs[id];
			dropBox.items.Clear();
			dropBox.items.AddRange(items);
		}
		else
		{
			DropBox dropBox2 = new DropBox();
			dropBox2.id = id;
			dropBox2.items.AddRange(items);
			boxs.Add(dropBox2.id, dropBox2);
		}
	}

	/// <summary>
	/// Get creates an empty box for an unknown id. Example with max_stack 20, one stack of 15 and
	/// 30 incoming: 5 top up that stack and 25 remain, which needs 2 new slots (20 and 5). The item
	/// fits only if the existing stacks plus 2 come to at most 10.
	/// </summary>
	public bool CheckAdd(int id, SavePlayerItems item)
	{
		DropBox dropBox = Get(id);
		int num = item.itemCount;
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
		foreach (SavePlayerItems item2 in dropBox.items)
		{
			if (item2.itemTemplateId == template.itemId && item2.itemCount < template.max_stack)
			{
				int num2 = Mathf.Min(num, template.max_stack - item2.itemCount);
				num -= num2;
				if (num <= 0)
				{
					break;
				}
			}
		}
		int num3 = 0;
		while (num > 0)
		{
			int num4 = Mathf.Min(num, template.max_stack);
			num -= num4;
			num3++;
		}
		return dropBox.items.Count + num3 <= MAX_SIZE;
	}

	/// <summary>
	/// Add does not check MAX_SIZE. It tops up partial stacks of the same template, fullest first,
	/// then splits the rest into new stacks of at most max_stack. The passed item's itemCount is
	/// used up in the process.
	/// </summary>
	public void Add(int id, SavePlayerItems item)
	{
		DropBox dropBox = Get(id);
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(item.itemTemplateId);
		List<SavePlayerItems> list = dropBox.items.FindAll((SavePlayerItems r) => r.itemTemplateId == item.itemTemplateId);
		list.Sort((SavePlayerItems v1, SavePlayerItems v2) => v2.itemCount.CompareTo(v1.itemCount));
		foreach (SavePlayerItems item2 in list)
		{
			if (item2.itemCount >= template.max_stack)
			{
				continue;
			}
			int num = Mathf.Min(item.itemCount, template.max_stack - item2.itemCount);
			Debug.Log(num);
			item2.itemCount += num;
			item.itemCount -= num;
			if (item.itemCount <= 0)
			{
				return;
			}
		}
		while (item.itemCount > 0)
		{
			int num2 = Mathf.Min(item.itemCount, template.max_stack);
			item.itemCount -= num2;
			dropBox.items.Add(new SavePlayerItems(item, num2));
		}
	}

	public void Delete(int id, SavePlayerItems item)
	{
		DropBox dropBox = Get(id);
		dropBox.items.Remove(item);
	}

	/// <summary>
	/// Unlike GetItemsCount, this registers a new empty box when the id is unknown.
	/// </summary>
	public DropBox Get(int id)
	{
		if (boxs.ContainsKey(id))
		{
			return boxs[id];
		}
		DropBox dropBox = new DropBox();
		dropBox.id = id;
		dropBox.items.Clear();
		boxs.Add(dropBox.id, dropBox);
		return dropBox;
	}

	public int GetItemsCount(int id)
	{
		if (!boxs.TryGetValue(id, out DropBox value))
		{
			return 0;
		}
		return value.items.Count;
	}
}
