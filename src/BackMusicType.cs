// AMBIENT tracks play in their hours; BATTLE while a fight lasts (MusicController).
public enum BackMusicType
{
	AMBIENT, BATTLE
}
