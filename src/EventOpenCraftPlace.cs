/// <summary>
/// World event carrying the string type of crafting place to open.
/// </summary>
public class EventOpenCraftPlace : WorldEvents
{
	public string type;

	public EventOpenCraftPlace(string type)
	{
		this.type = type;
	}
}
