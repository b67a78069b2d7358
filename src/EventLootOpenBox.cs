/// <summary>
/// World event carrying the DropBox to open for looting.
/// </summary>
public class EventLootOpenBox : WorldEvents
{
	public DropBox box;

	public EventLootOpenBox(DropBox box)
	{
		this.box = box;
	}
}
