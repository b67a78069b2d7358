/// <summary>
/// GameEvent with no data whose type alone signals an offer purchase.
/// </summary>
public class EventOfferBuy : GameEvent
{
	public EventOfferBuy()
	{
	}
}
