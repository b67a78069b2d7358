/// <summary>
/// World event with no payload, raised when a purchase ends.
/// </summary>
public class EventBuyItemEnd : WorldEvents
{
	public EventBuyItemEnd()
	{
	}
}
