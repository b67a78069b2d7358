/// <summary>
/// World event with no data, signalling a change in oxygen.
/// </summary>
public class EventUpdateOxygen : WorldEvents
{
	public EventUpdateOxygen()
	{
	}
}
