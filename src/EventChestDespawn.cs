/// <summary>
/// World event carrying the unique id of one chest to despawn.
/// </summary>
public class EventChestDespawn : WorldEvents
{
	public int objectUniqueId;

	public EventChestDespawn(int objectUniqueId)
	{
		this.objectUniqueId = objectUniqueId;
	}
}
