/*
 * Resource variant of SpawnController bound to MyPlayer.instance.resources. Spawn and despawn
 * events switch single objects on or off, and the periodic CheckSpawn asks the resource data to
 * check against the player's statistic time. Load hides and ShowDespawed shows every object listed
 * as despawned. Before a loaded resource object is despawned, an AtomicDestruction action is
 * recorded with the player's x and z, the network UTC time and the resource name looked up by the
 * object's typeId.
 */
using UnityEngine;
using Survival;

public class SpawnResourceController : SpawnController
{
    public override void AddListener()
    {
        base.AddListener();
        // получаем событие от инкода что спавнится обьект - включаем его
        Events.instance.AddListener<EventResourceSpawn>(ActionSpawnStatickObject);
        // получаем событие от инкода, что despawn обьект - значит 1 спавниться не будет, то удаляем его
        Events.instance.AddListener<EventResourceDespawn>(ActionDespawnStatickObject);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        Events.instance.RemoveListener<EventResourceSpawn>(ActionSpawnStatickObject);
        Events.instance.RemoveListener<EventResourceDespawn>(ActionDespawnStatickObject);
    }
    

    public override void CheckSpawn()
    {
        base.CheckSpawn();
        // вызываем метод с инкода, для проверки spawn обьектов
        MyPlayer.instance.resources.CheckResources(MyPlayer.instance.statistic.time);
    }

    public override void Load()
    {
        base.Load();
        
        // Despawned entries are walked by index; ids with no loaded object are skipped.
        var despawuneds = MyPlayer.instance.resources.GetDespawed();

        for (int i = 0; i < despawuneds.Count; i++)
        {
            HideStatickObject(despawuneds[i].id);
        }
    }

    public override void ShowDespawed()
    {
        var despawuneds = MyPlayer.instance.resources.GetDespawed();

        for(int i=0;i<despawuneds.Count;i++)
        {
            ShowStatickObject(despawuneds[i].id);
        }
    }

    public override bool isDespawned(int objectUniqueId)
    {
        // Negates isNotDespawned so the base class hides resources that are already despawned when
        // their cell loads.
        return !MyPlayer.instance.resources.isNotDespawned(objectUniqueId);
    }

    void ActionSpawnStatickObject(EventResourceSpawn res)
    {
        SpawnStatickObject(res.objectUniqueId);
    }

    void ActionDespawnStatickObject(EventResourceDespawn res)
    {
        var findObject = GetObjectsById(res.objectUniqueId);
        // The action is recorded only for a loaded object; for a null lookup the despawn call
        // below does nothing.
        if (findObject)
        {
            Survival.Obritra.AtomicActionChecker.AddAction(new Survival.Obritra.AtomicDestruction ()
                    {
                        Position = new Survival.Obritra.Coordinate ()
                        {
                            X = SceneIsland.instance.player.position.x,
                            Z = SceneIsland.instance.player.position.z
                        },
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        What = new Survival.Obritra.ActionEntityWhatResBase()
                        {
                            Name = ParseObjects.instance.resources.GetResource(findObject.typeId).name
                        }
                    });
        }
        DespawnStatickObject(findObject);
    }

    

    
}
