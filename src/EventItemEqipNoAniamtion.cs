/// <summary>
/// World event carrying an item to equip without playing an animation.
/// </summary>
public class EventItemEqipNoAniamtion : WorldEvents
{
	public PlayerItemsTemplate item;

	public EventItemEqipNoAniamtion(PlayerItemsTemplate item)
	{
		this.item = item;
	}
}
