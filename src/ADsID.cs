// The function ids that UnityCallSDK passes to the native SDK. An ad
// or a payment answers through UnityCallSDK.SDKCallU3D with the same code as its id ("50|0" after
// the resurrect video, "6|0" after paying for coinpack1), as SDKCallU3D's switch reads them.
public static class ADsID
{
	// Start-up, banner and screens.
	public const string initAndroid = "800";      // answered by 801 (ready) or 802 (network trouble)
	public const string KaiPing = "810";          // splash ad
	public const string OpenBannerTop = "811";
	public const string CloseBanner = "812";
	public const string InformationBoard = "813";
	public const string IconAd1 = "814";
	public const string IconAd2 = "815";
	public const string kefu = "816";             // customer service line state
	public const string InsertAD_01 = "106";      // the 50 second interstitial
	public const string Loading = "113";
	public const string PackPannel = "118";
	public const string QuestPannel = "119";
	public const string ResurrectPannel = "120";

	// Rewarded videos.
	public const string Resurrect = "50";
	public const string Video_HP = "51";
	public const string Video_MP = "52";
	public const string Video_PetHP = "53";
	public const string DropGift = "54";
	public const string BaseGift = "55";
	public const string FreeGold = "56";
	public const string CurrencyGift = "57";

	// Payments: offers, then the gold and crystal egg packs (coinpack1..6, eggpack1..6).
	public const string PrimitiveManGift = "1";   // first_purchase_01
	public const string CrystalEggGift = "2";     // subscription_001
	public const string PterosaurGift = "3";      // dino_pteranodon
	public const string MosasaurusGift = "4";     // dino_mosasaurus
	public const string Gold_84000 = "5";
	public const string Gold_1200 = "6";
	public const string Gold_3120 = "7";
	public const string Gold_7200 = "8";
	public const string Gold_15600 = "9";
	public const string Gold_40800 = "10";
	public const string CrystalEgg_100 = "11";
	public const string CrystalEgg_1 = "12";
	public const string CrystalEgg_5 = "13";
	public const string CrystalEgg_10 = "14";
	public const string CrystalEgg_25 = "15";
	public const string CrystalEgg_50 = "16";
}
