/*
 * Pops up a system message and hides it again after three seconds. Start subscribes to
 * EventSystemMsg and hides the panel, and SystemMsgListener shows messages only while the player's
 * tutorialQuest flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelSystemMsg : MonoBehaviour {
    const float TIME_SHOW = 3f;

    public Text textMsg;
    // Use this for initialization
    void Start() {
        Events.instance.AddListener<EventSystemMsg>(SystemMsgListener);
        Hide();
    }

    void OnDestroy() {
        Events.instance.RemoveListener<EventSystemMsg>(SystemMsgListener);
    }

    void SystemMsgListener(EventSystemMsg arg) {
        if (MyPlayer.instance.tutorial.tutorialQuest) Show(arg.msg);
    }

    public void Show(string msg) {
        textMsg.text = msg;
        gameObject.SetActive(true);
        CancelInvoke();
        // The hide delay is run as a coroutine, so the text stays up for TIME_SHOW seconds after
        // the latest Show.
        StartCoroutine(WaitAndHide());
    }

    public IEnumerator WaitAndHide() {
        // Real-time waiting ignores Time.timeScale, so the message still hides while the game is
        // paused.
        yield return new WaitForSecondsRealtime(TIME_SHOW);
        Hide();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
