/*
 * Wraps a Unity AudioSource with a global volume multiplier, a list of clips to pick from, and
 * static registries for stopping, pausing and resuming every live sound together. Awake registers
 * each instance in sounds and OnDestroy removes it, so the static volume setter and the *All
 * methods reach only live components. Every play call goes through playArray, which reapplies the
 * volume and picks a clip from multipleSounds. pauseAll records what it paused in soundsResume, so
 * resumeAll unpauses exactly those and then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MySound : MonoBehaviour
{
	public static List<MySound> sounds;
	public static List<MySound> soundsResume;

	public bool isGuiSound = false;
	public bool renameAsClipName = false;

	[Range(0f, 1f)]
	public float localVolume = 1f;

	public bool is2DSound = true;

	public List<AudioClip> multipleSounds;

	private static float _volume = 1f;

	private AudioSource _audio;

	public AudioSource audio
	{
		get
		{
			if (_audio == null)
			{
				_audio = GetComponent<AudioSource>();
			}
			return _audio;
		}
	}

	public static float volume
	{
		get 
		{
			return _volume;
		}
		set
		{
			_volume = value;
			if (sounds != null)
			{
				foreach(MySound sound in sounds)
				{
					// Effective volume is global times per-sound, e.g. 0.5 × 0.8 = 0.4; setting
					// volume pushes the new value to all registered sources at once.
					sound.audio.volume = _volume * sound.localVolume;
				}
			}
		}
	}

	public float pitch
	{
		get
		{
			return audio.pitch;
		}
		
		set
		{
			audio.pitch = value;
		}
	}

	public AudioClip clip
	{
		get
		{
			return audio.clip;
		}
		set
		{
			audio.clip = value;
			// Overwrites the last entry, which is the clip that play() uses; an empty list gets
			// the clip appended instead.
			if (multipleSounds.Count == 0)
			{
				multipleSounds.Add(audio.clip);
			}
			else
			{
				multipleSounds[multipleSounds.Count - 1] = audio.clip;
			}
		}
	}

	public bool loop
	{
		get
		{
			return audio.loop;
		}
		set
		{
			audio.loop = value;
		}
	}

	private void Awake()
	{
		if (sounds == null)
		{
			sounds = new List<MySound>();
		}

		if (soundsResume == null)
		{
			soundsResume = new List<MySound>();
		}

		// Assigning the static property rescales every sound already registered; this instance is
		// not in the list yet, so its own volume is set just below.
		volume = MyGameManager.soundVolume;

		audio.volume = _volume* localVolume;

		if(!sounds.Contains(this))
		{
			sounds.Add(this);
		}

		if(is2DSound)
		{
			GetComponent<AudioSource>().spatialBlend = 0f;
		}

		// Seeds the clip list with the inspector clip so play() has something to pick when
		// multipleSounds was left empty.
		if (audio.clip != null && !multipleSounds.Contains(audio.clip))
		{
			multipleSounds.Add(audio.clip);
		}

		if (renameAsClipName && audio.clip != null)
		{
			name = audio.clip.name;
		}
	}

	public void play(float delay = 0f)
	{
		if(!gameObject.activeSelf)
			return;
		playArray(multipleSounds.Count - 1, delay);
	}

	public void playArray(int index, float delay = 0f)
	{
		audio.volume = _volume * localVolume;
		// Out-of-range indices fall back to the last clip, the same one play() picks.
		if (index < 0 || index > multipleSounds.Count - 1)
		{
			index = multipleSounds.Count - 1;
		}

		audio.clip = multipleSounds[index];

		if (delay > 0f)
		{
			audio.PlayDelayed(delay);
		}
		else 
		{
			if(!isGuiSound)
			{
				audio.Play();
			}
			else
			{
				// PlayOneShot layers over a clip already playing instead of restarting it, so
				// rapid GUI sounds can overlap; the delayed branch above uses PlayDelayed whatever
				// isGuiSound is.
				audio.PlayOneShot(audio.clip);
			}
		}
	}

	public void playRandom(float delay = 0f)
	{
		if(!gameObject.activeSelf)
			return;

		if (multipleSounds.Count <= 0)
		{
			return;
		}

		// Integer Random.Range excludes the upper bound, so each of the Count clips is equally
		// likely.
		playArray(UnityEngine.Random.Range(0, multipleSounds.Count), delay);

	}

	public void stop()
	{
		audio.Stop();
	}

	public void pause()
	{
		audio.Pause();
	}

	public bool isPlaying
	{
		get
		{
			return audio.isPlaying;
		}
	}

	public static void stop(string name)
	{
		if(sounds == null)
		{
			return;
		}
		foreach(MySound sound in sounds)
		{
			// Matches by GameObject name and stops only the first match.
			if(sound.gameObject.name == name)
			{
				sound.audio.Stop();
				break;
			}
		}
	}
	

	public static void stopAll()
	{
		if(sounds == null)
		{
			return;
		}
		foreach(MySound sound in sounds)
		{
			sound.audio.Stop();
		}
	}

	public static void pauseAll(List<MySound> ignoreSounds = null)
	{
		if(sounds == null)
		{
			return;
		}
		foreach(MySound sound in sounds)
		{
			if(ignoreSounds != null && ignoreSounds.Contains(sound))
			{
				continue;
			}

			// GUI sounds are never paused, and only sounds that are actually playing are queued
			// for resume.
			if(sound.audio.isPlaying && !sound.isGuiSound)
			{
				sound.audio.Pause();
				soundsResume.Add(sound);
			}
		}
	}

	public static void resumeAll()
	{
		if(soundsResume == null)
		{
			return;
		}

		foreach(MySound sound in soundsResume)
		{
			if(sound != null)
			{
				sound.audio.volume = MySound.volume * sound.localVolume;
				// Resumes the paused clip from where it stopped, and skips inactive objects.
				if(sound.gameObject.activeSelf)
				{
					sound.audio.UnPause();
				}
			}
		}
		soundsResume.Clear();
	}

	private void OnDestroy()
	{
		if(sounds != null)
		{
			// Keeps the registry from holding destroyed components that the volume setter and
			// stopAll would touch.
			sounds.Remove(this);
		}
	}

	public static void clearResumeList()
	{
		soundsResume.Clear();
	}

}
