/*
 * Static holder for the rate-us, share, daily reward, wait, big system message and admin panels.
 * Awake sets the instance and initialises all of them except the admin panel.
 */
using UnityEngine;

public class SceneOther : MonoBehaviour
{
    public static SceneOther instance;
    public PanelRateUs       panelRateUs;
    public PanelShare        panelShare;
    public DailyRewardManager dailyRewardManager;
    public PanelWaitLoading  panelWaitLoading;

    public PanelBigSystemMsg panelBigSystemMsg;
    public PanelAdmin        panelAdmin;




    void Awake()
    {
        instance = this;

        panelRateUs.Init();
        panelShare.Init();
        panelWaitLoading.Init();
        panelBigSystemMsg.Init();
        dailyRewardManager.Init();
    }
}
