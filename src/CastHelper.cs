/*
 * Extension methods that try to cast a shop or offer object to a derived type T with "as". Each
 * returns true with the cast value, or false with a null out value when the object is null or of
 * another type.
 */
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;

 

public static class CastHelper
{
	public static bool Cast<T>(this Offer curOffer, out T offer) where T : Offer
	{
		offer = curOffer as T;
		return offer != null;
	}

	public static bool Cast<T>(this Sale curSale, out T sale) where T : Sale
	{
		sale = curSale as T;
		return sale != null;
	}

	public static bool Cast<T>(this CategorySaleParams comParams, out T catParams) where T : CategorySaleParams
	{
		catParams = comParams as T;
		return catParams != null;
	}

	public static bool Cast<T>(this SoleGoodSale comGood, out T soleGood) where T : SoleGoodSale
	{
		soleGood = comGood as T;
		return soleGood != null;
	}
	public static bool Cast<T>(this ShopTemplateAction shopAction, out T currAction) where T : ShopTemplateAction
	{
		currAction = shopAction as T;
		return currAction != null;
	}
}
