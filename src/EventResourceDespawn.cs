/// <summary>
/// World event carrying the unique id of one resource to despawn.
/// </summary>
public class EventResourceDespawn : WorldEvents
{
	public int objectUniqueId;

	public EventResourceDespawn(int objectUniqueId)
	{
		this.objectUniqueId = objectUniqueId;
	}
}
