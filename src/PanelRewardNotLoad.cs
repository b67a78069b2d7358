/*
 * Shows this panel whenever EventVideoNotLoad fires after Init has subscribed it; OnDestroy
 * unsubscribes, and Hide only deactivates the object.
 */
using UnityEngine;

public class PanelRewardNotLoad : MonoBehaviour {

    public void Init()
    {

        Events.instance.AddListener<EventVideoNotLoad>(VideoNotLoadListener);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventVideoNotLoad>(VideoNotLoadListener);
    }

    void VideoNotLoadListener(EventVideoNotLoad arg)
    {
        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
