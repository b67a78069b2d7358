/*
 * Holds the player's inventory as PlayerItemsTemplate entries and routes every change through
 * WorldEvents, so listeners see count, durability, equip and delete changes. Template data comes
 * from ParseObjects. Lookups by name, type, slot or equipped state all filter the same list. The
 * static ItemFoSave overloads turn inventory entries, resource drops or a name and count into
 * SavePlayerItems records, always marked as not equipped. CheckCraft compares recipe needs against
 * stack totals.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerItemsColection
{
	public List<PlayerItemsTemplate> Items = new List<PlayerItemsTemplate>();

	public void Clear()
	{
		Items.Clear();
	}

	/// <summary>
	/// DeleteItem removes the entry from Items, so i-- keeps the next entry from being skipped.
	/// </summary>
	public void DeleteNotEqip()
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (!Items[i].isEquipped)
			{
				DeleteItem(Items[i]);
				i--;
			}
		}
	}

	/// <summary>
	/// Clears the list without raising ItemDelete events, then rebuilds it. The saved durability
	/// and equip flag overwrite the template defaults set by the constructor, and only equipped
	/// entries raise ItemEqip.
	/// </summary>
	public void LoadItem(List<SavePlayerItems> itemsLoad)
	{
		Items.Clear();
		foreach (SavePlayerItems item in itemsLoad)
		{
			PlayerItemsTemplate playerItemsTemplate = new PlayerItemsTemplate(item.itemObjectId, item.itemTemplateId, item.itemCount);
			playerItemsTemplate.UpdateItem(item.itemCount, item.itemDurability, item.isEquipped);
			Items.Add(playerItemsTemplate);
			if (item.isEquipped)
			{
				WorldEvents.ItemEqip(playerItemsTemplate);
			}
		}
	}

	/// <summary>
	/// Works in place: any id not owned by an item in Items becomes 0 in the caller's array, and
	/// that same array is returned.
	/// </summary>
	public int[] CheckItemId(int[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (GetItemById(array[i]) == null)
			{
				array[i] = 0;
			}
		}
		return array;
	}

	public void UpdateItem(int itemObjectId, int itemCount, int itemDurability, bool isEquipped)
	{
		// Find returns null for an unknown id, and the overload below then does nothing.
		PlayerItemsTemplate item = Items.Find((PlayerItemsTemplate r) => r.itemObjectId == itemObjectId);
		UpdateItem(item, itemCount, itemDurability, isEquipped);
	}

	public void UpdateItem(PlayerItemsTemplate item, int itemCount, int itemDurability, bool isEquipped = false)
	{
		if (item != null)
		{
			UpdateItemCount(item, itemCount);
			UpdateItemDurability(item, itemDurability);
			UpdateItemEquipped(item, isEquipped);
		}
	}

	public void UpdateItemCount(PlayerItemsTemplate item, int itemCount)
	{
		if (item != null && item.itemCount != itemCount)
		{
			// The event carries the change, not the new total: going from 5 to 8 sends +3, and
			// going from 8 to 5 sends -3.
			int count = itemCount - item.itemCount;
			item.UpdateItemCount(itemCount);
			WorldEvents.ItemUpdateCount(item, count);
		}
	}

	public void UpdateItemDurability(PlayerItemsTemplate item, int itemDurability)
	{
		if (item != null && item.itemDurability != itemDurability)
		{
			item.UpdateItemDurability(itemDurability);
			WorldEvents.ItemUpdateDurability(item);
		}
	}

	public void UpdateItemEquipped(PlayerItemsTemplate item, bool isEquipped)
	{
		if (item != null && item.isEquipped != isEquipped)
		{
			item.UpdateItemEquipped(isEquipped);
			WorldEvents.ItemEqip(item);
		}
	}

	public PlayerItemsTemplate AddItem(int itemObjectId, int itemTemplateId, int itemCount)
	{
		PlayerItemsTemplate playerItemsTemplate = new PlayerItemsTemplate(itemObjectId, itemTemplateId, itemCount);
		Items.Add(playerItemsTemplate);
		// The whole new count is reported as the change, which matches UpdateItemCount's delta
		// convention.
		WorldEvents.ItemUpdateCount(playerItemsTemplate, itemCount);
		return playerItemsTemplate;
	}

	public void DeleteItem(PlayerItemsTemplate item)
	{
		if (item.isEquipped)
		{
			PlayerSound.Breakitem();
		}
		Items.Remove(item);
		WorldEvents.ItemDelete(item);
	}

	public void PrintItem()
	{
		foreach (PlayerItemsTemplate item in Items)
		{
			Debug.Log(string.Empty + " itemObjectId " + item.itemObjectId + " itemCount " + item.itemCount + " itemName " + item.itemInfo.itemName);
		}
	}

	public int GetItemCountByTemplateId(int id)
	{
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(id);
		// Counts by template name rather than by id, so it sums every stack whose template has
		// that name.
		return GetItemCountByTemplateId(template.itemName);
	}

	public int GetItemCountByTemplateId(string templateName)
	{
		List<PlayerItemsTemplate> list = Items.FindAll((PlayerItemsTemplate r) => r.itemInfo != null && r.itemInfo.itemName.CompareTo(templateName) == 0);
		int num = 0;
		foreach (PlayerItemsTemplate item in list)
		{
			num += item.itemCount;
		}
		return num;
	}

	public int GetSubtypeCountByTemplateSubtype(WeaponType type)
	{
		List<PlayerItemsTemplate> list = Items.FindAll((PlayerItemsTemplate r) => r.itemInfo != null && r.itemInfo.type == type);
		int num = 0;
		foreach (PlayerItemsTemplate item in list)
		{
			num += item.itemCount;
		}
		return num;
	}

	public PlayerItemsTemplate GetItemById(int Id)
	{
		return Items.Find((PlayerItemsTemplate r) => r.itemObjectId == Id);
	}

	/// <summary>
	/// Returns the first item, in list order, whose template has an action on the given stat.
	/// </summary>
	public PlayerItemsTemplate GetItemWithStat(StatEnum stat)
	{
		foreach (PlayerItemsTemplate item in Items)
		{
			foreach (ItemActions action in item.itemInfo.actions)
			{
				if (action.stat == stat)
				{
					return item;
				}
			}
		}
		return null;
	}

	public PlayerItemsTemplate GetItemInMainArm()
	{
		// The right arm slot takes precedence, and a both-arms item is the fallback.
		PlayerItemsTemplate itemInSlot = GetItemInSlot(EquipedSlot.RightArm);
		if (itemInSlot != null)
		{
			return itemInSlot;
		}
		return GetItemInSlot(EquipedSlot.BothArm);
	}

	public PlayerItemsTemplate GetItemInLeftArm()
	{
		PlayerItemsTemplate itemInSlot = GetItemInSlot(EquipedSlot.LeftArm);
		if (itemInSlot != null)
		{
			return itemInSlot;
		}
		return null;
	}

	public List<SavePlayerItems> GetListForSave()
	{
		List<SavePlayerItems> list = new List<SavePlayerItems>();
		// Each entry goes through PlayerItemsTemplate.ItemFoSave, which writes isEquipped as
		// false.
		foreach (PlayerItemsTemplate item in Items)
		{
			SavePlayerItems item2 = ItemFoSave(item);
			list.Add(item2);
		}
		return list;
	}

	public static List<SavePlayerItems> ItemFoSave(List<PlayerItemsTemplate> items)
	{
		List<SavePlayerItems> list = new List<SavePlayerItems>();
		foreach (PlayerItemsTemplate item in items)
		{
			list.Add(new SavePlayerItems
			{
				itemTemplateId = item.itemInfo.itemId,
				itemObjectId = item.itemObjectId,
				itemCount = item.itemCount,
				itemDurability = item.itemDurability,
				isEquipped = false
			});
		}
		return list;
	}

	public static SavePlayerItems ItemFoSave(PlayerItemsTemplate item)
	{
		return item.ItemFoSave();
	}

	public static List<SavePlayerItems> ItemFoSave(List<ResourceAddItem> items)
	{
		List<SavePlayerItems> list = new List<SavePlayerItems>();
		foreach (ResourceAddItem item in items)
		{
			// Object id 0 and the template's durability are used, so these records describe fresh
			// items rather than existing inventory entries.
			Debug.Log(item.name);
			ItemTemplate template = ParseObjects.instance.items.GetTemplate(item.name);
			list.Add(new SavePlayerItems
			{
				itemTemplateId = template.itemId,
				itemObjectId = 0,
				itemCount = item.count,
				itemDurability = template.durability,
				isEquipped = false
			});
		}
		return list;
	}

	public static List<SavePlayerItems> ItemFoSave(int itemId, int itemCount)
	{
		return ItemFoSave(ParseObjects.instance.items.GetTemplate(itemId).itemName, itemCount);
	}

	public static List<SavePlayerItems> ItemFoSave(string itemName, int itemCount)
	{
		List<SavePlayerItems> list = new List<SavePlayerItems>();
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(itemName);
		// An unknown name yields an empty list instead of throwing.
		if (template == null)
		{
			Debug.Log("ItemTemplate is null" + itemName);
			return list;
		}
		list.Add(new SavePlayerItems
		{
			itemTemplateId = template.itemId,
			itemObjectId = 0,
			itemCount = itemCount,
			itemDurability = template.durability,
			isEquipped = false
		});
		return list;
	}

	public bool CheckCraft(string recipeName, int mul)
	{
		RecipeTemplate recipe = ParseObjects.instance.recipes.GetRecipe(recipeName);
		return CheckCraft(recipe, mul);
	}

	/// <summary>
	/// Each ingredient must be covered mul times across all stacks: a recipe needing 3 wood with
	/// mul 4 requires at least 12 wood in total. A null recipe gives false, and a recipe with no
	/// ingredients gives true.
	/// </summary>
	public bool CheckCraft(RecipeTemplate recipe, int mul)
	{
		if (recipe == null)
		{
			return false;
		}
		foreach (Ingredients item in recipe.ingredient)
		{
			if (GetItemCountByTemplateId(item.item_name) < item.item_count * mul)
			{
				return false;
			}
		}
		return true;
	}

	public List<PlayerItemsTemplate> GetItemsWithName(string name)
	{
		return Items.FindAll((PlayerItemsTemplate r) => r.itemInfo != null && r.itemInfo.itemName.CompareTo(name) == 0);
	}

	public PlayerItemsTemplate GetItemWithName(string name)
	{
		return Items.Find((PlayerItemsTemplate r) => r.itemInfo != null && r.itemInfo.itemName.CompareTo(name) == 0);
	}

	/// <summary>
	/// Merges stacks with the same template id into clones, so the inventory itself is not
	/// modified. For example, stacks of 20 and 5 arrows come back as one entry of 25, carrying the
	/// first stack's object id and durability.
	/// </summary>
	public List<PlayerItemsTemplate> GetItemsTypeWithStack(WeaponType type)
	{
		List<PlayerItemsTemplate> list = new List<PlayerItemsTemplate>();
		foreach (PlayerItemsTemplate item in Items)
		{
			if (item.itemInfo != null && item.itemInfo.type == type)
			{
				int num = list.FindIndex((PlayerItemsTemplate r) => r.itemInfo.itemId == item.itemInfo.itemId);
				if (num != -1)
				{
					list[num].itemCount += item.itemCount;
				}
				else
				{
					list.Add(item.Clone());
				}
			}
		}
		return list;
	}

	public List<PlayerItemsTemplate> GetItemsForSlot(EquipedSlot slot)
	{
		return Items.FindAll((PlayerItemsTemplate r) => r.itemInfo != null && r.itemInfo.slot == slot);
	}

	public PlayerItemsTemplate GetItemInSlot(EquipedSlot slot)
	{
		// Returns the first equipped item in that slot.
		return GetItemsEqip().Find((PlayerItemsTemplate r) => r.itemInfo != null && r.itemInfo.slot == slot);
	}

	public bool GetItemInSlotEqiped(EquipedSlot slot)
	{
		return GetItemInSlot(slot) != null;
	}

	/// <summary>
	/// With no slots given, this returns an empty list. A call with no arguments binds to the
	/// parameterless overload below instead, because C# prefers a normal-form match over a params
	/// expansion.
	/// </summary>
	public List<PlayerItemsTemplate> GetItemsEqip(params EquipedSlot[] slots)
	{
		List<PlayerItemsTemplate> list = new List<PlayerItemsTemplate>();
		foreach (PlayerItemsTemplate item in Items)
		{
			if (!item.isEquipped)
			{
				continue;
			}
			for (int i = 0; i < slots.Length; i++)
			{
				if (item.itemInfo.slot == slots[i])
				{
					list.Add(item);
					break;
				}
			}
		}
		return list;
	}

	public bool ShootingWeaponIsEqiped()
	{
		// Only the both-arms slot is considered.
		PlayerItemsTemplate itemInSlot = GetItemInSlot(EquipedSlot.BothArm);
		if (itemInSlot != null && itemInSlot.itemInfo.forShooting)
		{
			return true;
		}
		return false;
	}

	public List<PlayerItemsTemplate> GetItemsEqip()
	{
		return Items.FindAll((PlayerItemsTemplate r) => r.isEquipped);
	}

	public List<PlayerItemsTemplate> GetItemsUneqip()
	{
		return Items.FindAll((PlayerItemsTemplate r) => !r.isEquipped);
	}

	public List<PlayerItemsTemplate> GetItemsForFastInventory()
	{
		// Keeps items that can be used from the fast bar or equipped.
		return Items.FindAll((PlayerItemsTemplate r) => r.itemInfo.properties.is_for_use || r.itemInfo.is_for_equip);
	}
}
