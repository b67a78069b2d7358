/*
 * Menu scene entry point that sets the static instance and initialises the menu panel. It runs the
 * Zenject SceneContext only once EventUILoaded fires.
 */
using UnityEngine;
using Survival.Interface.Menu;
using UnityEngine.UI;
using Zenject;

public class SceneMenu : MonoBehaviour
{
    public static SceneMenu instance;
    public PanelMenu panelMenu;

    public SceneContext Context;


    void Awake()
    {
        instance = this;      

        panelMenu.Init();

        Events.instance.AddListener<EventUILoaded>(UILoadedListener);
    }

    /// <summary>
    /// Calls the SDK's IconAd1 each time the menu is enabled.
    /// </summary>
    private void OnEnable()
    {
        UnityCallSDK.Instance.IconAd1();
    }

    void UILoadedListener(EventUILoaded arg)
    {
        Context.Run();
    }

    /// <summary>
    /// Holding M and pressing C deletes all PlayerPrefs and clears the IAP data.
    /// </summary>
    void Update()
    {
        //调试使用，清除数据，m+c
        if (Input.GetKey(KeyCode.M) && Input.GetKeyDown(KeyCode.C))
        {
            Debug.Log("清除数据");
            PlayerPrefs.DeleteAll();
            IAPData.Clear();
        }
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventUILoaded>(UILoadedListener);
    }
}
