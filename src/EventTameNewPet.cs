/// <summary>
/// World event with no data, signalling that a new pet was tamed.
/// </summary>
public class EventTameNewPet : WorldEvents
{
	public EventTameNewPet()
	{
	}
}
