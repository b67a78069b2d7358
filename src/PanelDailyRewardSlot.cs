/*
 * Fills one daily-reward slot with its day label, amount and currency icon. day is zero-based
 * while rewardDay is one-based, so earlier days get a checkmark and day rewardDay-1 is
 * highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelDailyRewardSlot : MonoBehaviour {

    public Image itemIcon;
    public Text textCount;
    public Text textDayNumber;
    public GameObject Checkmark;
    public GameObject CurrentDay;

    public void Set(int day, int rewardDay, DailyRewardTemplate reward) {
        textDayNumber.text = Localization.GetText("#Day") + " " + (day + 1);
        // Example: rewardDay 3 checks days 0 and 1 and highlights day 2, which is shown as "3".
        Checkmark.SetActive(day < rewardDay - 1);
        CurrentDay.SetActive(day == rewardDay - 1);
        textCount.text = reward.amount.ToString();
        itemIcon.sprite = MyLoad.GetIcon(reward.currency);
    }

    public void SetCheckmark() {
        Checkmark.SetActive(true);
    }
}
