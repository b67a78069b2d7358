/// <summary>
/// Three values numbered 0 to 2; crystal_gacha is the default.
/// </summary>
public enum NPCTakeEnum
{
	crystal_gacha, gold_gacha, offers
}
