using System;

// The saved state of one skill: unlocked or not, and the seconds since it was last used.
[Serializable]
public class PlayerSkill
{
	public SkillsEnum skill;
	public bool active;
	public float time;

	public PlayerSkill()
	{
	}

	public PlayerSkill(SkillsEnum skill)
	{
		this.skill = skill;
	}
}
