/// <summary>
/// World event carrying the unique id of one chest to spawn.
/// </summary>
public class EventChestSpawn : WorldEvents
{
	public int objectUniqueId;

	public EventChestSpawn(int objectUniqueId)
	{
		this.objectUniqueId = objectUniqueId;
	}
}
