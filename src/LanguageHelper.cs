/*
 * Maps the system language Unity reports to an uppercase two-letter code, with EN for every
 * language not listed.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LanguageHelper
{
    public static string Get2LetterISOCodeFrobelnoFenLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Afrikaans: return "AF";
            case SystemLanguage.Arabic: return "AR";
            case SystemLanguage.Basque: return "EU";
            // BY is returned for Belarusian, where ISO 639-1 uses BE.
            case SystemLanguage.Belarusian: return "BY";
            case SystemLanguage.Bulgarian: return "BG";
            case SystemLanguage.Catalan: return "CA";
            case SystemLanguage.Chinese: return "ZH";
            case SystemLanguage.Czech: return "CS";
            case SystemLanguage.Danish: return "DA";
            case SystemLanguage.Dutch: return "NL";
            case SystemLanguage.English: return "EN";
            case SystemLanguage.Estonian: return "ET";
            case SystemLanguage.Faroese: return "FO";
            case SystemLanguage.Finnish: return "FI";
            case SystemLanguage.French: return "FR";
            case SystemLanguage.German: return "DE";
            case SystemLanguage.Greek: return "EL";
            // Hebrew and Indonesian get the older codes IW and IN rather than HE and ID.
            case SystemLanguage.Hebrew: return "IW";
            case SystemLanguage.Hungarian: return "HU";
            case SystemLanguage.Icelandic: return "IS";
            case SystemLanguage.Indonesian: return "IN";
            case SystemLanguage.Italian: return "IT";
            case SystemLanguage.Japanese: return "JA";
            case SystemLanguage.Korean: return "KO";
            case SystemLanguage.Latvian: return "LV";
            case SystemLanguage.Lithuanian: return "LT";
            case SystemLanguage.Norwegian: return "NO";
            case SystemLanguage.Polish: return "PL";
            case SystemLanguage.Portuguese: return "PT";
            case SystemLanguage.Romanian: return "RO";
            case SystemLanguage.Russian: return "RU";
            // SH is the withdrawn combined Serbo-Croatian code.
            case SystemLanguage.SerboCroatian: return "SH";
            case SystemLanguage.Slovak: return "SK";
            case SystemLanguage.Slovenian: return "SL";
            case SystemLanguage.Spanish: return "ES";
            case SystemLanguage.Swedish: return "SV";
            case SystemLanguage.Thai: return "TH";
            case SystemLanguage.Turkish: return "TR";
            // UK here is the Ukrainian language code, not a country code.
            case SystemLanguage.Ukrainian: return "UK";
            case SystemLanguage.Vietnamese: return "VI";
            // The Chinese variants fall through with Unknown to EN, so only plain Chinese maps to
            // ZH.
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Unknown:
            default: return "EN";
        }
    }
}
