/*
 * Reward popup that shows as many rewards as there are OfferRewardBoxes, drawn from pets, money
 * and items, animates them in and grants them on claim. Show resets scales and positions.
 * StartAnim then fills the boxes through UpdateReward and runs a slide-in sequence whose callback
 * starts the per-box ItemsAnim. The passed arrays are kept so ClaimReward can grant the same
 * reward through BuyHelper; the menu path grants only money. Init sets the static Instance used
 * elsewhere.
 */
using System.Xml.Serialization;
using DG.Tweening;
using System;
using System.Timers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using Survival.Obritra;
using UniRx;

namespace Survival.Interface.Game.Offer {
    public class RewardPanel : MonoBehaviour {

        public const float APPEAR_DELAY = .5f;

        /// <summary>
        /// Duration of each ray and box pop; also the gap between successive box starts in
        /// ItemsAnim.
        /// </summary>
        public const float SCALE_TIME = .7f;
        public GridLayoutGroup[] grids;
        public OfferRewardBox[] OfferRewardBoxes;
        public RectTransform[] RaysImage;
        public RectTransform RewardTable;
        public RectTransform GetButton;

        private ShopTemplateActionsItems[] _items;
        private ShopTemplateActionsMoney[] _moneys;
        private ShopTemplateActionsPet[] _pets;
        private Currency _currency;
        private ActionEntityWhereFrom _from;

        public static RewardPanel Instance;

        private Sequence itemsSequence;

        private void ItemsAnim()
        {
            // Rays are appended, so each plays after the previous one. Each active box is inserted
            // at SCALE_TIME × i, so it pops together with its ray; box 2 starts at 1.4 s. Needs at
            // least as many OfferRewardBoxes as RaysImage entries.
            itemsSequence = DOTween.Sequence();
            for (int i = 0; i < RaysImage.Count(); i++)
            {             
                itemsSequence.Append(RaysImage[i].DOScale(Vector3.one, SCALE_TIME).SetEase(Ease.OutBack));

                if (OfferRewardBoxes[i].isActiveAndEnabled)
                    itemsSequence.Insert(SCALE_TIME * i, OfferRewardBoxes[i].GetComponent<RectTransform>().DOScale(Vector3.one, SCALE_TIME).OnStart(() => { MenuSound.instance.PrizePlay(); }).SetEase(Ease.OutBack));
            }
            // Unscaled update keeps the pops running while the game's time scale is 0.
            itemsSequence.SetUpdate(true); 
        }

        private void StartAnim(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency curr, ActionEntityWhereFrom from) {
            UpdateReward(items, moneys, pets, curr, from);
            
            // Global DOTween speed is reset to 1 so it cannot slow the reward animation.
            DOTween.timeScale = 1;
            Sequence sequence = DOTween.Sequence();

            sequence.Append(RewardTable.DOAnchorPosY(-55, 1).SetEase(Ease.OutBack));
            sequence.Insert(0.5f, GetButton.DOAnchorPosY(50, 1).SetEase(Ease.OutBack));
            // SetUpdate applies to the whole sequence, so the slide-in also runs on unscaled time.
            // ItemsAnim starts at 1 s, when the table slide ends.
            sequence.InsertCallback(1, () => { ItemsAnim(); }).SetUpdate(true);
            sequence.timeScale = 1;
        }

        private void UpdateReward(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency curr, ActionEntityWhereFrom from) {
            _items = items;
            _moneys = moneys;
            _pets = pets;
            _currency = curr;
            _from = from;

            foreach (var item in RaysImage) {
                item.gameObject.SetActive(true);
            }
            foreach (var template in OfferRewardBoxes) {
                template.gameObject.SetActive(true);
            }

            // Null arrays become empty lists, so the Union calls below never receive null.
            var pa = pets == null ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(pets);
            var ib = items == null ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(items);
            var ma = moneys == null ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(moneys);

            foreach (var m in ma)
            {
                // Money entries take their currency's name, which the boxes use as ImagePath. This
                // changes the caller's objects.
                m.name = (m as ShopTemplateActionsMoney).currency.ToString();
            }
            // The display order is pets, then money, then items. Union also removes repeated
            // entries.
            var view = pa.Union(ma).Union(ib).ToList();
            // Rewards beyond the box count are not displayed: with 7 rewards and 6 boxes the last
            // is cut. ClaimReward still grants it, because the stored arrays are untouched.
            if (view.Count > OfferRewardBoxes.Length)
                view = view.Take(OfferRewardBoxes.Length).ToList();

            for (int ii = 0; ii < OfferRewardBoxes.Length; ii++) {
                var v = OfferRewardBoxes[ii];
                if (ii < view.Count) {
                    v.ImagePath.Value = view[ii].name;
                    if (view[ii] is ShopTemplateActionsPet) {
                        v.Amount.Value = 1;
                        v.ImagePath.Value = view[ii].name;
                    }
                    else if (view[ii] is ShopTemplateActionsItems) {
                        var item = (ShopTemplateActionsItems)view[ii];
                        v.Amount.Value = item.amount;
                    } else if (view[ii] is ShopTemplateActionsMoney) {
                        var money = (ShopTemplateActionsMoney)view[ii];
                        v.Amount.Value = money.amount;
                    }
                    OfferRewardBoxes[ii].gameObject.SetActive(true);
                    RaysImage[ii].gameObject.SetActive(true);
                    // Bonus entries switch the ray effect to its bonus look.
                    if (view[ii].Bonus)
                        RaysImage[ii].GetComponentInChildren<RetroRaysReward>().SetRewardType(true);
                    else
                        RaysImage[ii].GetComponentInChildren<RetroRaysReward>().SetRewardType(false);

                } else {
                    OfferRewardBoxes[ii].gameObject.SetActive(false);
                    RaysImage[ii].gameObject.SetActive(false);
                }
            }

            // More than four rewards set every grid's constraintCount to 2, otherwise 1; for
            // example, 5 rewards give 2.
            int gridCount = view.Count > 4 ? 2 : 1;

            foreach (var g in grids) {
                g.constraintCount = gridCount;
            }

            Resources.UnloadUnusedAssets();
        }

        private CompositeDisposable _rayDisposable = new CompositeDisposable();

        public void Show(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency curr, ActionEntityWhereFrom from) {
            // Nothing is shown when every list is null or empty.
            if ((items == null || !items.Any()) && (moneys == null || !moneys.Any())
                && (pets == null || !pets.Any()))
                return;

            gameObject.SetActive(true);

            MenuSound.instance.FanfaraStartPlay();

            // The table and button start away from their targets (40 and -40), so StartAnim can
            // slide them to -55 and 50.
            RewardTable.anchoredPosition = new Vector2(RewardTable.anchoredPosition.x, 40);
            GetButton.anchoredPosition = new Vector2(RewardTable.anchoredPosition.x, -40);

            // A sequence left over from an earlier Show is killed so it cannot scale boxes during
            // this one.
            itemsSequence.Kill();
            
            // Everything starts hidden at scale zero; UpdateReward re-enables the used slots and
            // ItemsAnim scales them up.
            foreach (var r in RaysImage) {
                r.localScale = Vector3.zero;
                r.gameObject.SetActive(false);
            }
            foreach (var template in OfferRewardBoxes) {
                var t = template;
                t.GetComponent<RectTransform>().localScale = Vector3.zero;
                t.gameObject.SetActive(false);
            }

            StartAnim(items, moneys, pets, curr, from);
        }

        public void ClaimReward() {
            // Without an island scene, the menu path is taken and grants only money.
            if (SceneIsland.instance == null) {
                MenuClaimReward();
                return;
            }
            
            MenuSound.instance.FanfaraEndPlay();

            // Grants what the last Show stored, including rewards cut from the display.
            BuyHelper.Buy(_items, _moneys, _pets, _currency, _from);
            Hide();

            PanelOfferBuy.Instance.UpdateSelectOffer();
        }

        public void MenuClaimReward() {
            MenuSound.instance.FanfaraEndPlay();

            // Empty item and pet arrays replace the stored ones, so only money goes to BuyHelper
            // here.
            var ii = new ShopTemplateActionsItems[] { };
            var pp = new ShopTemplateActionsPet[] { };
            BuyHelper.Buy(ii, _moneys, pp, _currency, _from);
            Hide();
        }

        public void Hide() {
            // Clear disposes the held subscriptions but leaves the container usable for new ones.
            _rayDisposable.Clear();
            gameObject.SetActive(false);
        }

        public void Init() {
            Instance = this;
        }
    }
}
