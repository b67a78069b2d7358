/*
 * Toggles this panel's GameObject. Awake sets default music and sound volumes once, tracked by a
 * PlayerPrefs flag. Show, while the first-launch flag is still 0, sets that flag after two
 * minutes.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class PanelController : MonoBehaviour {

    private void Awake() {
		if (PlayerPrefs.GetInt("myMusic") == 0) {
			Debug.Log("设置音量");
			MyGameManager.musicVolume = 0.1f;
			MyGameManager.soundVolume = 0.05f;
			PlayerPrefs.SetInt("myMusic", 1);
		}
    }

	public void Show () {
		this.gameObject.SetActive(true);
        if (PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) == 0) {	
			Debug.Log("第一次打开游戏，2分钟之后再开广告");
			// The scheduler ignores time scale, so pausing the game does not delay setting the
			// flag.
			Observable.Timer(TimeSpan.FromMinutes(2), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x => {
				PlayerPrefs.SetInt(PlayerPrefsIDS.CheckFirstInGame, 1);
				Debug.Log("2分钟到了到了开启广告");
			});  
		}

	}

	public void Hide () {
		this.gameObject.SetActive(false);
	}
}
