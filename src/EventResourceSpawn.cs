/// <summary>
/// World event carrying the unique id of one resource to spawn.
/// </summary>
public class EventResourceSpawn : WorldEvents
{
	public int objectUniqueId;

	public EventResourceSpawn(int objectUniqueId)
	{
		this.objectUniqueId = objectUniqueId;
	}
}
