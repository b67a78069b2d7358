/*
 * Animal variant of SpawnController that mirrors the spawn state held in MyPlayer.instance.animals
 * onto scene objects. Spawn and despawn events switch single objects on or off. The base timer's
 * CheckSpawn asks the animal data to check respawns against the player's statistic time. Load
 * hides every object listed as despawned, and ShowDespawed shows the same objects again.
 */
using UnityEngine;
using Survival;

public class SpawnAnimalController : SpawnController
{
    
    public override void AddListener()
    {
        base.AddListener();
        // получаем событие от инкода что спавнится обьект - включаем его
        Events.instance.AddListener<EventAnimalSpawn>(ActionSpawnStatickObject);
        // получаем событие от инкода, что despawn обьект - значит 1 спавниться не будет, то удаляем его
        Events.instance.AddListener<EventAnimalDespawn>(ActionDespawnStatickObject);
    }

    

    public override void RemoveListener()
    {
        base.RemoveListener();
        Events.instance.RemoveListener<EventAnimalSpawn>(ActionSpawnStatickObject);
        Events.instance.RemoveListener<EventAnimalDespawn>(ActionDespawnStatickObject);
    }

    

    public override void CheckSpawn()
    {
        base.CheckSpawn();
        // вызываем метод с инкода, для проверки spawn обьектов
        MyPlayer.instance.animals.CheckSpawn(MyPlayer.instance.statistic.time);
    }

    public override void Load()
    {
        base.Load();

        // Hides each object recorded as despawned; ids with no loaded object are skipped by
        // HideStatickObject.
        var despawuneds = MyPlayer.instance.animals.GetDespawed();
        foreach (var item in despawuneds)
        {
            HideStatickObject(item.id);
        }
    }

    public override void ShowDespawed()
    {
        var despawuneds = MyPlayer.instance.animals.GetDespawed();
        foreach (var item in despawuneds)
        {
            ShowStatickObject(item.id);
        }
    }

    public override bool isDespawned(int objectUniqueId)
    {
        // Inverts isNotDespawned so the base AddObjects can hide animals that are despawned when
        // their cell loads.
        return !MyPlayer.instance.animals.isNotDespawned(objectUniqueId);
    }

    void ActionSpawnStatickObject(EventAnimalSpawn res)
    {
        SpawnStatickObject(res.objectUniqueId);
    }

    void ActionDespawnStatickObject(EventAnimalDespawn res)
    {
        // The lookup returns null when the object is not in a loaded cell, and
        // DespawnStatickObject then does nothing.
        var findObject = GetObjectsById(res.objectUniqueId);
        DespawnStatickObject(findObject);
    }

}
