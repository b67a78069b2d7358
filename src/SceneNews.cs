/*
 * Static holder for the news panel. Once the UI is loaded, it gives the panel the news button
 * indicator from SceneController, initialises the panel and updates its indicator.
 */
using UnityEngine;

public class SceneNews : MonoBehaviour
{
    public static SceneNews instance;
    public PanelNews NewsPanel;

    private void GetRef(EventUILoaded arg)
    {
        this.NewsPanel.NewsIndicator = SceneController.instance.NewsButtonIndicator;
        this.NewsPanel.Initialize();
        this.NewsPanel.UpdateNotLoockedIndicator();
    }

    void Awake()
    {
        instance = this;
    }

    public void SaveNews()
    {
        this.NewsPanel.SaveNews();
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventUILoaded>(GetRef);
    }

    private void OnEnable()
    {
        Events.instance.AddListener<EventUILoaded>(GetRef);
    }
}
