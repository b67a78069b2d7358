/// <summary>
/// What a sale grants: an item, gold or an egg.
/// </summary>
public enum SaleType
{
	Item, Gold, Egg
}
