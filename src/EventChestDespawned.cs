/// <summary>
/// World event whose chest id array stays null until the sender assigns it.
/// </summary>
public class EventChestDespawned : WorldEvents
{
	public int[] objectsUniqueId;

	public EventChestDespawned()
	{
	}
}
