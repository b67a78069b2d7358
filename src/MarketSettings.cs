/*
 * Holds static store-link prefixes and server paths. Config, Banners, OtherApp and Icon join
 * ServerURL with a folder on every read, so changing ServerURL or a folder field changes them as
 * well. GetMarketPrefix picks a prefix by the enum's integer value.
 */
using System;
using UnityEngine;

public class MarketSettings
{
    /// <summary>
    /// Префиксы маркетов 
    /// </summary>
    public static string[] MarketPrefixs = { "https://play.google.com/store/apps/details?id=", "https://itunes.apple.com/ru/app/", "" };

    /// <summary>
    /// Путь к файлу с конфигурацией на сервере
    /// </summary>    
    public static string ServerURL = "http://server.example/";
    public static string ConfigFolder = "config/";
    public static string BannersFolder = "banners/";
    public static string OtherAppFolder = "otherApp/";
    public static string IconFolder = "icon/";
    public static string Config
    {
        // For example, this returns ServerURL followed by config/.
        get { return ServerURL + ConfigFolder; }
    }

    public static string Banners
    {
        get { return ServerURL + BannersFolder; }
    }

    public static string OtherApp
    {
        get { return ServerURL + OtherAppFolder; }
    }

    public static string Icon
    {
        get { return ServerURL + IconFolder; }
    }


    /// <summary>
    /// Получает префикс для определённого маркета
    /// </summary>
    public static string GetMarketPrefix(MarketName market)
    {
        // Each case uses the enum value as an index, so gp, ios and amazon must match the array
        // order: store prefix, ios prefix, then the empty amazon entry. Any other value returns an
        // empty string.
        switch (market)
        {
            case MarketName.gp: return MarketPrefixs[(int)MarketName.gp];
            case MarketName.ios: return MarketPrefixs[(int)MarketName.ios];
            case MarketName.amazon: return MarketPrefixs[(int)MarketName.amazon]; 
            default: return String.Empty;
        }
    }
}
