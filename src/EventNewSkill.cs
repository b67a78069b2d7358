/// <summary>
/// World event carrying the SkillsEnum value of a newly gained skill.
/// </summary>
public class EventNewSkill : WorldEvents
{
	public SkillsEnum skill;

	public EventNewSkill(SkillsEnum skill)
	{
		this.skill = skill;
	}
}
