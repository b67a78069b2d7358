/// <summary>
/// The four skills in declared order, from Heal to OpenMap.
/// </summary>
public enum SkillsEnum
{
	Heal, Fireboll, Speed, OpenMap
}
