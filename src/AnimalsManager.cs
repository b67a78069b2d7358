/*
 * Tracks health of animals under attack by unique id and a queue of killed animals awaiting
 * respawn. GetAnimal creates an AttackAnimal at max_hp on first hit unless the id is queued.
 * Attack subtracts damage and reports death. Remove queues the id with a respawn time and raises
 * EventAnimalDespawn, and CheckSpawn raises EventAnimalSpawn for each entry that is due.
 * GetDespawed and SetDespawed hand over the queue list itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalsManager {

	private List<ResourceDespawed> despawnResource = new List<ResourceDespawed>();
	private Dictionary<int, AttackAnimal> attackedAnimals = new Dictionary<int, AttackAnimal>();

	public AttackAnimal GetAnimal(int objectUniqueId, int templateId) {
		if (attackedAnimals.ContainsKey(objectUniqueId)) {
			return attackedAnimals[objectUniqueId];
		}
		// A queued id returns null, so Attack on it returns false.
		if (isNotDespawned(objectUniqueId)) {
			var res = new AttackAnimal();
			res.template = ParseObjects.instance.npcs.GetTemplateById(templateId);
			res.hp = res.template.stats.max_hp;
			attackedAnimals.Add(objectUniqueId, res);
			return res;
		}
		return null;
	}

	public bool isNotDespawned(int objectUniqueId) {
		return despawnResource.Find(r => r.id == objectUniqueId) == null;
	}

	public bool Attack(AttackAnimal animal, float damage, string itemName = "") {
		if (animal == null) return false;
		if (itemName != string.Empty) {
			animal.additem.Add(new ResourceAddItem(itemName, 1));
		}
		// The cast truncates, so 2.9 damage removes 2 hp.
		animal.hp -= (int)damage;
		return animal.hp <= 0;
	}

	public void Remove(int objectUniqueId) {
		// The id must be in attackedAnimals, or the indexer throws KeyNotFoundException.
		AttackAnimal res = attackedAnimals[objectUniqueId];
		EventAnimalDespawn(objectUniqueId);
		attackedAnimals.Remove(objectUniqueId);
		// Respawn time is the player's current statistic time plus the template's respawn_time.
		despawnResource.Add(new ResourceDespawed(objectUniqueId, MyPlayer.instance.statistic.time + res.template.properties.respawn_time));
	}

	public RouletteAwards AddItem(AttackAnimal animal) {
		var res = new RouletteAwards();
		foreach (var resourceAddItem in animal.additem) {
			res.AddItem(resourceAddItem.name, resourceAddItem.count); 
		}
		return res;
	}

	/// <summary>
	/// Rolls each non-empty drop list, then adds the template's own reward when there is one.
	/// </summary>
	public static RouletteAwards AddItem(NPCTemplate template) {
		var res = new RouletteAwards();
		if (template.list != null) {
			foreach (var dropItemList in template.list) {
				if (dropItemList == null || dropItemList.items == null || dropItemList.items.Length == 0) continue;
				var reward = dropItemList.GetReward();
				if (reward != null) {
					res.AddAward(reward);
				}
			}
		}
		var buff = template.GetReward();
		if (buff != null) {
			res.AddAward(buff); 
		}
		return res;
	}

	private void EventAnimalDespawn(int objectUniqueId) {
		Events.instance.Raise(new EventAnimalDespawn(objectUniqueId));
	}

	public void CheckSpawn(long time) {
		// Runs backwards so RemoveAt leaves unvisited entries in place.
		for (int i = despawnResource.Count - 1; i >= 0; i--) {
			if (despawnResource[i].time <= time) {
				EventAnimalSpawn(despawnResource[i].id);
				despawnResource.RemoveAt(i);
			}
		}
	}

	private void EventAnimalSpawn(int objectUniqueId) {
		Events.instance.Raise(new EventAnimalSpawn(objectUniqueId));
	}

	public List<ResourceDespawed> GetDespawed() {
		return despawnResource;
	}

	public void SetDespawed(List<ResourceDespawed> despawed) {
		despawnResource = despawed;
	}
}
