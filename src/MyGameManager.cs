using UnityEngine;

// The player's settings, kept between runs in PlayerPrefs; a value never set reads as its default.
public static class MyGameManager
{
	// View distance range in metres (the far clip plane is four times the distance, capped at the sky).
	public const int MinCameraDistance = 100;
	public const int MaxCameraDistance = 400;
	public const int MaxCameraSKY = 1500;

	public const int MinCameraSesitivity = 1;
	public const int MaxCameraSesitivity = 11;

	public static string language
	{
		get { return PlayerPrefs.GetString("language", "CH"); }
		set { PlayerPrefs.SetString("language", value); }
	}

	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("soundVolume", 1f); }
		set { PlayerPrefs.SetFloat("soundVolume", Mathf.Clamp01(value)); }
	}

	public static float musicVolume
	{
		get { return PlayerPrefs.GetFloat("musicVolume", 1f); }
		set { PlayerPrefs.SetFloat("musicVolume", Mathf.Clamp01(value)); }
	}

	public static int cameraDistance
	{
		get { return Mathf.Clamp(PlayerPrefs.GetInt("cameraDistance", 300), MinCameraDistance, MaxCameraDistance); }
		set { PlayerPrefs.SetInt("cameraDistance", Mathf.Clamp(value, MinCameraDistance, MaxCameraDistance)); }
	}

	public static int cameraSesitivity
	{
		get { return Mathf.Clamp(PlayerPrefs.GetInt("cameraSesitivity", 6), MinCameraSesitivity, MaxCameraSesitivity); }
		set { PlayerPrefs.SetInt("cameraSesitivity", Mathf.Clamp(value, MinCameraSesitivity, MaxCameraSesitivity)); }
	}

	// An index into QualitySettings.names.
	public static int qualityLevel
	{
		get { return PlayerPrefs.GetInt("qualityLevel", QualitySettings.GetQualityLevel()); }
		set { PlayerPrefs.SetInt("qualityLevel", value); }
	}

	public static bool fog
	{
		get { return GetBool("fog", true); }
		set { SetBool("fog", value); }
	}

	public static bool autoTarget
	{
		get { return GetBool("autoTarget", true); }
		set { SetBool("autoTarget", value); }
	}

	// The view distance follows the frame rate (AverageFPS) while this is on.
	public static bool autoDistance
	{
		get { return GetBool("autoDistance", true); }
		set { SetBool("autoDistance", value); }
	}

	// True until the first launch has been reported.
	public static bool firstLaunchBegin
	{
		get { return GetBool("firstLaunchBegin", true); }
		set { SetBool("firstLaunchBegin", value); }
	}

	public static bool firstLaunchComplete
	{
		get { return GetBool("firstLaunchComplete", true); }
		set { SetBool("firstLaunchComplete", value); }
	}

	// The stars the player gave (1 to 5); -1 until rated.
	public static int rateUs
	{
		get { return PlayerPrefs.GetInt("rateUs", -1); }
		set { PlayerPrefs.SetInt("rateUs", value); }
	}

	private static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
