/// <summary>
/// World event with no data, signalling a change in energy.
/// </summary>
public class EventUpdateEnergy : WorldEvents
{
	public EventUpdateEnergy()
	{
	}
}
