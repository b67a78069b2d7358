using System.Collections.Generic;
using UnityEngine;

// Plays the island's background music: the AMBIENT tracks of the hour, or the BATTLE tracks while a
// fight lasts (BATTLE_TIME seconds after the last blow).
public class MusicController : MonoBehaviour
{
	private const float BATTLE_TIME = 20f;
	private const float CHECK_DELAY = 1f;

	private static MusicController _instance;

	public static MusicController instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameObject("MusicController").AddComponent<MusicController>();
			return _instance;
		}
	}

	public List<BackMusic> musics = new List<BackMusic>();

	private float battleTime;
	private float checkTime;

	private void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public void SetMusicTypeBATTLE()
	{
		bool wasBattle = battleTime > 0f;
		battleTime = BATTLE_TIME;
		if (!wasBattle)
			UpdateMusic();
	}

	private void Update()
	{
		if (battleTime > 0f)
		{
			battleTime -= Time.deltaTime;
			if (battleTime <= 0f)
				UpdateMusic();
		}
		checkTime -= Time.deltaTime;
		if (checkTime <= 0f)
		{
			checkTime = CHECK_DELAY;
			UpdateMusic();
		}
	}

	private void UpdateMusic()
	{
		if (TOD_Sky.Instance == null || musics == null)
			return;
		var type = battleTime > 0f ? BackMusicType.BATTLE : BackMusicType.AMBIENT;
		// Tracks of the other type stop first, so two tracks never overlap for long.
		foreach (var music in musics)
			if (music != null && music.musicType != type && music.clips != null && music.clips.Count > 0)
				music.SetType(type);
		// An ambient track whose hours have ended stops, so that the next one plays alone.
		foreach (var music in musics)
			if (music != null && music.musicType == type && music.clips != null && music.clips.Count > 0)
			{
				if (inTime(TOD_Sky.Instance.Cycle.Hour, music.start, music.end))
					music.SetType(type);
				else
					music.Stop();
			}
	}

	// Whether the hour lies in [from, to); a window may pass midnight (e.g. 20 to 6).
	public static bool inTime(float hour, float from, float to)
	{
		if (from <= to)
			return hour >= from && hour < to;
		return hour >= from || hour < to;
	}
}
