/// <summary>
/// World event carrying a currency and the signed change to its balance.
/// </summary>
public class EventUpdateBalance : WorldEvents
{
	public Currency currency;

	public int delta;

	public EventUpdateBalance(Currency currency, int delta)
	{
		this.currency = currency;
		this.delta = delta;
	}
}
