/// <summary>
/// World event carrying the integer id of a player chest to open.
/// </summary>
public class EventPlayerChestOpen : WorldEvents
{
	public int id;

	public EventPlayerChestOpen(int id)
	{
		this.id = id;
	}
}
