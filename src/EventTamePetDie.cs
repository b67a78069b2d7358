/// <summary>
/// World event carrying the NPCTemplate of a tamed pet that died.
/// </summary>
public class EventTamePetDie : WorldEvents
{
	public NPCTemplate Template;

	public EventTamePetDie(NPCTemplate template)
	{
		Template = template;
	}
}
