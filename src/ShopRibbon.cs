// A value v above NONE lights PanelShopSlotTemplate.bestPurchase[v - 1].
public enum ShopRibbon
{
	NONE
}
