/// <summary>
/// World event carrying the integer id of a completed quest.
/// </summary>
public class EventQuestComplete : WorldEvents
{
	public int id;

	public EventQuestComplete(int id)
	{
		this.id = id;
	}
}
