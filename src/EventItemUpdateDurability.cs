/// <summary>
/// World event carrying an item whose durability has changed.
/// </summary>
public class EventItemUpdateDurability : WorldEvents
{
	public PlayerItemsTemplate item;

	public EventItemUpdateDurability(PlayerItemsTemplate item)
	{
		this.item = item;
	}
}
