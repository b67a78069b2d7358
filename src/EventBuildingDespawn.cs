/// <summary>
/// World event carrying the integer id of a building to despawn.
/// </summary>
public class EventBuildingDespawn : WorldEvents
{
	public int id;

	public EventBuildingDespawn(int id)
	{
		this.id = id;
	}
}
