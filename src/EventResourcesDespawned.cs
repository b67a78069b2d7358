/// <summary>
/// World event whose resource id array stays null until the sender assigns it.
/// </summary>
public class EventResourcesDespawned : WorldEvents
{
	public int[] objectsUniqueId;

	public EventResourcesDespawned()
	{
	}
}
