/// <summary>
/// Seven shop categories, from Weapons to the GOLD and CRYSTAL_EGG tabs.
/// </summary>
public enum ShopCategory
{
	Weapons, Clothes, Instruments, Resources, Buildings, GOLD, CRYSTAL_EGG
}
