/*
 * Keeps the consent state in PlayerPrefs and saves after every write. It also checks country codes
 * against a fixed list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORBENIA.GDPR
{
	public class Settings
	{
		public static bool InEU
		{
			// With no stored value the player counts as in the list, so Show can open the dialog
			// before any lookup has finished.
			get { return PlayerPrefs.GetInt("GDPR_SETTINGS_EU", 1) == 1; }
			set
			{
				PlayerPrefs.SetInt("GDPR_SETTINGS_EU", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public static bool Consent
		{
			get
			{
				// Until the player chooses, consent reads as given outside the listed countries
				// and as withheld inside them.
				if (ConsentIsSelect == false)
					return InEU == false;
				return PlayerPrefs.GetInt("GDPR_SETTINGS_CONSENT", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("GDPR_SETTINGS_CONSENT", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public static bool ConsentIsSelect
		{
			get
			{
				return PlayerPrefs.GetInt("GDPR_SETTINGS_FIRST", 0) == 1;
			} 
			set
			{
				PlayerPrefs.SetInt("GDPR_SETTINGS_FIRST", value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

        private readonly static string[] EuropeCountryCode = {
            "BE", "EL", "GR", "LT", "PT", "BG", "ES", "LU", "RO", "CZ", 
            "FR", "HU", "SI", "DK", "HR", "MT", "SK", "DE", "IT", 
            "NL", "FI", "EE", "CY", "AT", "SE", "IE", "LV", "PL", 
            "UK", "GB", "CH", "NO", "IS", "LI"};

		/// <summary>
		/// Matches the two-letter code exactly and case-sensitively. A null or unlisted code gives
		/// false.
		/// </summary>
		public static bool Check(string countryCode)
		{
            if (new List<string>(EuropeCountryCode).Contains(countryCode))
				return true;
			return false;
		}

		public static string GetString()
		{
			return string.Empty + "InEU: " + Settings.InEU.ToString() + " ConsentIsSelect: " + Settings.ConsentIsSelect.ToString() + " Consent: " + Settings.Consent.ToString();
		}
	}
}
