/// <summary>
/// World event carrying the PlayerItemsTemplate of an item being equipped.
/// </summary>
public class EventItemEqip : WorldEvents
{
	public PlayerItemsTemplate item;

	public EventItemEqip(PlayerItemsTemplate item)
	{
		this.item = item;
	}
}
