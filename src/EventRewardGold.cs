/// <summary>
/// World event carrying a currency and an integer reward amount.
/// </summary>
public class EventRewardGold : WorldEvents
{
	public Currency currency;

	public int count;

	public EventRewardGold(Currency currency, int count)
	{
		this.currency = currency;
		this.count = count;
	}
}
