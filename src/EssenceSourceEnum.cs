/// <summary>
/// Six values numbered 0 to 5; an unset field reads none.
/// </summary>
public enum EssenceSourceEnum
{
	none, shop, offers, dino, gold_gacha, crystal_gacha
}
