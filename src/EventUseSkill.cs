/// <summary>
/// World event carrying the SkillsEnum value of a skill being used.
/// </summary>
public class EventUseSkill : WorldEvents
{
	public SkillsEnum skill;

	public EventUseSkill(SkillsEnum skill)
	{
		this.skill = skill;
	}
}
