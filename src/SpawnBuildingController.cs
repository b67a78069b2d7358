/*
 * Keeps a list of scene building blocks in step with building data: a spawn event builds a block
 * under parent and records it, and a despawn event returns the matching block to the pool and
 * drops it from the list. A coroutine started in Awake asks MyPlayer.instance.buildings to check
 * despawns against the player's statistic time every five seconds. The list also answers lookups
 * by id and by distance from a point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Survival.Building;

public class SpawnBuildingController : MonoBehaviour 
{
    const float WAIT_TIME = 5f;

    public Transform parent;
    public List<BuildBlock> buildings = new List<BuildBlock>();

    // Use this for initialization
    public void Awake()
    {
        // Listeners are added in Awake and removed in OnDestroy, so they stay active while the
        // object is disabled.
        Events.instance.AddListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.AddListener<EventBuildingDespawn>(BuildingDespawnListener);
        StartCoroutine(CheckTimeDespawn());
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.RemoveListener<EventBuildingDespawn>(BuildingDespawnListener);
    }

    private void BuildingSpawnListener(EventBuildingSpawn arg)
    {
        BuildingSpawn(arg.building);
    }

    private void BuildingDespawnListener(EventBuildingDespawn arg)
    {
        BuildingDespawn(arg.id);
    }

    public void BuildingSpawn(BuildingTemplate template)
    {
        // A null block from the build script is not recorded.
        BuildBlock block = SceneController.instance.buildScript.BuildingSpawn(template, parent);
        if (block == null)
            return;
        buildings.Add(block);
    }

    public void BuildingDespawn(int id)
    {
        // Unknown ids are ignored; with duplicate ids only the first match is pooled and removed.
        BuildBlock findBuilding = buildings.Find(r => r.uniqueId == id);
        if (findBuilding == null)
            return;
        PullObjects.Return(findBuilding.gameObject, false);
        buildings.Remove(findBuilding);
    }

    IEnumerator CheckTimeDespawn()
    {
        while(true)
        {
            // The first check runs immediately and later ones follow every WAIT_TIME seconds,
            // unlike SpawnController, which waits first.
            MyPlayer.instance.buildings.CheckDespawn(MyPlayer.instance.statistic.time);
            yield return new WaitForSeconds(WAIT_TIME);
        }
    }

    public BuildBlock GetBuildBlock(int id)
    {
        return buildings.Find(r => r.uniqueId == id);
    }

    public List<BuildBlock> GetBuildBlock(Vector3 pos, float radius)
    {
        // Compares squared distances to the squared radius; e.g. radius 3 becomes 9, so a block
        // 2.5 away (6.25) is included and one 3.5 away (12.25) is not.
        radius *= radius; // then i don't calculate square root and have a better performance
        return buildings.FindAll(block => (pos - block.GetPosition()).sqrMagnitude <= radius);
    }

    public bool CheckPosition(int buildType, Vector3 pos)
    {
        foreach (var build in buildings)
        {
            // A buildType of -1 matches blocks of any type.
            if (buildType != -1 && build.buildType != buildType)
            {
                continue;
            }
            // A squared distance under 50 means closer than about 7.07 units; e.g. a block 7 units
            // away gives 49 and counts as a hit.
            if((build.transform.position - pos).sqrMagnitude < 50f)
            {
                return true;
            }           
        }
        return false;
    }
}
