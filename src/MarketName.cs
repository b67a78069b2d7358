// gp, ios and amazon index MarketSettings.MarketPrefixs, so they keep the values 0, 1 and 2.
public enum MarketName
{
	gp, ios, amazon, google
}
