/*
 * One music group that plays a random clip from its list while its type is selected and the sky
 * hour lies between start and end, fading in over one second and fading out before the clip is
 * stopped.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[System.Serializable]
public class BackMusic {

	public BackMusicType musicType;

	public float start;
	public float end;
	public List<MyMusic> clips;

	private bool isPlaying;
	private int selectTrack;

	public void SetType(BackMusicType type) {
		if(musicType == type ) {
			Play();
		}
		else {
			Stop();
		}
	}

	public void Play() {
		if(isPlaying) {
			return;
		}
		if(MusicController.inTime(TOD_Sky.Instance.Cycle.Hour, start, end) == false) {
			Stop();
			return;
		}
		isPlaying= true;
		// The chosen index is kept so Stop fades and stops the same clip.
		selectTrack = Random.Range(0, clips.Count);
        MyMusic music = clips[selectTrack];
		music.play();
		music.audio.DOFade(MyMusic.volume * music.localVolume, 1f);
	}

	public void Stop() {
		if(isPlaying == false) {
			return;
		}

		isPlaying= false;
        MyMusic music = clips[selectTrack];
        music.audio.DOFade(0f,
	    1f).OnComplete(() =>
	    {
            music.stop();
        });
	}
}
