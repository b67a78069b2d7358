/// <summary>
/// GameEvent with no data whose type alone signals claiming a quest.
/// </summary>
public class EventClaimQuest : GameEvent
{
	public EventClaimQuest()
	{
	}
}
