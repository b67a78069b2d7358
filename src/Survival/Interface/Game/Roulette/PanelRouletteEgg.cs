/*
 * Runs one egg (gacha) panel for a single currency. Init loads that currency's award table once,
 * shows the single and ten-spin costs, and hands the table to the daily milestone bar. OnEnable
 * then redraws the bar and resets the daily counter once the stored deadline has passed. Each spin
 * button checks the balance, logs spend and use actions, raises the stored counter, deducts the
 * cost, rolls awards into crashAwards, and shows the bonus-checked result through the reward
 * panel. Take later grants crashAwards and logs one get action per reward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;
using System;
using Debug = UnityEngine.Debug;
using Survival.Obritra;
using DG.Tweening;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteEgg : MonoBehaviour
    {
        /// <summary>
        /// These flags stop a not-enough message from restarting while its show-and-hide animation
        /// is still running.
        /// </summary>
        private bool bOneShow;
        private bool bTenShow;
        /// <summary>
        /// One day in seconds (86400), the length of each daily counter period.
        /// </summary>
        const int ROULETTE_DAY = 24 * 3600;
        const int COUNT_1 = 1;
        const int COUNT_2 = 10;
        const float ANIM_TIME = 3f;

        public Currency currency;
        public PanelRoulette panelRoulette;
        public PanelRouletteDay dayAward;
        public PanelRouletteTake panelTake;
        public PanelRouletteEggInfo eggInfo;

        public Text textGoldCost1;
        public Text textGoldCost10;

        Animator anim;

        bool isInit = false;

        /// <summary>
        /// The spin count is kept per currency, and so is the NextRouletteTime key below; a currency
        /// without its own key yet reads the key once shared by every currency.
        /// </summary>
        int count
        {
            get { return PlayerPrefs.GetInt("RouletteCount" + currency.ToString(), 0); }
            set
            {
                PlayerPrefs.SetInt("RouletteCount" + currency.ToString(), value);
                PlayerPrefs.Save();
            }
        }
        long rouletteTime
        {
            // The setter writes only the per-currency key, so once a currency has stored a
            // deadline the shared fallback key is no longer read for it.
            get { return PlayerPrefsX.GetLong("NextRouletteTime" + currency.ToString(), PlayerPrefsX.GetLong("NextRouletteTime")); }
            set
            {
                PlayerPrefsX.SetLong("NextRouletteTime" + currency.ToString(), value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The context menu entry exposes this in the Unity editor. A zero deadline makes
        /// UpdateRouletteTime start a new period at once.
        /// </summary>
        [ContextMenu("Reset Roulette Time")]
        public void ResetRouletteTime()
        {
            rouletteTime = 0;
            UpdateRouletteTime();
        }

        /// <summary>
        /// Highest daily threshold in the award table, set in Init.
        /// </summary>
        int maxCount;
        RouletteAwardsTemplate award;

        /// <summary>
        /// Result of the most recent spin, read later by Take and AddCrashAwards; it is null until
        /// the first spin.
        /// </summary>
        RouletteAwards crashAwards;

        public Text m_OneEggNotEnough;
        public Text m_TenEggsNotEnough;

        void Init()
        {
            // OnEnable runs every time the panel is enabled, but this flag lets the table load and
            // the labels get set only once.
            if (isInit)
                return;
            isInit = true;

            anim = GetComponent<Animator>();

            award = ParseObjects.instance.roulette.GetAwardType(currency);
            maxCount = award.GetDaylyCountMax();

            textGoldCost1.text = award.cost1.ToString();
            textGoldCost10.text = award.cost10.ToString();

            // The milestone bar is optional; without it, the spin counter is still kept, but
            // nothing is drawn.
            if (dayAward != null)
                dayAward.Set(currency, award, maxCount);

        }

        void UpdateRouletteTime()
        {
            long timeNowSec = BelnoFen.Utility.MyUtils.getTimeSec();
            // For example, at now = 1000 with a stored deadline of 500, the counter drops to 0,
            // the deadline moves to 87400, every taken flag is cleared and the bar is redrawn
            // empty. Until now reaches 87400, nothing happens.
            if (timeNowSec >= rouletteTime)
            {
                count = 0;
                rouletteTime = timeNowSec + ROULETTE_DAY;
                // Clearing the flags makes every tier claimable again in the new period.
                dayAward.ResetIsTake();
                dayAward.UpdateData(count);
            }
        }

        void OnEnable()
        {
            Init();

            // The listener is only registered while enabled, matching the RemoveListener in
            // OnDisable. Each balance event redraws the bar with the stored count.
            Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);

            if (dayAward != null)
            {
                // The bar is drawn with the stored count first, and UpdateRouletteTime then
                // redraws it at zero if the period has ended.
                dayAward.UpdateData(count);
                UpdateRouletteTime();
            }
        }

        void OnDisable()
        {
            Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
        }

        void UpdateBalanceListener(EventUpdateBalance arg)
        {
            if (dayAward != null)
                dayAward.UpdateData(count);
        }

        private void ShowOneNotEnough()
        {
            if (bOneShow)
            {
                return;
            }
            bOneShow = true;
            // The message scales up over 0.2 s, waits 1 s on the main thread regardless of time
            // scale, then scales down over 0.2 s and clears the flag, so taps during those roughly
            // 1.4 s do nothing.
            m_OneEggNotEnough.transform.DOScale(1, 0.2f).OnComplete(delegate ()
            {
                Observable.Timer(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
                {
                    m_OneEggNotEnough.transform.DOScale(0, 0.2f).OnComplete(delegate ()
                    {
                        m_OneEggNotEnough.transform.localScale = Vector3.zero;
                        bOneShow = false;
                    });
                });
            });
        }
        private void ShowTenNotEnough()
        {
            if (bTenShow)
            {
                return;
            }
            bTenShow = true;
            m_TenEggsNotEnough.transform.DOScale(1, 0.2f).OnComplete(delegate ()
            {
                Observable.Timer(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
                {
                    m_TenEggsNotEnough.transform.DOScale(0, 0.2f).OnComplete(delegate ()
                    {
                        m_TenEggsNotEnough.transform.localScale = Vector3.zero;
                        bTenShow = false;

                    });
                });
            });
        }

        public void BtnCrash1Egg()
        {
            // If the balance is too low, only the message shows; no counter, balance or action
            // changes.
            if (Balance.Get(currency) < award.cost1)
            {
                ShowOneNotEnough();
                return;
            }


            var actionSpend = new AtomicSpend
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC()
            };
            var actionImplement = new AtomicImplement
            {
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z }
            };
            // Only CRYSTAL_EGG and GOLD fill in What and From. For any other currency, both
            // actions are queued with just a time and position.
            if (currency == Currency.CRYSTAL_EGG)
            {
                actionSpend.From = new ActionEntityWhereFromCrystalGacha();
                actionSpend.What = new ActionEntityWhatCrystalGacha()
                {
                    Amount = 1
                };
                actionImplement.What = new ActionEntityWhatCrystalGacha()
                {
                    Amount = 1
                };
            }
            else if (currency == Currency.GOLD)
            {
                actionSpend.From = new ActionEntityWhereFromGoldGacha();
                actionSpend.What = new ActionEntityWhatGoldGacha()
                {
                    Amount = 1
                };
                actionImplement.What = new ActionEntityWhatGoldGacha()
                {
                    Amount = 1
                };
            }
            // In this single-spin path, the use action is queued before the spend action.
            AtomicActionChecker.AddAction(actionImplement);
            AtomicActionChecker.AddAction(actionSpend);

            // The counter setter saves to PlayerPrefs at once, so the milestone progress counts
            // this spin even if nothing else runs.
            count += COUNT_1;

            // The cost is deducted only after the actions are queued and the counter is raised.
            Balance.Add(currency, -award.cost1);

            // Rolls the awards for one spin. The result stays in crashAwards for Take and
            // AddCrashAwards.
            crashAwards = award.GetAwards(COUNT_1);

            EssenceSourceEnum from = EssenceSourceEnum.gold_gacha;
            //宝石扭蛋次数
            if (currency == Currency.CRYSTAL_EGG)
            {
                from = EssenceSourceEnum.crystal_gacha;
                // The very first spin for this currency also sends a one-time progress event, and
                // the stored key then stops it from repeating. Each spin sends the times event.
                if (PlayerPrefs.GetInt("CrystalEggNumber") == 0)
                {
                    PlayerPrefs.SetInt("CrystalEggNumber", 1);
                    UnityCallSDK.U3dCallSDKGameProgress("CrystalEggNumber", "1");
                }
                UnityCallSDK.U3dCallSDKGameProgress("CrystalEggTimes", "1");
            }
            //黄金扭蛋
            if (currency == Currency.GOLD)
            {
                from = EssenceSourceEnum.gold_gacha;
                if (PlayerPrefs.GetInt("GoldEggNumber") == 0)
                {
                    PlayerPrefs.SetInt("GoldEggNumber", 1);
                    UnityCallSDK.U3dCallSDKGameProgress("GoldEggNumber", "1");
                }
                UnityCallSDK.U3dCallSDKGameProgress("GoldEggTimes", "1");
            }

            // The rolled items and money go through a bonus check tagged with the spin source, and
            // the bonus result, not crashAwards, is what the reward panel shows.
            var bonus = EssencesBonusManager.Instance.CheckForBonus(crashAwards.items.ToArray(), crashAwards.moneys.ToArray(), null, from);
            StartCoroutine(WaitAndShow(bonus));

            MenuSound.instance.BackgroundPlay();

            Analytics.SpinRoulette(currency, COUNT_1);

            Analytics.RouletteAwards(currency, crashAwards);
        }

        /// <summary>
        /// Works like the single spin but uses cost10, an amount of 10 and COUNT_2; here the spend
        /// action is queued before the use action.
        /// </summary>
        public void BtnCrash10Egg()
        {
            if (Balance.Get(currency) < award.cost10)
            {
                ShowTenNotEnough();
                return;
            }


            var actionSpend = new AtomicSpend
            {
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC()
            };
            var actionImplement = new AtomicImplement
            {
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z }
            };
            if (currency == Currency.CRYSTAL_EGG)
            {
                actionSpend.From = new ActionEntityWhereFromCrystalGacha();
                actionSpend.What = new ActionEntityWhatCrystalGacha()
                {
                    Amount = 10
                };
                actionImplement.What = new ActionEntityWhatCrystalGacha()
                {
                    Amount = 10
                };

            }
            else if (currency == Currency.GOLD)
            {
                actionSpend.From = new ActionEntityWhereFromGoldGacha();
                actionSpend.What = new ActionEntityWhatGoldGacha()
                {
                    Amount = 10
                };
                actionImplement.What = new ActionEntityWhatGoldGacha()
                {
                    Amount = 10
                };
            }
            AtomicActionChecker.AddAction(actionSpend);
            AtomicActionChecker.AddAction(actionImplement);

            // For example, a stored count of 3 becomes 13, which can pass several milestone
            // thresholds at once.
            count += COUNT_2;

            Balance.Add(currency, -award.cost10);

            crashAwards = award.GetAwards(COUNT_2);


            EssenceSourceEnum from = EssenceSourceEnum.gold_gacha;
            //宝石扭蛋次数
            if (currency == Currency.CRYSTAL_EGG)
            {
                from = EssenceSourceEnum.crystal_gacha;
                if (PlayerPrefs.GetInt("CrystalEggNumber") == 0)
                {
                    PlayerPrefs.SetInt("CrystalEggNumber", 1);
                    // On the first-ever spin, the one-time event carries "10" here, where the
                    // single spin sends "1".
                    UnityCallSDK.U3dCallSDKGameProgress("CrystalEggNumber", "10");
                }
                UnityCallSDK.U3dCallSDKGameProgress("CrystalEggTimes", "10");
            }
            //黄金扭蛋
            if (currency == Currency.GOLD)
            {
                from = EssenceSourceEnum.gold_gacha;
                if (PlayerPrefs.GetInt("GoldEggNumber") == 0)
                {
                    PlayerPrefs.SetInt("GoldEggNumber", 1);
                    UnityCallSDK.U3dCallSDKGameProgress("GoldEggNumber", "10");
                }
                UnityCallSDK.U3dCallSDKGameProgress("GoldEggTimes", "10");
            }

            var bonus = EssencesBonusManager.Instance.CheckForBonus(crashAwards.items.ToArray(), crashAwards.moneys.ToArray(), null, from);
            StartCoroutine(WaitAndShow(bonus));

            MenuSound.instance.BackgroundPlay();

            Analytics.SpinRoulette(currency, COUNT_2);

            Analytics.RouletteAwards(currency, crashAwards);
        }

        IEnumerator WaitAndShow(ShopTemplate shopToShow)
        {
            // Everything runs before the yield break, so the coroutine finishes in the frame it
            // starts. The buttons are disabled around the reward panel's Show and enabled again
            // right after it.
            panelRoulette.SetBtnActive(false);
            // The panel only opens for CRYSTAL_EGG or GOLD, each with its matching source tag.
            if (currency == Currency.CRYSTAL_EGG)
                Offer.RewardPanel.Instance.Show(shopToShow.items, shopToShow.money, shopToShow.pet, currency, new ActionEntityWhereFromCrystalGacha());
            else if (currency == Currency.GOLD)
                Offer.RewardPanel.Instance.Show(shopToShow.items, shopToShow.money, shopToShow.pet, currency, new ActionEntityWhereFromGoldGacha());
            panelRoulette.SetBtnActive(true);
            anim.Play("Idle");
            yield break;
        }

        /// <summary>
        /// Grants the last spin's crashAwards, so it must follow a spin. Items go through
        /// MyPlayer.AddItem, and each item and money entry gets a get action tagged with the spin
        /// source.
        /// </summary>
        public void Take()
        {
            anim.Play("Idle");
            MenuSound.instance.BackgroundStop();

            // The whole roll is passed to AddItem; the money entries are also logged below.
            MyPlayer.instance.AddItem(crashAwards, false);
            foreach (var actionItem in crashAwards.items)
            {
                var action = new AtomicGet
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatItem
                    {
                        Name = actionItem.name,
                        Subtype = actionItem.itemInfo.type,
                        Amount = actionItem.amount
                    }
                };
                // Only CRYSTAL_EGG and GOLD get a From tag; other currencies log the action
                // without one.
                if (currency == Currency.CRYSTAL_EGG)
                    action.From = new ActionEntityWhereFromCrystalGacha();
                else if (currency == Currency.GOLD)
                    action.From = new ActionEntityWhereFromGoldGacha();
                AtomicActionChecker.AddAction(action);
            }
            foreach (var actionMoney in crashAwards.moneys)
            {
                var action = new AtomicGet
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatCurrency
                    {
                        Name = actionMoney.name,
                        Amount = actionMoney.amount
                    }
                };
                if (currency == Currency.CRYSTAL_EGG)
                    action.From = new ActionEntityWhereFromCrystalGacha();
                else if (currency == Currency.GOLD)
                    action.From = new ActionEntityWhereFromGoldGacha();
                AtomicActionChecker.AddAction(action);
            }

            // Turns the roulette buttons back on once the awards are granted.
            panelRoulette.SetBtnActive(true);
        }

        public void ShowEggInfo()
        {
            eggInfo.Show(award);
        }

        public void StartCrackling()
        {
            MenuSound.instance.CracklingPlay();
        }

        /// <summary>
        /// Plays the fanfare and opens the take panel with this component and the rolled awards.
        /// </summary>
        void AddCrashAwards()
        {
            MenuSound.instance.FanfaraStartPlay();

            panelTake.Show(this, crashAwards);
        }
    }
}
