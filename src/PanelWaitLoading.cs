/*
 * Loading overlay that shows on EventStartLoading after Init and hides through Hide or when the
 * application loses focus.
 */
using UnityEngine;

public class PanelWaitLoading : MonoBehaviour
{
    #region Listener
    public void Init()  {
        Events.instance.AddListener<EventStartLoading>(StartLoadingListener);
    }

    public void OnDestroy()  {
        Events.instance.RemoveListener<EventStartLoading>(StartLoadingListener);
    }

    void StartLoadingListener(EventStartLoading arg)
    {
        Show();
    }
    #endregion

    public void Show()
    {
        // Unity's overloaded null check makes calls on an already destroyed component do nothing.
        if (this != null && gameObject != null)
            gameObject.SetActive(true);
    }
    public void Hide()
    {
        if (this != null && gameObject != null)
            gameObject.SetActive(false);

    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Only loss of focus hides the overlay; regaining focus does not show it again.
        if (!focusStatus)
        {
            Hide();
        }
    }
}
