/// <summary>
/// World event carrying the NPCTemplate of a resurrected tamed pet.
/// </summary>
public class EventTamePetResurrect : WorldEvents
{
	public NPCTemplate Template;

	public EventTamePetResurrect(NPCTemplate template)
	{
		Template = template;
	}
}
