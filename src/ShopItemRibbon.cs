// Names the ShopRibbon values that the shop slots test against.
public static class ShopItemRibbon
{
	public const ShopRibbon NONE = ShopRibbon.NONE;
}
