/// <summary>
/// World event carrying an item and the signed change in its count.
/// </summary>
public class EventItemUpdateCount : WorldEvents
{
	public PlayerItemsTemplate item;

	public int delta;

	public EventItemUpdateCount(PlayerItemsTemplate item, int delta)
	{
		this.item = item;
		this.delta = delta;
	}
}
