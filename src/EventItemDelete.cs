/// <summary>
/// World event carrying the PlayerItemsTemplate of an item being deleted.
/// </summary>
public class EventItemDelete : WorldEvents
{
	public PlayerItemsTemplate item;

	public EventItemDelete(PlayerItemsTemplate item)
	{
		this.item = item;
	}
}
