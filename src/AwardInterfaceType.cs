/// <summary>
/// Eight values, Base as 0 through FirstPurchase_01 as 7.
/// </summary>
public enum AwardInterfaceType
{
	Base, Common, Retro_Rays, Base_Dino, ViewAdsBig, ViewAdsSmall, NoAds, FirstPurchase_01
}
