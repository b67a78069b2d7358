/*
 * Shows one daily milestone marker. It keeps its tier and the latest spin count, and picks one of
 * three sprites from that count and a taken flag stored in PlayerPrefs: not reached, ready to
 * claim (with a shine), or claimed. Clicking the marker hands it to the info panel, which reads
 * the same count, day and isTaked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteDayAward : MonoBehaviour
    {
        public PanelRouletteDayAwardInfo info;
        public Text textCount;
        public Image imgIcon;
        public Image imgShine;

        public Sprite spCantTake;
        public Sprite spCanTake;
        public Sprite spTaked;

        Currency currency;

        [HideInInspector]
        public RouletteAwardsDaily day;
        [HideInInspector]
        public int count;

        [HideInInspector]
        public bool isTaked
        {
            // The key joins the currency and the tier's threshold count, so the flag outlives
            // restarts and is shared by tiers of one currency that have the same threshold. Set
            // must have run before this is read.
            get { return PlayerPrefsX.GetBool("RouletteCountDayisTaked" + currency.ToString() + day.count.ToString(), false); }
            set
            {
                PlayerPrefsX.SetBool("RouletteCountDayisTaked" + currency.ToString() + day.count.ToString(), value);
                // Save writes the flag out right away instead of waiting for a later save.
                PlayerPrefs.Save();
            }
        }

        int id;

        public void Set(Currency currency, RouletteAwardsDaily day, int id)
        {
            this.id = id;
            this.day = day;
            this.currency = currency;

            textCount.text = day.count.ToString();
        }

        public void UpdateCount(int count)
        {
            // The count is stored so the info panel can test the same condition later.
            this.count = count;
            UpdateSprite();
        }

        public void UpdateSprite()
        {
            Sprite sp;

            // A tier counts as reached when count meets its threshold. With threshold 5, a count
            // of 7 shows the claimable or claimed sprite, and a count of 4 shows the locked sprite
            // with no shine.
            if (count >= day.count)
            {
                if (isTaked)
                {
                    imgShine.enabled = false;
                    sp = spTaked;
                }
                else
                {
                    imgShine.enabled = true;
                    sp = spCanTake;
                }
            }
            else
            {
                imgShine.enabled = false;
                sp = spCantTake;
            }

            imgIcon.sprite = sp;
        }

        public void ShowAwardInfo()
        {
            info.Show(this);
        }
    }
}
