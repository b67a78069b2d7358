/// <summary>
/// World event with no data, signalling a change in player HP.
/// </summary>
public class EventUpdateHP : WorldEvents
{
	public EventUpdateHP()
	{
	}
}
