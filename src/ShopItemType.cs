/// <summary>
/// The kind of shop item: an item, gold or an egg.
/// </summary>
public enum ShopItemType
{
	ITEM, GOLD, EGG
}
