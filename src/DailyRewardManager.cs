/*
 * Runs a daily login reward cycle timed by network UTC seconds and kept in PlayerPrefs.
 * "NextPushTime" holds the earliest time the next reward may show, and "RewardTime" holds the
 * current day 1..7, or 0 before the first cycle. Init picks the test or build intervals. Without
 * network time, Init shows the no-connection panel on every market except iOS. Show starts the
 * cycle, restarts at day 1 after a missed window, or fills the slots, stores the current template,
 * advances the day and enables the collect button. TakeReward then ticks the collected slot,
 * credits the currency and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardManager : MonoBehaviour
{
    public PanelDailyRewardSlot[] slots;

    public bool isTest = false;

    public GameObject Content;
    public GameObject NotConnection;

    public Button CollectButton;

    private DailyRewardTemplate currentReward;

    /// <summary>
    /// Each write is saved at once, so the schedule survives a restart.
    /// </summary>
    private long rewardTime
    {
        get { return PlayerPrefsX.GetLong("NextPushTime", 0); }
        set { 
            PlayerPrefsX.SetLong("NextPushTime", value); 
            PlayerPrefs.Save(); 
        }
    }

    private int rewardDay
    {
        get { return PlayerPrefs.GetInt("RewardTime", 0); }
        set
        {
            PlayerPrefs.SetInt("RewardTime", value);
            PlayerPrefs.Save();
        }
    }

    private const int FIRST_REWARD_TEST = 5;
	private const int NEXT_REWARD_TEST = 5;
	/// <summary>
	/// 3600 s is one hour before the first reward; 86400 s is one day between rewards.
	/// </summary>
	private const int FIRST_REWARD_BUILD = 3600;
	private const int NEXT_REWARD_BUILD = 86400;

	private int FIRST_REWARD = FIRST_REWARD_BUILD;
	private int NEXT_REWARD = NEXT_REWARD_BUILD;

    public void Init()
    {
		// The intervals are only chosen here, so Show uses the build values until Init has run.
		FIRST_REWARD = ParseObjects.instance.isTest.DAILY_REWARD ? FIRST_REWARD_TEST : FIRST_REWARD_BUILD;
		NEXT_REWARD = ParseObjects.instance.isTest.DAILY_REWARD ? NEXT_REWARD_TEST : NEXT_REWARD_BUILD;
			
        if (!MyNetworkTime.Instance.isNetworkTime)
        { 
            if (BuildSettings.Market != TargetMarket.IOS)
            {
                NotConnection.SetActive(true);
                gameObject.SetActive(true);
            }
            return; 
        }
        if (isTest)
        {
            // In test mode the component polls Show itself every second.
            InvokeRepeating("Show", 1f, 1f);
        }
    }

    public void Show()
    {
        long currentTime = MyNetworkTime.Instance.GetTimeUTCSecond();
        if (!MyNetworkTime.Instance.isNetworkTime || currentTime < rewardTime)
        {
            // A visible panel is left as it is; an inactive one still runs Hide, which clears the
            // daily reward data.
            if (!gameObject.activeSelf)
            {
                Hide();
            }
            return; 
        }

        // If a full NEXT_REWARD interval passed after the reward became due, the streak restarts.
        // Example: rewardTime 1000 and now 87400 (1000 + 86400) reset to day 1.
        if (rewardDay != 0 && currentTime >= rewardTime + NEXT_REWARD)
        {
            rewardDay = 1;
        }

        // On the first run nothing is shown; the first reward is scheduled FIRST_REWARD seconds
        // ahead as day 1.
        if (rewardDay == 0)
        {
            rewardTime = currentTime + FIRST_REWARD;
            rewardDay = 1;
            Hide();
        }
        else
        {
            for (int i = 0; i < slots.Length; i++)
            {
                // Each slot reads the template at its own index, so Templates needs at least
                // slots.Length entries.
                DailyRewardTemplate reward = ParseObjects.instance.dailyReward.Templates[i];
				slots [i].Set (i, rewardDay, reward);
            }
            
            // rewardDay is 1-based, so day 1 uses Templates[0].
            currentReward = ParseObjects.instance.dailyReward.Templates[rewardDay - 1];
            rewardTime = currentTime + NEXT_REWARD;
            // Days wrap after 7: day 7 is followed by day 1.
            rewardDay = rewardDay >= 7 ? 1 : rewardDay + 1;
            
            CollectButton.interactable = true;
            Content.SetActive(true);
            gameObject.SetActive(true);
        }

    }

    public void Hide() 
    {
        ParseObjects.instance.ClearDailyReward();
        gameObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    public void TakeReward()
    {
        CollectButton.interactable = false;

		// Show has already advanced rewardDay, so the collected slot is rewardDay - 2, wrapped by
		// +7. After day 1, rewardDay is 2 and num is 0; after day 7, rewardDay is 1 and num is -1
		// + 7 = 6.
		int num = rewardDay - 2;
		if (num < 0) {
			num += 7;
		}

		slots [num].SetCheckmark ();
        
        Balance.Add(currentReward.currency, currentReward.amount);
        Hide();
    }
}
