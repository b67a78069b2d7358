using System;
using System.Collections.Generic;
using UnityEngine;

// A music track of BackMusic. Its loudness is the music volume of the settings times localVolume;
// changing the volume changes every track that is playing.
[Serializable]
public class MyMusic
{
	public AudioSource audio;

	[Range(0f, 1f)]
	public float localVolume = 1f;

	private static float _volume = 1f;
	private static readonly List<MyMusic> playing = new List<MyMusic>();

	public static float volume
	{
		get { return _volume; }
		set
		{
			_volume = Mathf.Clamp01(value);
			foreach (var music in playing)
			{
				if (music.audio != null)
					music.audio.volume = _volume * music.localVolume;
			}
		}
	}

	// Starts silent; BackMusic fades it in.
	public void play()
	{
		if (audio == null)
			return;
		audio.volume = 0f;
		audio.Play();
		if (!playing.Contains(this))
			playing.Add(this);
	}

	public void stop()
	{
		playing.Remove(this);
		if (audio != null)
			audio.Stop();
	}
}
