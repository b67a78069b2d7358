// PlayerPrefs keys that several classes share.
public static class PlayerPrefsIDS
{
	// 0 until two minutes of the first game have passed; the native SDK's ads wait for it.
	public const string CheckFirstInGame = "CheckFirstInGame";
	// When the prospector ad gift was last taken.
	public const string BaseTimer = "BaseTimer";
	public const string CrystalEggTimer = "CrystalEggTimer";
}
