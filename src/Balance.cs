/*
 * Static access to the player's currencies and flags held in ParseObjects.instance.CurrentBalance,
 * except noAdsTestAB, which lives in PlayerPrefs. Each currency setter reads the balance, changes
 * one field, assigns it back and raises WorldEvents.UpdateBalance, while the flag setters raise no
 * event. Get, Set and Add route a Currency value to the matching property, so changes made through
 * them raise the event too.
 */
using UnityEngine;

public class Balance {

	public static float golds {
		get {
			return ParseObjects.instance.CurrentBalance.Golds;
		}
		set {
			// Passes old minus new, cut to an int: going from 100 to 130.5 gives -30.
			int oldValue = (int)(golds - value);
			// The balance is assigned back as a whole instead of changing a field through the
			// getter.
			var balance = ParseObjects.instance.CurrentBalance;
			balance.Golds = value;
			ParseObjects.instance.CurrentBalance = balance;
			WorldEvents.UpdateBalance(Currency.GOLD, oldValue);
		}
	}

    public static float crystalEgg {
        get {
            return ParseObjects.instance.CurrentBalance.CrystalEggs;
        }
        set {
            var oldValue = (int)(crystalEgg - value);
            var balance = ParseObjects.instance.CurrentBalance;
            balance.CrystalEggs = value;
            ParseObjects.instance.CurrentBalance = balance;
            WorldEvents.UpdateBalance(Currency.CRYSTAL_EGG, oldValue);
        }
    }

    public static float ancillary {
        get {
            return ParseObjects.instance.CurrentBalance.Ancillary;
        }
        set {
            var oldValue = (int)(ancillary - value);
            var balance = ParseObjects.instance.CurrentBalance;
            balance.Ancillary = value;
            ParseObjects.instance.CurrentBalance = balance;
            WorldEvents.UpdateBalance(Currency.ANCILLARY, oldValue);
        }
    }
    

	public static bool noAds {
		get {
			return ParseObjects.instance.CurrentBalance.NoAds;
		}
		set {
			var balance = ParseObjects.instance.CurrentBalance;
			balance.NoAds = value;
			ParseObjects.instance.CurrentBalance = balance;
		}
	}

	public static bool noAdsTestAB {
		get {
			
			// The first read stores 0, so the flag starts false.
			if (PlayerPrefs.HasKey("Balance.noAdsTestAB") == false) {
				PlayerPrefs.SetInt("Balance.noAdsTestAB", 0);	
				PlayerPrefs.Save();
			}
			
			return PlayerPrefs.GetInt("Balance.noAdsTestAB") == 1;
		}
		set {
			PlayerPrefs.SetInt("Balance.noAdsTestAB", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool pixelMod {
		get {
			return ParseObjects.instance.CurrentBalance.PixelMod;
		}
		set {
			var balance = ParseObjects.instance.CurrentBalance;
			balance.PixelMod = value;
			ParseObjects.instance.CurrentBalance = balance;
		}
	}

	/// <summary>
	/// Показывать ли рекламные баннеры и полноэранки.
	/// </summary>
	/// <value><c>true</c> if show ads; otherwise, <c>false</c>.</value>
	public static bool showAds {
		// Ads show only in free builds when neither no-ads flag is set.
		get {
			return BuildSettings.isFree && !noAds && !noAdsTestAB;
		}
	}

	/// <summary>
	/// Добавляет монетки за просоторт Interstitials.
	/// </summary>
	public static void AddCoinInterstitial() {
		// Goes through the golds setter, so the update event fires.
		golds += 10;
	}

	public static float Get(Currency currency) {
		switch (currency) {
		    case Currency.GOLD:
		        return Balance.golds;
		    case Currency.CRYSTAL_EGG:
		        return Balance.crystalEgg;
		    case Currency.ANCILLARY:
		        return Balance.ancillary;
        }

		// Currencies not in the switch read as 0, and Set and Add ignore them.
		return 0;
	}

	public static void Set(Currency currency, float value) {
		switch (currency) {
		    case Currency.GOLD:
				Balance.golds = value;
		        break;
		    case Currency.CRYSTAL_EGG:
		        Balance.crystalEgg = value;
		        break;
		    case Currency.ANCILLARY:
		        Balance.ancillary = value;
		        break;
		}
	}

	public static void Add(Currency currency, float value) {
		switch (currency) {
		    case Currency.GOLD:
				Balance.golds += value;
		        break;
		    case Currency.CRYSTAL_EGG:
		        Balance.crystalEgg += value;
		        break;
		    case Currency.ANCILLARY:
		        Balance.ancillary += value;
		        break;
		}
	}

	/// <summary>
	/// Prize the specified addMoney.
	/// </summary>
	/// <param name="add_money">Add money.</param>
	public static void Add(ShopTemplateActionsMoney[] add_money) {
		if(add_money == null || add_money.Length == 0) {
			return;
		}
	    ParseObjects.IsSaveWhenChange = false;
		for(int i = 0; i < add_money.Length; i++)
		{
		    // IsSaveWhenChange stays false for all but the last entry and is turned back on just
		    // before the final Add; a single entry turns it on at once.
		    if (i + 1 == add_money.Length)
		    {
		        ParseObjects.IsSaveWhenChange = true;
		    }
			Add(add_money[i].currency, (float)add_money[i].amount);
		}
	}

	/// <summary>
	/// Получает имя валюты в зависимости от ее типа и текущего енглиш енглиш язика
	/// </summary>
	/// <returns>Имя валюты.</returns>
	public static string GetNameLocalization(Currency currency) {
		// The key is built from the enum name, so GOLD gives "#CurrencyGOLD".
		return Localization.GetText("#Currency" + currency);
	}

	/// <summary>
	/// Получает описание валюты в зависимости от ее типа и текущего енглиш енглиш язика
	/// </summary>
	/// <returns>Описание валюты.</returns>
	public static string GetDescriptionLocalization(Currency currency) {
		// GOLD gives "#CurrencyGOLDDescription".
		return Localization.GetText("#Currency" + currency + "Description");
	}
}
