/*
 * Lists the money and items of one daily tier and lets the player claim them. Show takes a
 * PanelRouletteDayAward, sizes the content to one 60-unit row per reward, fills money rows first
 * and item rows after, and labels the button. BtnTakeClick tests the reached-and-unclaimed rule
 * again, marks the tier taken, grants the rewards, logs one get action per reward and one claim
 * action, and then closes. Rows come lazily from GetChild and are hidden, not destroyed, so they
 * can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using Survival.Obritra;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteDayAwardInfo : MonoBehaviour
    {
        List<PanelRouletteDayAwardInfoTemplate> childObject = new List<PanelRouletteDayAwardInfoTemplate>();
        /// <summary>
        /// Height of one reward row, which is also the multiplier for the content height.
        /// </summary>
        const float TemplateHight = 60f;

        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        public Button btnTake;
        public Text textTake;

        PanelRouletteDayAward dayAward;

        public void Show(PanelRouletteDayAward dayAward)
        {
            this.dayAward = dayAward;

            // This is the same test BtnTakeClick uses and matches the marker's claimable sprite;
            // here it only chooses the label.
            if (dayAward.count >= dayAward.day.count && !dayAward.isTaked)
            {
                textTake.text = Localization.GetText("#Take");
            }
            else
            {
				textTake.text = Localization.GetText("#Ok");
            }
            gameObject.SetActive(true);

            int itemCount = dayAward.day == null ? 0 : dayAward.day.add_item.Length;
            int moneyCount = dayAward.day == null ? 0 : dayAward.day.add_money.Length;

            // For example, 2 money entries and 3 items give 5 rows and a content height of 300.
            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * (itemCount + moneyCount));

            for (int i = 0; i < moneyCount; i++)
                GetChild(i).Set(dayAward.day.add_money[i]);

            // Item rows are offset by the money count, so with 2 money rows the first item fills
            // row 2.
            for (int i = 0; i < itemCount; i++)
                GetChild(i + moneyCount).Set(dayAward.day.add_item[i]);

            // Rows left over from a larger tier shown earlier are hidden so they do not display
            // stale rewards.
            for (int i = moneyCount + itemCount; i < childObject.Count; i++)
                GetChild(i).Hide();
        }

        public void Hide()
        {
            for (int i = 0; i < childObject.Count; i++)
                GetChild(i).Hide();

            gameObject.SetActive(false);
            // Runs after every row has dropped its icon so that sprites no longer referenced can
            // be unloaded.
            Resources.UnloadUnusedAssets();
        }

        public void BtnTakeClick()
        {
            

            // The test runs again on click, so a tier that is not reached or is already claimed
            // only closes the panel.
            if (dayAward.count >= dayAward.day.count && !dayAward.isTaked)
            {
                // The taken flag is set and saved before any reward is added, so it stays set even
                // if a later step fails.
                dayAward.isTaked = true;

                // Items go to the player here, and money goes through Balance.Add further down.
                // Every reward gets its own get action tagged as coming from the daily reward.
                MyPlayer.instance.AddItem(dayAward.day.add_item, false);
                foreach (var actionItem in dayAward.day.add_item)
                {
                    AtomicActionChecker.AddAction(new AtomicGet
                    {
                        Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        What = new ActionEntityWhatItem
                        {
                            Name = actionItem.name,
                            Subtype = actionItem.itemInfo.type,
                            Amount = actionItem.amount
                        },
                        From = new ActionEntityWhereFromDailyReward
                        {
                            Name = "RouletteDailyReward"
                        }
                    });
                }
                foreach (var actionMoney in dayAward.day.add_money)
                {
                    AtomicActionChecker.AddAction(new AtomicGet
                    {
                        Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        What = new ActionEntityWhatCurrency
                        {
                            Name = actionMoney.name,
                            Amount = actionMoney.amount
                        },
                        From = new ActionEntityWhereFromDailyReward
                        {
                            Name = "RouletteDailyReward"
                        }
                    });
                }
                // Money is added to the balance only after the get actions for it have been
                // queued.
                Balance.Add(dayAward.day.add_money);

                // Redraws the marker so it switches to the claimed sprite with the shine off.
                dayAward.UpdateSprite();

                // This single action stands for the claim itself, apart from the per-reward get
                // actions above.
                AtomicActionChecker.AddAction( new AtomicImplement
                {
                    Position = new Coordinate{ X=SceneIsland.instance.player.position.x, Z=SceneIsland.instance.player.position.z},
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatDailyReward
                    {
                        Amount = 1
                    }
                });

                Hide();
            }
            else
            {
                Hide();
            }
        }

        PanelRouletteDayAwardInfoTemplate GetChild(int i)
        {
            // Rows are created on demand up to index i and parented under the content rect at unit
            // scale.
            while (i >= childObject.Count)
            {
                GameObject obj = Object.Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform rt = obj.GetComponent<RectTransform>();
                obj.SetActive(true);
                obj.name = "Item_" + i;
                rt.SetParent(panelContentRectTransform);
                obj.transform.localScale = Vector3.one;

                PanelRouletteDayAwardInfoTemplate dayAwardTemplate = obj.GetComponent<PanelRouletteDayAwardInfoTemplate>();

                childObject.Add(dayAwardTemplate);
            }

            return childObject[i];
        }
    }
}
