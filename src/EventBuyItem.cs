/// <summary>
/// World event carrying the name of an item to buy.
/// </summary>
public class EventBuyItem : WorldEvents
{
	public string name;

	public EventBuyItem(string name)
	{
		this.name = name;
	}
}
