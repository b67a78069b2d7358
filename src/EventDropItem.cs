/// <summary>
/// World event carrying the DropBox of a dropped item.
/// </summary>
public class EventDropItem : WorldEvents
{
	public DropBox box;

	public EventDropItem(DropBox box)
	{
		this.box = box;
	}
}
