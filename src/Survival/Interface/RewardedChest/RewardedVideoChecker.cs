/*
 * XML data classes for award groups, each holding weighted item and money entries, and the
 * component that drops a reward chest during play. Zenject calls Init, which sets the static
 * Instance, wires both click triggers to ChestClick, reads the awards from ParseObjects and starts
 * a timer that drops the chest every three minutes while the player is not in the menu. Clicking
 * the chest opens the parachute panel and sets MApplication.pause. ShowVideo plays a rewarded
 * video. VideoHasShown draws one weighted item and one weighted money entry per group and shows
 * them on the reward panel. OnCloseClick shrinks the panel away and clears the pause.
 */
using DG.Tweening;
using Survival.Obritra;
using Survival.Interface.Game.Offer;
using System.Collections.Generic;
using System.Xml.Serialization;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;

namespace Survival.Interface.RewardedChest
{
    [XmlType("awards")]
    public class ParachuteAwards
    {
        [XmlAttribute("name")]
        public ParachuteAwardType Name;
        [XmlElement("add_item_pri")]
        public List<ParachuteRewardItem> RewardItems;
        [XmlElement("add_money_pri")]
        public List<ParachuteRewardMoney> RewardMoneys;
    }

    [XmlType("add_item_pri")]
    public class ParachuteRewardItem
    {
        [XmlAttribute("name")]
        public string name;
        [XmlAttribute("amount")]
        public int amount;
        /// <summary>
        /// Weights are relative; VideoHasShown turns them into running sums to pick one entry per
        /// group.
        /// </summary>
        [XmlAttribute("weight")]
        public int weight;
    }

    [XmlType("add_money_pri")]
    public class ParachuteRewardMoney
    {
        [XmlAttribute("currency")]
        public Currency currency;
        [XmlAttribute("amount")]
        public int amount;
        [XmlAttribute("weight")]
        public int weight;
    }

    public class RewardedVideoChecker : MonoBehaviour
    {
        /// <summary>
        /// Set in Init, so the most recently injected checker is the one held here.
        /// </summary>
        public static RewardedVideoChecker Instance;

        public GameObject RewardChest;
        public ObservablePointerClickTrigger ChestTrigger;
        public ObservablePointerClickTrigger ParachuteTrigger;
        public GameObject ParachutePanel;
        public GameObject Black;
        public Image Parachute, Chest;

        Tweener tweener;
        RewardPanel _rewardPanel;
        RewardChestAward _award;

        [Inject]
        public void Init(RewardPanel rewardPanel)
        {
            Instance = this;

            ChestTrigger.
                OnPointerClickAsObservable().
                Subscribe(x => ChestClick());
            // Both the parachute and the chest open the same panel.
            ParachuteTrigger.
                OnPointerClickAsObservable().
                Subscribe(x => ChestClick());

            _rewardPanel = rewardPanel;

            // The chest stays hidden until the first timer tick drops it.
            RewardChest.gameObject.SetActive(false);

            _award = ParseObjects.instance.RewardChest;

            StartChestTimer();
        }



        public void StartChestTimer()
        {
            // Interval first fires after three minutes and then every three minutes, on the main
            // thread and ignoring Time.timeScale; AddTo ends the subscription when this object is
            // destroyed.
            Observable
                    .Interval(TimeSpan.FromMinutes(3)/*ВРЕМЯ СПАВНА НАГРАДЫ SPAWNCHEST TIMER*/, Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe(x =>
                    {
                        Debug.Log("时间到开始进入判断");
                        if (!MyPlayer.instance.inMenu) 
                        {
                            Debug.Log("3分钟到了开始掉礼包");
                            StartChestFall();
                            
                        }

                    }).AddTo(this);

        }


        

        void StartChestFall()
        {
            // Random.Range with ints excludes its maximum; on a 1920-pixel-wide screen x falls in
            // 400..1519, keeping the chest 400 pixels clear of each edge.
            int width = UnityEngine.Random.Range(400, Screen.width - 400); // CHEST SPWAN RANDOM POINT
            RewardChest.transform.position = new Vector3(width,Screen.height,0);
            RewardChest.gameObject.SetActive(true);

            // Stops an earlier fall, so a new drop starts from the top instead of two tweens
            // moving the chest at once.
            if (tweener != null)
            {
                tweener.Kill();
            }
            // Falls to y = -400 over 30 seconds and hides itself if not clicked first.
            tweener = RewardChest.transform.DOMoveY(-400, 30f).OnComplete(() =>
            {
                RewardChest.gameObject.SetActive(false);
            });

            // Zero-duration tweens set the starting pose before the endless yoyo loops;
            // SetUpdate(true) lets these run on unscaled time.
            Parachute.transform.DOScaleX(1, 0f).SetUpdate(true);
            Parachute.transform.DOScale(new Vector3(1.2f, 1.1f, 1f), 0.5f).SetUpdate(true).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            Chest.transform.DORotate(new Vector3(0, 0, 6), 0).SetUpdate(true);
            Chest.transform.DORotate(new Vector3(0, 0, -6), 1).SetUpdate(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        void ChestClick()
        {
            // Show is passed to CanvasSwitcher as the callback for switching on the panel's root
            // canvas.
            CanvasSwitcher.SwitchOnCanvas(ParachutePanel.transform.root.GetComponent<Canvas>(), Show);
            RewardChest.gameObject.SetActive(false);
        }

        public void ShowVideo()
        {
            MyAppodeal.showRewardedVideo("ParachuteRewardVideo");

            // Resets the scale in case a close animation left the panel shrunk.
            ParachutePanel.transform.localScale = Vector3.one;
            CanvasSwitcher.SwitchOffCanvas(ParachutePanel.transform.root.GetComponent<Canvas>());
        }

        public void VideoHasShown()
        {
            var list = new List<ShopTemplateActionsItems>();
            var money = new List<ShopTemplateActionsMoney>();
            // Each award group adds at most one item and one money entry.
            foreach (var ch in _award.Awards)
            {
                if (ch.RewardItems.Count > 0)
                {
                    float max = 0;
                    var weights = new List<float>() { };
                    var awards = new List<ShopTemplateActionsItems>() { };
                    foreach (var ch1 in ch.RewardItems)
                    {
                        awards.Add(new ShopTemplateActionsItems() { amount = ch1.amount, name = ch1.name, Weight = ch1.weight });
                        max = max + ch1.weight;
                        weights.Add(max);
                    }

                    if (weights.Count > 0)
                    {
                        // Random.Range with floats includes both ends. With weights 2, 3, 5 the
                        // running sums are 2, 5, 10: V = 6.3 passes 2 and 5 and picks index 2,
                        // while V = 5 picks index 1.
                        float V = UnityEngine.Random.Range(0f, max);
                        int u = 0;
                        while (V > weights[u]) { u++; }
                        list.Add(awards[u]);
                    }
                }
                if (ch.RewardMoneys.Count > 0)
                {
                    float max = 0;
                    var weights = new List<float>() { };
                    var moneys = new List<ShopTemplateActionsMoney>() { };
                    foreach (var ch2 in ch.RewardMoneys)
                    {
                        moneys.Add(new ShopTemplateActionsMoney() { amount = ch2.amount, currency = ch2.currency, Weight = ch2.weight });
                        max = max + ch2.weight;
                        weights.Add(max);

                    }
                    if (weights.Count > 0)
                    {
                        float V = UnityEngine.Random.Range(0f, max);
                        int u = 0;
                        while (V > weights[u]) { u++; }
                        money.Add(moneys[u]);
                    }
                }
            }



            // No pets are given; the reward is shown with Currency.GOLD and a gold-gacha origin.
            _rewardPanel.Show(list.ToArray(), money.ToArray(), new ShopTemplateActionsPet[0], Currency.GOLD, new ActionEntityWhereFromGoldGacha());

        }



        void Show()
        {
            Black.SetActive(true);
            ParachutePanel.gameObject.SetActive(true);
            // Stays true until OnCloseClick finishes its animation.
            MApplication.pause = true;

            ClickSound.instance.PlayClick2();
        }
        public void OnCloseClick()
        {
            // The shrink uses unscaled time; when it completes, the scale goes back to one so the
            // next open starts at full size.
            ParachutePanel.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(() =>
            {
                MApplication.pause = false;
                ParachutePanel.SetActive(false);
                ParachutePanel.transform.localScale = Vector3.one;
                Black.SetActive(false);
                CanvasSwitcher.SwitchOffCanvas(ParachutePanel.transform.root.GetComponent<Canvas>());
            });
        }
    }




    /// <summary>
    /// Names used in the name attribute of each awards element.
    /// </summary>
    public enum ParachuteAwardType
    {
        Egg,
        Mythology,
        PetReward
    }
}
