/*
 * World event carrying the BuildingTemplate of a building being spawned.
 */
using Survival.Building;

public class EventBuildingSpawn : WorldEvents
{
	public BuildingTemplate building;

	public EventBuildingSpawn(BuildingTemplate building)
	{
		this.building = building;
	}
}
