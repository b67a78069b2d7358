using System;

// The skills of the player, one entry per SkillsEnum value. A skill is ready when the time since its
// last use has reached its cooldown, so setting the time to the cooldown makes it ready at once.
public class PlayerSkills
{
	public PlayerSkill[] skills;

	public PlayerSkills()
	{
		var values = (SkillsEnum[])Enum.GetValues(typeof(SkillsEnum));
		skills = new PlayerSkill[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			skills[i] = new PlayerSkill(values[i]) { time = GetSkillCoolDown(values[i]) };
		}
	}

	public bool GetSkillActive(SkillsEnum skill)
	{
		return Get(skill).active;
	}

	public void SetSkillActive(SkillsEnum skill, bool value)
	{
		Get(skill).active = value;
	}

	public float GetSkillCoolDown(SkillsEnum skill)
	{
		switch (skill)
		{
			case SkillsEnum.Heal: return 60f;
			case SkillsEnum.Fireboll: return 30f;
			case SkillsEnum.Speed: return 45f;
			default: return 0f;
		}
	}

	public void SetSkillTime(SkillsEnum skill, float time)
	{
		Get(skill).time = time;
	}

	// Entries of an older save are taken over by skill; skills it lacks keep their new state.
	public void Load(PlayerSkill[] saved)
	{
		if (saved == null)
			return;
		foreach (var s in saved)
		{
			if (s != null && Enum.IsDefined(typeof(SkillsEnum), s.skill))
			{
				var own = Get(s.skill);
				own.active = s.active;
				own.time = s.time;
			}
		}
	}

	private PlayerSkill Get(SkillsEnum skill)
	{
		return Array.Find(skills, s => s.skill == skill);
	}
}
