/*
 * Tracks the remaining amount of each harvestable resource object by its unique id, and the list
 * of despawned ones with their respawn times. Callers get an action record with GetResourceCount,
 * wear it down with DoAction, then call CheckDespawn, which raises a despawn event and schedules
 * or records the removal. CheckResources is polled with the current time and raises spawn events
 * for entries that are due. AddItem turns a resource template plus an attack value into a combined
 * reward, with random extra amounts for entries whose amount is unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ResourceManager
{
	/// <summary>
	/// Returns the cached record if one exists; otherwise creates one only for objects not in the
	/// despawned list, and returns null for despawned ones.
	/// </summary>
	public ResourcesTemplateAction GetResourceCount(int objectUniqueId, ResourcesTemplate resourcesTemplate)
	{
		if (resourceAction.ContainsKey(objectUniqueId))
		{
			return resourceAction[objectUniqueId];
		}

		if (isNotDespawned(objectUniqueId))
		{
			// Unity's int Random.Range excludes the maximum, so count_min 3 and count_max 6 yield
			// 3 to 5; with the defaults 1 and 1 it returns 1.
			ResourcesTemplateAction action = new ResourcesTemplateAction(UnityEngine.Random.Range(resourcesTemplate.count_min, resourcesTemplate.count_max));
			resourceAction.Add(objectUniqueId, action);
			return action;
		}
		else
		{
			return null;
		}
	}

	public bool isNotDespawned(int objectUniqueId)
	{
		// Linear search; an id present in the despawned list counts as despawned whatever its
		// respawn time.
		return despawnResource.Find((r) => { return r.id == objectUniqueId; }) == null;
	}

	public bool DoAction(ResourcesTemplateAction action, string tag, float damage)
	{
		if (action == null)
		{
			return false;
		}

		// Damage is truncated before subtracting, so 2.9 removes 2; count can go below zero.
		action.count -= (int)damage;
		WorldEvents.AttackObject(Localization.GetText("#" + tag), action.count, action.count_max);
		return true;
	}

	/// <summary>
	/// Only acts once count is zero or less and the template allows despawning; the cached record
	/// is dropped so a later respawn rolls a fresh count.
	/// </summary>
	public bool CheckDespawn(int objectUniqueId, ResourcesTemplateAction action, ResourcesTemplate resourcesTemplate)
	{
		if (action.count <= 0 && resourcesTemplate.despawn)
		{
			GenEventResourceDespawn(objectUniqueId);
			resourceAction.Remove(objectUniqueId);
			if (resourcesTemplate.respawn != 0)
			{
				// Respawn is scheduled relative to the player's statistic clock, the same clock
				// CheckResources is expected to be polled with.
				despawnResource.Add(new ResourceDespawed(objectUniqueId, MyPlayer.instance.statistic.time + resourcesTemplate.respawn));
			}
			else
			{
				// Time 0 marks a permanent removal: CheckResources never respawns it, and it is
				// also added to the shared despawned list held by ParseObjects.
				ResourceDespawed resource = new ResourceDespawed(objectUniqueId, 0);
				despawnResource.Add(resource);
				var d = ParseObjects.instance.DespawnedResources;
				d.DespawnResource.Add(resource);
				ParseObjects.instance.DespawnedResources = d;
			}
			return true;
		}

		return false;
	}

	private float[] repeatChance = new float[] { 1f, .9f, .7f, 1 };

	/// <summary>
	/// Combines one weighted pick from each sub-list with all fixed rewards of the template,
	/// summing duplicates by name or currency.
	/// </summary>
	public static RouletteAwards AddItem(ResourcesTemplate resourcesTemplate, float attack)
	{
		float baseValue = resourcesTemplate.baseValue;

		RouletteAwards result = new RouletteAwards();
		if (resourcesTemplate.list != null)
		{
			foreach (ResourcesAddItemList magic in resourcesTemplate.list)
			{
				if (magic != null)
				{
					RouletteAwards oneResult = magic.GetReward();
					if (oneResult != null)
					{
						oneResult = CorrectAmount(oneResult, baseValue, attack);
						result.AddAward(oneResult);
					}
				}
			}
		}

		RouletteAwards simpleResult = resourcesTemplate.GetReward();
		if (simpleResult != null)
		{
			simpleResult = CorrectAmount(simpleResult, baseValue, attack);
			result.AddAward(simpleResult);
		}

		return result;
	}

	private static RouletteAwards CorrectAmount(RouletteAwards reward, float baseValue, float attack)
	{
		reward.items.ForEach((item) =>
		{
			// Only amounts of zero or less are replaced, and only when baseValue is positive; each
			// item rolls its own count.
			item.amount = item.amount <= 0 && baseValue > 0 ? GetItemCount(baseValue, attack) : item.amount;
		});
		reward.moneys.ForEach((money) =>
		{
			money.amount = money.amount <= 0 && baseValue > 0 ? GetItemCount(baseValue, attack) : money.amount;
		});
		return reward;
	}

	/// <summary>
	/// Sums whole steps plus three independent percentage rolls of one each. Example with baseValue
	/// 30 and attack 75: floor(75/30)=2; remainder 15/30 gives a 50% roll; floor(75/100)=0; 75-30
	/// gives a 45% roll; 3*7.5 gives a 22.5% roll, so 2 to 5 in total.
	/// </summary>
	static int GetItemCount(float baseValue, float attack)
	{
		int countMaxStep = (int)Mathf.Floor(attack / baseValue);
		float chemeMax = Mathf.Max(0, attack % baseValue / baseValue * 100);
		int itemCountFromMax = GetCountWithChance(1, chemeMax);


		int count100Step = (int)Mathf.Floor(attack / 100);
		float chem100 = Mathf.Max(0, (attack % 100) - baseValue);
		int itemCountFrom100 = GetCountWithChance(1, chem100);

		float chemBaseStep = Mathf.Max(0, (baseValue / 10) * (attack / 10));
		int itemCountFromBase = GetCountWithChance(1, chemBaseStep);

		return countMaxStep + itemCountFromMax + count100Step + itemCountFrom100 + itemCountFromBase;
	}

	void GenEventResourceDespawn(int objectUniqueId)
	{
		Events.instance.Raise(new EventResourceDespawn(objectUniqueId));
	}

	/// <summary>
	/// Merges in the shared despawned list first; the loop runs backwards so RemoveAt does not skip
	/// the next entry.
	/// </summary>
	public void CheckResources(long time)
	{
		despawnResource = despawnResource.Union(ParseObjects.instance.DespawnedResources.DespawnResource,
			new DespawnResourcesNameComparer()).ToList();

		for (int i = despawnResource.Count - 1; i >= 0; i--)
		{
			if (despawnResource[i].time != 0 && despawnResource[i].time <= time)
			{
				EventResourceSpawn(despawnResource[i].id);
				despawnResource.RemoveAt(i);
			}
		}
	}

	void EventResourceSpawn(int objectUniqueId)
	{
		Events.instance.Raise(new EventResourceSpawn(objectUniqueId));
	}

	/// <summary>
	/// Chance is a percentage on 0 to 100; 100 or more always returns count.
	/// </summary>
	static int GetCountWithChance(int count, float chance)
	{
		if (UnityEngine.Random.Range(0f, 100f) <= chance)
		{
			return count;
		}
		return 0;
	}

	public List<ResourceDespawed> GetDespawed()
	{
		// Also stores the merged list back into despawnResource.
		return despawnResource = despawnResource.Union(ParseObjects.instance.DespawnedResources.DespawnResource,
			new DespawnResourcesNameComparer()).ToList();
	}

	public void SetDespawed(List<ResourceDespawed> despawed)
	{
		despawnResource = RemoveType(despawed, 8);
	}

	/// <summary>
	/// Removes, in place, every entry whose id lies inside the inclusive id range for the given
	/// type, and returns the same list.
	/// </summary>
	public List<ResourceDespawed> RemoveType(List<ResourceDespawed> despawed, int type)
	{
		int min = SurvivalClient.EditorHelper.SetUniqueIdResources.GetMinValue(type);
		int max = SurvivalClient.EditorHelper.SetUniqueIdResources.GetMaxValue(type);

		// Backwards iteration keeps the remaining indices valid after each removal.
		for (int i = despawed.Count; i > 0; i--)
		{
			ResourceDespawed obj = despawed[i - 1];
			if (obj.id >= min && obj.id <= max)
			{
				despawed.RemoveAt(i - 1);
			}
		}

		return despawed;
	}

	private List<ResourceDespawed> despawnResource = new List<ResourceDespawed>();
	private Dictionary<int, ResourcesTemplateAction> resourceAction = new Dictionary<int, ResourcesTemplateAction>();
}
