/// <summary>
/// World event carrying the id of a dropped item to destroy.
/// </summary>
public class EventDropItemDestroy : WorldEvents
{
	public int id;

	public EventDropItemDestroy(int id)
	{
		this.id = id;
	}
}
