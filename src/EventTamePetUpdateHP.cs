/// <summary>
/// World event with no data, signalling that a tamed pet's HP changed.
/// </summary>
public class EventTamePetUpdateHP : WorldEvents
{
	public EventTamePetUpdateHP()
	{
	}
}
