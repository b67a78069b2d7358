/*
 * A serializable inventory entry that pairs an item template with a per-instance object id, count,
 * durability and equip state. The template reference is not serialized. The constructor looks it
 * up by id, and saving writes that id back out.
 */
using System;

[Serializable]
public class PlayerItemsTemplate
{
	[NonSerialized]
	public ItemTemplate itemInfo;

	public int itemObjectId;

	public int itemCount;

	public int itemDurability;

	public bool isEquipped;

	public PlayerItemsTemplate()
	{
	}

	public PlayerItemsTemplate(int itemObjectId, int itemTemplateId, int itemCount)
	{
		this.itemObjectId = itemObjectId;
		this.itemCount = itemCount;
		isEquipped = false;
		// If no template matches the id, itemInfo stays null and durability remains 0.
		itemInfo = ParseObjects.instance.items.GetTemplate(itemTemplateId);
		if (itemInfo != null)
		{
			itemDurability = itemInfo.durability;
		}
	}

	public override string ToString()
	{
		return string.Empty + "\n itemInfo: " + itemInfo.ToString() + "\n itemObjectId: " + itemObjectId + "\n itemCount: " + itemCount + "\n itemDurability: " + itemDurability + "\n isEquipped: " + isEquipped;
	}

	public void UpdateItem(int itemCount, int itemDurability, bool isEquipped)
	{
		this.itemCount = itemCount;
		this.itemDurability = itemDurability;
		this.isEquipped = isEquipped;
	}

	public void UpdateItemCount(int itemCount)
	{
		this.itemCount = itemCount;
	}

	public void UpdateItemDurability(int itemDurability)
	{
		this.itemDurability = itemDurability;
	}

	public void UpdateItemEquipped(bool isEquipped)
	{
		this.isEquipped = isEquipped;
	}

	/// <summary>
	/// Always records isEquipped as false, whatever the current state.
	/// </summary>
	public SavePlayerItems ItemFoSave()
	{
		return new SavePlayerItems
		{
			itemTemplateId = itemInfo.itemId,
			itemObjectId = itemObjectId,
			itemCount = itemCount,
			itemDurability = itemDurability,
			isEquipped = false
		};
	}

	public string GetDurabilityLocalization()
	{
		return itemInfo.GetDurabilityLocalization(itemDurability);
	}

	public string GetInfoLocalization()
	{
		return (itemInfo.GetDescriptionLocalization() + "\n" + itemInfo.GetActionsLocalization() + itemInfo.GetStatsLocalization() + GetDurabilityLocalization()).Trim();
	}

	/// <summary>
	/// A shallow copy: the template object is shared, while the count, durability and flag are
	/// independent values.
	/// </summary>
	public PlayerItemsTemplate Clone()
	{
		return new PlayerItemsTemplate
		{
			itemInfo = itemInfo,
			itemObjectId = itemObjectId,
			itemCount = itemCount,
			itemDurability = itemDurability,
			isEquipped = isEquipped
		};
	}

	/// <summary>
	/// Orders equipped entries before unequipped ones and treats entries with the same equip state
	/// as equal. Sorting by it groups equipped items first but leaves the order within each group
	/// undefined.
	/// </summary>
	public int CompareTo(PlayerItemsTemplate other)
	{
		if (isEquipped == other.isEquipped)
		{
			return 0;
		}
		if (isEquipped)
		{
			return -1;
		}
		return 1;
	}
}
