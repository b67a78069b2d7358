/*
 * Holds the saved buildings keyed by unique id and mirrors every spawn and despawn to WorldEvents.
 * It allocates the lowest free unique id, and removes buildings whose despawn time has passed when
 * CheckDespawn is called with the current time. pullItemId tracks ids in use. It is rebuilt only
 * by Load, so Load must follow SetBuildings before new ids are allocated.
 */
using System.Collections.Generic;
using Survival.Building;

public class BuildingManager {

    List<int> pullItemId = new List<int>();
    public List<ResourceDespawed> despawnList = new List<ResourceDespawed>();
    public Dictionary<int, BuildingTemplate> buildings   = new Dictionary<int, BuildingTemplate>();

    public void Load() {
        pullItemId.Clear();
        foreach(int id in buildings.Keys) {
            BuildingTemplate building = buildings[id];
            pullItemId.Add(building.buildingUniqueId);
            WorldEvents.BuildingSpawn(building);
        }
    }

    public void Clear() {
        foreach(int id in pullItemId)
            WorldEvents.BuildingDespawn(id);
        pullItemId.Clear();
        buildings           .Clear();
        despawnList.Clear();
    }
    
    public void BuildingSpawn(int buildingId, int clickObjectId, UnityEngine.Vector3 pos, int heading)
    {
        var template = ParseObjects.instance.items.GetTemplate(buildingId);
        if (template == null) return;
        
        BuildingTemplate building = new BuildingTemplate();
        building.buildingUniqueId = GetNewObjectId();
        building.buildingId       = buildingId;
        building.childId          = clickObjectId;
        building.pos              = pos;
        building.heading          = heading;
        // New buildings start at full durability. A nonzero despawn_time is stored as an absolute
        // time: the player's current time plus despawn_time.
        building.currentHp        = template.durability;
        
        buildings.Add(building.buildingUniqueId, building);
        if (template.properties.despawn_time != 0)
        {
            despawnList.Add(new ResourceDespawed(building.buildingUniqueId,
                MyPlayer.instance.statistic.time + template.properties.despawn_time));   
        }
        WorldEvents.BuildingSpawn(building);
    }

    public void BuildingDespawn(int id) {
        WorldEvents.BuildingDespawn(id);
        ClearId(id);
        buildings.Remove(id);
        despawnList.RemoveAll(d => d.id == id);
    }

    public void CheckDespawn(long time) {
        // Iterates backwards so RemoveAt(i) does not shift entries that have not been checked yet.
        for(int i = despawnList.Count - 1; i >= 0; i--) {
            if(despawnList[i].time <= time) {
                WorldEvents.BuildingDespawn(despawnList[i].id);
                pullItemId.Remove(despawnList[i].id);
                
                buildings.Remove(despawnList[i].id);
                despawnList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns the building type id for a unique id, or 0 when the unique id is unknown.
    /// </summary>
    public int GetTemplate(int id) {
        if (buildings.ContainsKey(id))
        {
            return buildings[id].buildingId;
        }
        return 0;
    }

    /// <summary>
    /// Picks the first gap after the smallest used id: [1,2,5] gives 3, [1,2,3] gives 4, and an
    /// empty list gives 1. Ids below the smallest existing one, e.g. 1 and 2 when the list is
    /// [3,4], are not reused. The list is re-sorted on each call because new ids are appended
    /// unsorted.
    /// </summary>
    int GetNewObjectId(){
        if(pullItemId.Count == 0)
        {
            pullItemId.Add(1);
            return pullItemId[pullItemId.Count - 1];
        }
        pullItemId.Sort((v1, v2) => v1.CompareTo(v2));
        for (int i = 0; i < pullItemId.Count - 1; i++)
        {
            if ((pullItemId[i + 1] - pullItemId[i] > 1))
            {
                pullItemId.Add(pullItemId[i] + 1);
                return pullItemId[pullItemId.Count - 1];
            }
        }
        pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);

        return pullItemId[pullItemId.Count - 1];
    }

    void ClearId(int id) {
        pullItemId.Remove(id);
    }
    
    public Dictionary<int, Survival.Building.BuildingTemplate> GetBuildings(){
        return buildings;
    }
    public void SetBuildings(Dictionary<int, BuildingTemplate> dict){
        // Stores the caller's dictionary itself, not a copy, so later changes are shared with it.
        buildings = dict;
    }
    
    public List<ResourceDespawed> GetDespawed(){
        return despawnList;
    }
    public void SetDespawed(List<ResourceDespawed> despawed){
        despawnList = despawed;
    }
}
