/// <summary>
/// Six shop template categories; None is first, so it is the default.
/// </summary>
public enum ShopTemplateCategory
{
	None, Item, Pet, CrystalEgg, Gold, Ancillary
}
