/*
 * Runs the in-game offer panel. It shows the offer held in OfferChecker.Instance.SelectedOffer,
 * picks one of the InterfaceVariants objects from the offer's interface-variant name, fills in
 * rewards, price, timers and buy or claim buttons, and turns button clicks into in-game purchases,
 * card claims, platform purchases or rewarded-video requests. UpdateSelectOffer is the central
 * refresh: it does nothing until Awake has built the name-to-index and index-to-action
 * dictionaries. One-second UniRx intervals keep the offer timer and the rewarded-video countdown
 * current; their subscriptions sit in CompositeDisposables that are cleared when an offer is
 * re-selected, a scene unloads or the application quits. The serialized UI arrays are all indexed
 * by the same variant number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using Survival.Obritra;
using Survival.Interface.Game.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Survival.Interface.Game.Offer
{
    public class PanelOfferBuy : MonoBehaviour
    {
        /// <summary>
        /// The OFFER_ constants are variant positions, the same numbers Awake assigns in
        /// _offerVariantsNameToPos (7 is "Ad_Base", 8 "FirstPurchase", 9 "Subscription", 10
        /// "Common_Div", 11 "Art_PigInPoke", 12 "Common_Dino").
        /// </summary>
        private const int OFFER_WATCH_ADS = 7;
        private const int OFFER_FIRST = 8;
        private const int OFFER_DIVIDENDS = 9;
        private const int OFFER_COMMON_CARD = 10;
        private const int OFFER_PIG_IN_POG = 11;
        private const int OFFER_COMMON_DINO = 12;
        /// <summary>
        /// Set by both Awake and Init, so it refers to whichever panel ran one of them last.
        /// </summary>
        public static PanelOfferBuy Instance;
        /// <summary>
        /// Per-variant UI arrays, indexed by the variant number. Some entries may be null for
        /// variants that lack that element, which is why several methods null-check before use.
        /// </summary>
        public Text[] TextsTime;
        public Text[] TextsCost;
        public Text[] TextsOffer;
        public Image[] CurrencyImages;
        public Text[] IntervalTexts;
        public Button BtnNext;
        public Button BtnPrev;
        public Image PrevBtnImage;
        public Image NextBtnImage;
        public OfferScroll OffersScroll;
        public Sprite[] CurrencySprites;
        public Text DinoHealthText;
        public Text DinoDamageText;
        public Text DinoNameText;
        public Image DinoImage;
        public OfferGoodBox[] OfferGoodBoxes;
        public OfferGoodBox[] OfferCardBoxes;
        public GameObject ItemsRetroRays;
        public Image[] CinemaScreens;
        public Sprite[] CinemaSprites;
        public RewardPanel RewardPanel;
        public GoToShop GoToPanel;
        public Text[] OldCostTexts;
        public Image OldCurrencyImage;
        public GameObject[] OldCostContainers;
        public Button[] WatchButton;
        public Button[] ClaimButtons;
        public Button[] BuyButtons;
        public Text[] ClaimButtonTexts;
        public Text[] ClaimButtonDisabledTexts;
        public Text[] NewRewardedWatchTimer;
        public GameObject[] NotRewardedContainer;
        public RectTransform OfferPanel;
        public GameObject[] InterfaceVariants;
        /// <summary>
        /// Maps InterfaceParams.InterfaceVariant strings to variant indices. It stays null until
        /// Awake, and UpdateSelectOffer returns early while it is null.
        /// </summary>
        private Dictionary<string, int> _offerVariantsNameToPos;
        /// <summary>
        /// Maps an offer's AwardsUi value to an index into CinemaSprites. UpdateSpecOffer uses it
        /// only for the watch-ads and first-purchase variants.
        /// </summary>
        private Dictionary<AwardInterfaceType, int> _cinemaUiDictionary;
        /// <summary>
        /// For each variant index, the action that activates that variant and fills its reward
        /// area.
        /// </summary>
        private Dictionary<int, System.Action> _offerVariantsDictionary;
        public Image[] TimerScreenImages;
        public GameObject AncillaryPanel;
        public Image BaseVideoImage;
        /// <summary>
        /// Holds the one-second rewarded-video countdown. It is cleared by UpdateCurrency and
        /// before every rebuild in UpdateDelayRewardedTimer, so old countdowns stop ticking.
        /// </summary>
        private CompositeDisposable _rewardedTimer = new CompositeDisposable();
        private CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// Holds the one-second offer-duration timer. UpdateSelectOffer clears it before
        /// subscribing, so only the current variant's timer runs.
        /// </summary>
        private CompositeDisposable _timerDispose = new CompositeDisposable();

        #region Timer

        /// <summary>
        /// Pads a field to at least two digits by writing a leading '0' for values below 10.
        /// </summary>
        private void TimerAddZero(int i, ref System.Text.StringBuilder sB)
        {
            if (i < 10)
                sB.Append('0');
        }

        /// <summary>
        /// Hours include whole days, so the hour field can go past 24. For example, 1 day 2 h 3 m 4
        /// s becomes "26:03:04".
        /// </summary>
        private string TimerFormat(TimeSpan span)
        {
            var sB = new System.Text.StringBuilder();
            var hours = span.Days * 24 + span.Hours;
            TimerAddZero(hours, ref sB);
            sB.Append(hours);
            sB.Append(':');
            TimerAddZero(span.Minutes, ref sB);
            sB.Append(span.Minutes);
            sB.Append(':');
            TimerAddZero(span.Seconds, ref sB);
            sB.Append(span.Seconds);

            return sB.ToString();
        }

        /// <summary>
        /// Refreshes the countdown of variant timeNum. It is called once by UpdateSelectOffer and
        /// then every second by the _timerDispose interval. A card offer that is already bought
        /// counts down to the end of its current card interval; any other offer counts down to the
        /// end of its duration.
        /// </summary>
        private void UpdateTimer(int timeNum)
        {
            if (OfferChecker.Instance.SelectedOffer.Value == null)
                return;
            if (TextsTime[timeNum] == null)
                return;
            var netTime = MyNetworkTime.Instance.GetTimeUTC();
            var selectedOffer = OfferChecker.Instance.SelectedOffer.Value;
            // BuyedOffers membership is tested with OfferChecker.OfferNameComparer instead of
            // default equality.
            var span =
                OfferChecker.Instance.SelectedOffer.Value.Card != null &&
                OfferChecker.Instance.BuyedOffers.Contains(OfferChecker.Instance.SelectedOffer.Value,
                    new OfferChecker.OfferNameComparer())
                    ? OfferChecker.Instance.EndInterval(selectedOffer, netTime)
                    : OfferChecker.Instance.LeftDuration(selectedOffer, netTime);
            // A span longer than 365 days counts as unlimited. The text is hidden and the
            // TimerScreenImages entry is shown in its place.
            if (span.Days > 365)
            {
                // Visibility is only toggled when it differs, because this runs every second.
                if (TextsTime[timeNum].isActiveAndEnabled)
                    TextsTime[timeNum].gameObject.SetActive(false);
                if (!TimerScreenImages[timeNum].isActiveAndEnabled)
                    TimerScreenImages[timeNum].gameObject.SetActive(true);
            }
            else
            {
                TextsTime[timeNum].text = TimerFormat(span);
                if (!TextsTime[timeNum].isActiveAndEnabled)
                    TextsTime[timeNum].gameObject.SetActive(true);
                if (TimerScreenImages[timeNum].isActiveAndEnabled)
                    TimerScreenImages[timeNum].gameObject.SetActive(false);
            }
        }

        #endregion

        #region watch_video_offer

        /// <summary>
        /// Sets up the rewarded-video button of a variant. The button is interactable unless
        /// isOnDelay. The label shows the localized "#Watch" once the video span is under one
        /// second, or a countdown otherwise. Variant 7 shows an empty label and its timer-screen
        /// image instead of the word. The method always ends by starting a new one-second interval
        /// in _rewardedTimer, so callers clear that collection first.
        /// </summary>
        private void SetWatchVideoButton(bool isOnDelay, int varNum)
        {
            WatchButton[varNum].interactable = !isOnDelay;

            if (NewRewardedWatchTimer[varNum].gameObject != null)
                NewRewardedWatchTimer[varNum].gameObject.SetActive(true);

            var span = GetRewardedVideoSpan();

            // The span can be negative once ResetTime or DelayStop has passed. Anything under one
            // second is treated as ready.
            if (span < TimeSpan.FromSeconds(1))
            {
                if (varNum != 7)
                    NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
                else
                {
                    NewRewardedWatchTimer[varNum].text = string.Empty;
                    TimerScreenImages[varNum].gameObject.SetActive(true);
                }
            }
            else
            {
                NewRewardedWatchTimer[varNum].text = TimerFormat(span);
                if (varNum == 7)
                    TimerScreenImages[varNum].gameObject.SetActive(false);
            }

            #region base_gift_1day

            // Variant 0 overrides the result above with a local 24-hour cooldown, counted from the
            // time stored under PlayerPrefsIDS.BaseTimer.
            if (varNum == 0)
            {
                span = GetRewardedVideoSpan(DateTime.Now);
                if (span.TotalSeconds <= 0)
                {
                    WatchButton[varNum].interactable = true;
                    NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
                    BaseVideoImage.gameObject.SetActive(true);
                }
                else
                {
                    // Remaining seconds of the 24-hour cooldown. For example, a last watch 3600 s
                    // ago gives 86400 - 3600 = 82800, which RegularText shows as "23:00:00".
                    var timer = 86400 - (int) span.TotalSeconds; //1day-86400

                    // An elapsed time of a full day or more leaves timer at zero or below, so the
                    // button is ready again.
                    if (timer <= 0)
                    {
                        WatchButton[varNum].interactable = true;
                        NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
                        BaseVideoImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        WatchButton[varNum].interactable = false;
                        NewRewardedWatchTimer[varNum].text = RegularText(timer);
                        BaseVideoImage.gameObject.SetActive(false);
                    }
                }
            }

            #endregion

            // Each tick calls UpdateDelayRewardedTimer, which may clear this subscription and call
            // back into this method.
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => UpdateDelayRewardedTimer(varNum)).AddTo(_rewardedTimer);
        }

        /// <summary>
        /// Splits a number of seconds into two-digit hours, minutes and seconds without capping the
        /// hours. For example, 3725 becomes "01:02:05".
        /// </summary>
        private string RegularText(int timer)
        {
            var hrs = timer / 3600;
            var mins = (timer - hrs * 3600) / 60;
            var secs = timer - hrs * 3600 - mins * 60;
            return string.Format("{0}:{1}:{2}", hrs.ToString("00"), mins.ToString("00"), secs.ToString("00"));
        }

        /// <summary>
        /// Needs SelectedOffer and its AdsProperty to be non-null. With no ad views left
        /// (CurrentCount below 1) it measures to ResetTime, otherwise to DelayStop, both against
        /// network UTC time.
        /// </summary>
        private TimeSpan GetRewardedVideoSpan()
        {
            TimeSpan span;

            if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty.CurrentCount < 1)
                span = OfferChecker.Instance.SelectedOffer.Value.AdsProperty.ResetTime - MyNetworkTime.Instance.GetTimeUTC();
            else
            {
                span = OfferChecker.Instance.SelectedOffer.Value.AdsProperty.DelayStop -
                       MyNetworkTime.Instance.GetTimeUTC();
            }

            return span;
        }

        #region Base_Timer

        /// <summary>
        /// Returns how long ago the stored base-gift time was, measured from time. The value is
        /// written in BtnBuy with DateTime.Now.ToString() and parsed back with Convert.ToDateTime,
        /// both using the current culture. If nothing is stored, the span is zero, which
        /// SetWatchVideoButton treats as ready.
        /// </summary>
        private TimeSpan GetRewardedVideoSpan(DateTime time)
        {
            TimeSpan span = default(TimeSpan);
            var siltStr = PlayerPrefs.GetString(PlayerPrefsIDS.BaseTimer);
            if (!string.IsNullOrEmpty(siltStr))
            {
                var siltTime = new TimeSpan(Convert.ToDateTime(siltStr).Ticks);
                var nowTime = new TimeSpan(time.Ticks);
                // Duration() makes the difference absolute, so a stored time that lies after time
                // still gives a positive span.
                span = nowTime.Subtract(siltTime).Duration();
            }

            return span;
        }

        #endregion

        /// <summary>
        /// Per-second tick of the rewarded-video countdown. Variant 0 rebuilds the whole button
        /// every tick, because its 24-hour cooldown is computed inside SetWatchVideoButton. Other
        /// variants only update the label until the span drops below one second, and then rebuild
        /// the button.
        /// </summary>
        private void UpdateDelayRewardedTimer(int varNum)
        {
            if (OfferChecker.Instance.SelectedOffer.Value == null)
                return;

            var span = GetRewardedVideoSpan();

            if (varNum == 0)
            {
                _rewardedTimer.Clear();
                SetWatchVideoButton(OfferChecker.Instance.CheckDelayDuration(), varNum);
                return;
            }


            if (span < TimeSpan.FromSeconds(1))
            {
                // The collection is cleared before SetWatchVideoButton adds its new interval, so
                // ticking subscriptions do not pile up.
                _rewardedTimer.Clear();
                SetWatchVideoButton(OfferChecker.Instance.CheckDelayDuration(), varNum);
                if (varNum != 7)
                    NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
                else
                {
                    NewRewardedWatchTimer[varNum].text = string.Empty;
                }
            }
            else
                NewRewardedWatchTimer[varNum].text = TimerFormat(span);
        }

        /// <summary>
        /// Sets the currency icon and the purchase controls for the variant. It first clears
        /// _rewardedTimer so a countdown from the previously shown offer stops. CurrencySprites is
        /// indexed as 0 crystal egg, 1 gold and 2 ancillary.
        /// </summary>
        private void UpdateCurrency(int interVar)
        {
            _rewardedTimer.Clear();
            var NameOffer = OfferChecker.Instance.SelectedOffer.Value.Name;

            switch (OfferChecker.Instance.SelectedOffer.Value.Currency)
            {
                case Currency.GOLD:
                    CurrencyImages[interVar].sprite = CurrencySprites[1];
                    InsideCurrencyProcesser(interVar);
                    break;
                case Currency.CRYSTAL_EGG:
                    CurrencyImages[interVar].sprite = CurrencySprites[0];
                    InsideCurrencyProcesser(interVar);
                    break;
                case Currency.REAL:
                    if (WatchButton[interVar] != null)
                        WatchButton[interVar].gameObject.SetActive(false);

                    // Real-money prices are fixed text chosen by offer name. The names match those
                    // in BtnBuy's REAL branch. Any other name leaves the previous cost text in
                    // place.
                    switch (NameOffer)
                    {
                        case "first_purchase_01":
                            TextsCost[interVar].text = "￥ 3";
                            break;
                        case "dino_pteranodon":
                            TextsCost[interVar].text = "￥ 2";
                            break;
                        case "subscription_001":
                            TextsCost[interVar].text = "￥ 6";
                            break;
                        case "dino_mosasaurus":
                            TextsCost[interVar].text = "￥ 2";
                            break;
                    }

                    // A real-money offer that also has AdsProperty gets the rewarded-video
                    // countdown as well.
                    if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty != null)
                        SetWatchVideoButton(OfferChecker.Instance.CheckDelayDuration(), interVar);
                    if (CurrencyImages[interVar] != null)
                        CurrencyImages[interVar].gameObject.SetActive(false);

                    if (NotRewardedContainer[interVar] != null)
                        NotRewardedContainer[interVar].SetActive(true);
                    break;
                // Ad offers show only the watch button and hide the non-rewarded container.
                case Currency.ADS:
                    SetWatchVideoButton(OfferChecker.Instance.CheckDelayDuration(), interVar);

                    if (NotRewardedContainer[interVar] != null)
                        NotRewardedContainer[interVar].SetActive(false);
                    if (WatchButton[interVar] != null)
                        WatchButton[interVar].gameObject.SetActive(true);
                    break;
                case Currency.ANCILLARY:
                    CurrencyImages[interVar].sprite = CurrencySprites[2];
                    InsideCurrencyProcesser(interVar);
                    break;
            }
        }

        /// <summary>
        /// Handles offers paid in gold, crystal eggs or ancillary currency. If the cost is zero or
        /// the claim state is Claim, the claim button replaces the buy button. Its listeners are
        /// removed first so repeated refreshes do not stack them: a claimable card routes to
        /// BtnClaimCard, and a free offer routes to BtnBuy. Otherwise the buy button shows the
        /// numeric cost together with the currency icon.
        /// </summary>
        private void InsideCurrencyProcesser(int interVar)
        {
            if (WatchButton[interVar] != null)
                WatchButton[interVar].gameObject.SetActive(false);
            var state = OfferChecker.Instance.ClaimButtonStateCheck();
            // Cost is a float, so "free" means its absolute value is below float.Epsilon rather
            // than exactly 0.
            if (Math.Abs(OfferChecker.Instance.SelectedOffer.Value.Cost) < float.Epsilon ||
                state == ClaimButtonState.Claim)
            {
                BuyButtons[interVar].gameObject.SetActive(false);
                ClaimButtons[interVar].gameObject.SetActive(true);
                ClaimButtons[interVar].onClick.RemoveAllListeners();
                if (state == ClaimButtonState.Claim)
                    ClaimButtons[interVar].onClick.AddListener(BtnClaimCard);
                else
                    ClaimButtons[interVar].onClick.AddListener(BtnBuy);
                CurrencyImages[interVar].gameObject.SetActive(false);
                if (OldCostContainers[interVar] != null) OldCostContainers[interVar].SetActive(false);
            }
            else
            {
                BuyButtons[interVar].gameObject.SetActive(true);
                ClaimButtons[interVar].gameObject.SetActive(false);
                TextsCost[interVar].text = OfferChecker.Instance.SelectedOffer.Value.Cost.ToString();
                CurrencyImages[interVar].gameObject.SetActive(true);
                if (OldCostContainers[interVar] != null) OldCostContainers[interVar].SetActive(true);
            }

            if (NotRewardedContainer[interVar] != null)
                NotRewardedContainer[interVar].SetActive(true);
        }

        #endregion


        #region common_processor

        #region item_offer_processor

        /// <summary>
        /// Swaps a null reward array for an empty one, so the list constructors and Union calls in
        /// UniteItems never receive null.
        /// </summary>
        private T[] FillNull<T>(T[] toFill) where T : ShopTemplateAction
        {
            if (toFill == null)
            {
                toFill = new T[0];
            }

            return toFill;
        }

        /// <summary>
        /// Builds the flat list of goods for the selected offer, and writes empty collections back
        /// onto the offer itself in place of null ones. Card offers take the rewards of the current
        /// card interval from CheckCard. Other offers merge valuable and simple rewards per
        /// category. The result is ordered money, then pets, then items, and Union drops duplicates
        /// by the default equality of ShopTemplateAction.
        /// </summary>
        private List<ShopTemplateAction> UniteItems()
        {
            var selected = OfferChecker.Instance.SelectedOffer.Value;
            if (selected.ValuableRewards == null)
            {
                selected.ValuableRewards = new RewardCollection();
            }

            if (selected.SimpleRewards == null)
            {
                selected.SimpleRewards = new RewardCollection();
            }

            selected.ValuableRewards.Pet = FillNull(selected.ValuableRewards.Pet);
            selected.SimpleRewards.Pet = FillNull(selected.SimpleRewards.Pet);

            selected.ValuableRewards.Items = FillNull(selected.ValuableRewards.Items);
            selected.SimpleRewards.Items = FillNull(selected.SimpleRewards.Items);

            selected.ValuableRewards.Money = FillNull(selected.ValuableRewards.Money);
            selected.SimpleRewards.Money = FillNull(selected.SimpleRewards.Money);

            List<ShopTemplateAction> Pet, Items, Money;

            if (selected.Card != null)
            {
                // CheckCardInterval runs before the interval index is read, the same order
                // BtnClaimCard and DividendsStateProcess use.
                OfferChecker.Instance.CheckCardInterval();
                var index = OfferChecker.Instance.GetInterval();
                ShopTemplateActionsItems[] itemsList;
                ShopTemplateActionsMoney[] moneyList;
                ShopTemplateActionsPet[] petList;
                OfferChecker.Instance.CheckCard(OfferChecker.Instance.SelectedOffer.Value, index, out itemsList,
                    out moneyList, out petList);
                Pet = new List<ShopTemplateAction>(petList);
                Items = new List<ShopTemplateAction>(itemsList);
                Money = new List<ShopTemplateAction>(moneyList);
            }
            else
            {
                Pet = new List<ShopTemplateAction>(selected.ValuableRewards.Pet).Union(selected.SimpleRewards.Pet)
                    .Distinct().ToList();
                Items = new List<ShopTemplateAction>(selected.ValuableRewards.Items).Union(selected.SimpleRewards.Items)
                    .Distinct().ToList();

                Money = new List<ShopTemplateAction>(selected.ValuableRewards.Money).Union(selected.SimpleRewards.Money)
                    .Distinct().ToList();
            }


            var goods = Money.Union(Pet).Union(Items).ToList();
            return goods;
        }

        /// <summary>
        /// Returns false once i is past the end of the goods list, so the filling loops stop at the
        /// first box with nothing to show.
        /// </summary>
        private bool SetItemBox(List<ShopTemplateAction> offerGoods, OfferGoodBox offerBox, int i)
        {
            if (i >= offerGoods.Count)
                return false;
            offerBox.SetBox(OfferChecker.Instance.SelectedOffer.Value, offerGoods, i);
            return true;

        }

        /// <summary>
        /// Single-reward layout with the rays effect. More than one good throws. Box 0 shows the
        /// good and boxes 1 to 5 are hidden. With no goods, box 0 is left unchanged.
        /// </summary>
        private void UpdateSuperValuableItemContainer()
        {
            ItemsRetroRays.SetActive(true);
            var goods = UniteItems();
            
            
            // The thrown exception wraps a NullReferenceException as its inner exception.
            if (goods.Count > 1)
                throw new ArgumentOutOfRangeException("Too many goods", new NullReferenceException());
            SetItemBox(goods, OfferGoodBoxes[0], 0);
            for (int i = 1; i < 6; i++)
            {
                OfferGoodBoxes[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Dino layout: all six reward boxes are hidden and the dino card is filled from the NPC
        /// whose name matches the first good. It reads goods[0], so it expects exactly one good. If
        /// no NPC matches, the dino fields keep their previous values.
        /// </summary>
        private void UpdateDinoContainer()
        {
            ItemsRetroRays.SetActive(false);
            var goods = UniteItems();
            if (goods.Count > 1)
                throw new ArgumentOutOfRangeException("Too many goods", new NullReferenceException());
            for (int i = 0; i < 6; i++)
            {
                OfferGoodBoxes[i].gameObject.SetActive(false);
            }

            var trex = ParseObjects.instance.npcs.NPCs.ToList().Find(x => x.name == goods[0].name);
            if (trex == null)
                return;
            DinoImage.sprite = trex.GetColorSprite(NPCColorEnum.NORMAL);
            // The name label is a fixed literal, not taken from the NPC found above, while health
            // and damage come from the NPC's stats.
            DinoNameText.text = "沧龙";
            DinoHealthText.text = trex.stats.max_hp.ToString();
            DinoDamageText.text = trex.stats.attack.ToString();
        }

        /// <summary>
        /// Multi-reward layout for up to six goods. Card offers fill OfferCardBoxes and other
        /// offers fill OfferGoodBoxes, and i ends at the number of goods shown. The hide loop
        /// afterwards always targets OfferGoodBoxes. For example, 4 goods leave OfferGoodBoxes 4
        /// and 5 hidden.
        /// </summary>
        private void UpdateNormalItemsContainer()
        {
            ItemsRetroRays.SetActive(false);
            var goods = UniteItems();
            if (goods.Count > 6)
                throw new ArgumentOutOfRangeException("Too many goods", new ArgumentOutOfRangeException());
            var i = 0;
            if (OfferChecker.Instance.SelectedOffer.Value.Card == null)
            {
                foreach (var offerGoodBox in OfferGoodBoxes)
                {
                    if (!SetItemBox(goods, offerGoodBox, i))
                        break;
                    i++;
                }
            }
            else
            {
                foreach (var offerBox in OfferCardBoxes)
                {
                    if (!SetItemBox(goods, offerBox, i))
                        break;
                    i++;
                }
            }

            for (; i < 6; i++)
            {
                OfferGoodBoxes[i].gameObject.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// Action for variants 0, 10 and 12. It activates the variant and fills its reward area by
        /// AwardsUi. Any other AwardsUi returns right after activation, with the old-cost fields
        /// untouched. Real-money offers hide the old cost. Other offers show OldCost with the
        /// sprite currently on CurrencyImages[varNum]; UpdateSelectOffer calls UpdateCurrency only
        /// after this action.
        /// </summary>
        private void UpdateCommonOffer(int varNum)
        {
            InterfaceVariants[varNum].SetActive(true);
            if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi == AwardInterfaceType.Common)
                UpdateNormalItemsContainer();
            else if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi ==
                     AwardInterfaceType.Retro_Rays)
                UpdateSuperValuableItemContainer();
            else if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi ==
                     AwardInterfaceType.Base_Dino) UpdateDinoContainer();
            else
                return;

            if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.REAL)
            {
                OldCostContainers[varNum].SetActive(false);
                return;
            }

            OldCostTexts[varNum].text = OfferChecker.Instance.SelectedOffer.Value.OldCost.ToString();
            OldCurrencyImage.sprite = CurrencyImages[varNum].sprite;
            OldCostTexts[varNum].gameObject.SetActive(true);
            OldCostContainers[varNum].SetActive(true);
        }

        /// <summary>
        /// Action for every variant other than 0, 10 and 12: it only activates the variant. The
        /// watch-ads and first-purchase variants also choose a cinema sprite through
        /// _cinemaUiDictionary, which throws KeyNotFoundException for an AwardsUi value it lacks.
        /// </summary>
        private void UpdateSpecOffer(int varNum)
        {
            InterfaceVariants[varNum].SetActive(true);
            if (varNum == OFFER_WATCH_ADS || varNum == OFFER_FIRST)
                CinemaScreens[varNum].sprite =
                    CinemaSprites[_cinemaUiDictionary[OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi]];
        }

        /// <summary>
        /// Only the subscription and common-card variants (9 and 10) have interval UI. All others
        /// just hide their interval text. For those two, the interval number is shown and the buy
        /// and claim buttons are switched by ClaimButtonState.
        /// </summary>
        private void DividendsStateProcess(int varNum)
        {
            if (varNum != OFFER_DIVIDENDS && varNum != OFFER_COMMON_CARD)
            {
                if (IntervalTexts[varNum] != null)
                {
                    IntervalTexts[varNum].gameObject.SetActive(false);
                }

                return;
            }

            OfferChecker.Instance.CheckCardInterval();
            IntervalTexts[varNum].text = OfferChecker.Instance.CardIntervalNum.Value.ToString();
            var state = OfferChecker.Instance.ClaimButtonStateCheck();
            switch (state)
            {
                case ClaimButtonState.Buy:
                    BuyButtons[varNum].gameObject.SetActive(true);
                    ClaimButtons[varNum].gameObject.SetActive(false);
                    IntervalTexts[varNum].gameObject.SetActive(false);
                    break;
                case ClaimButtonState.Disabled:
                    BuyButtons[varNum].gameObject.SetActive(false);
                    ClaimButtons[varNum].gameObject.SetActive(true);
                    ClaimButtons[varNum].interactable = false;
                    ClaimButtonTexts[varNum].gameObject.SetActive(false);
                    ClaimButtonDisabledTexts[varNum].gameObject.SetActive(true);
                    IntervalTexts[varNum].gameObject.SetActive(true);
                    break;
                case ClaimButtonState.Claim:
                    BuyButtons[varNum].gameObject.SetActive(false);
                    ClaimButtons[varNum].gameObject.SetActive(true);
                    ClaimButtons[varNum].interactable = true;
                    ClaimButtonTexts[varNum].gameObject.SetActive(true);
                    ClaimButtonDisabledTexts[varNum].gameObject.SetActive(false);
                    IntervalTexts[varNum].gameObject.SetActive(true);
                    break;
            }

            // The subscription can be claimed once per local calendar day. The date BtnClaimCard
            // stores is compared with today's "yyyy-MM-dd": an empty or different date enables the
            // claim button, and a matching one disables it. This overrides the interactable value
            // set by the switch above, including in the Disabled state.
            if (varNum == OFFER_DIVIDENDS)
            {
                var dateStr = PlayerPrefs.GetString(PlayerPrefsIDS.CrystalEggTimer);
                if (string.IsNullOrEmpty(dateStr))
                {
                    ClaimButtons[varNum].interactable = true;
                    return;
                }

                if (DateTime.Now.ToString("yyyy-MM-dd") != dateStr)
                {
                    ClaimButtons[varNum].interactable = true;
                    return;
                }

                ClaimButtons[varNum].interactable = false;
            }
        }

        /// <summary>
        /// Full refresh of the selected offer, in this order: hide every variant, run the variant's
        /// action, set the claim and interval state, then the offer text, the timer and the
        /// currency, and finally restart the per-second timer. It returns early with no selection
        /// or before Awake. An InterfaceVariant name missing from _offerVariantsNameToPos throws
        /// KeyNotFoundException.
        /// </summary>
        public void UpdateSelectOffer()
        {
            if (OfferChecker.Instance.SelectedOffer.Value == null)
                return;

            if (_offerVariantsNameToPos == null)
                return;
            foreach (var interVar in InterfaceVariants)
            {
                interVar.SetActive(false);
            }

            var varNum = _offerVariantsNameToPos[OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.InterfaceVariant];
            _offerVariantsDictionary[varNum].Invoke();

            #region offerInfoComponent

            // This runs before UpdateCurrency. For offers in gold, crystal eggs or ancillary
            // currency, InsideCurrencyProcesser then sets the buy and claim button visibility
            // again.
            DividendsStateProcess(varNum);

            var offerName = Localization.GetText(OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.OfferText);
            // Regex.Unescape turns escape sequences such as \n in the localized text into the real
            // characters.
            TextsOffer[varNum].text = Regex.Unescape(offerName);
            UpdateTimer(varNum);
            UpdateCurrency(varNum);
            // The old timer is cleared before the new one is added, so only the newly shown
            // variant's timer ticks.
            _timerDispose.Clear();
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => UpdateTimer(varNum)).AddTo(_timerDispose);

            #endregion

            Resources.UnloadUnusedAssets();
        }

        public void ScrollPrevButtonSwitch(bool sw)
        {
            BtnPrev.interactable = sw;
        }

        public void ScrollNextButtonSwitch(bool sw)
        {
            BtnNext.interactable = sw;
        }

        /// <summary>
        /// Each call swaps the previous button's image between its pressed and highlighted sprites,
        /// so the caller sets the blink rate by how often it calls.
        /// </summary>
        public void ScrollPrevButtonFlashing()
        {
            if (PrevBtnImage.sprite != BtnPrev.spriteState.pressedSprite)
            {
                PrevBtnImage.sprite = BtnPrev.spriteState.pressedSprite;
            }
            else
            {
                PrevBtnImage.sprite = BtnPrev.spriteState.highlightedSprite;
            }
        }

        /// <summary>
        /// Ends a flash by leaving the highlighted sprite in place.
        /// </summary>
        public void ScrollPrevButtonStopFlash()
        {
            PrevBtnImage.sprite = BtnPrev.spriteState.highlightedSprite;
        }

        public void ScrollNextButtonStopFlash()
        {
            NextBtnImage.sprite = BtnNext.spriteState.highlightedSprite;
        }

        public void ScrollNextButtonFlashing()
        {
            if (NextBtnImage.sprite != BtnNext.spriteState.pressedSprite)
            {
                NextBtnImage.sprite = BtnNext.spriteState.pressedSprite;
            }
            else
            {
                NextBtnImage.sprite = BtnNext.spriteState.highlightedSprite;
            }
        }

        /// <summary>
        /// Rebuilds the offer scroll. It sets MApplication.fullMenu, which OnDisable resets. Offers
        /// named "noads" or "first_purchase_02" are skipped, and so is any offer whose name has a
        /// non-empty PlayerPrefs string. Index counts only the offers that pass these filters.
        /// Selected is set where that count equals OfferChecker.Instance.OfferIndex.
        /// </summary>
        public void UpdateOfferScroll()
        {
            if (OffersScroll == null)
                return;
            if (!OffersScroll.isActiveAndEnabled)
                return;
            MApplication.fullMenu = true;
            var scrollOffersList = new List<OfferScroll.OfferModel>();
            var i = 0;

            foreach (var offer in OfferChecker.Instance.PresentedOffers)
            {
                if(offer.Name=="noads")
                    continue;
                if(offer.Name=="first_purchase_02")
                    continue;
                if(!string.IsNullOrEmpty(PlayerPrefs.GetString(offer.Name)))
                    continue;

                var scrollOfferModel = new OfferScroll.OfferModel();
                scrollOfferModel.ImagePath = offer.InterfaceParams.ImagePath;
                scrollOfferModel.Name = offer.Name;
                if (OfferChecker.Instance.LookedOffers.Contains(offer, new OfferChecker.OfferNameComparer()))
                    scrollOfferModel.Looked = true;
                else
                    scrollOfferModel.Looked = false;
                scrollOfferModel.Index = i;
                if (i == OfferChecker.Instance.OfferIndex.Value)
                    scrollOfferModel.Selected = true;
                else
                    scrollOfferModel.Selected = false;
                scrollOffersList.Add(scrollOfferModel);
                i++;
            }

            OffersScroll.UpdateOffers(scrollOffersList);
        }

        /// <summary>
        /// Sets Instance, as Awake also does, for callers that invoke it directly.
        /// </summary>
        public void Init()
        {
            Instance = this;
        }

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Builds the lookup tables that UpdateSelectOffer depends on and subscribes
        /// ClearDisposables to scene unloads.
        /// </summary>
        void Awake()
        {
            Instance = this;
            _offerVariantsDictionary = new Dictionary<int, System.Action>();
            SceneManager.sceneUnloaded += ClearDisposables;
            // Keys must match InterfaceParams.InterfaceVariant exactly. The values must match the
            // order of InterfaceVariants and the OFFER_ constants.
            _offerVariantsNameToPos = new Dictionary<string, int>
            {
                {"Common", 0},
                {"Resourse_SP_001", 1},
                {"Resourse_SP_002", 2},
                {"Dino_Allosaurus", 3},
                {"Dino_Pteranodon", 4},
                {"Dino_Pachycephalosaurus", 5},
                {"SP_Archer_01", 6},
                {"Ad_Base", 7},
                {"FirstPurchase", 8},
                {"Subscription", 9},
                {"Common_Div", 10},
                {"Art_PigInPoke", 11},
                {"Common_Dino",12}
            };
            // Creates one action per InterfaceVariants entry. curI is copied inside the loop so
            // each lambda keeps its own index; capturing i would give every lambda the final
            // count.
            var i = 0;
            foreach (var interVar in InterfaceVariants)
            {
                var curI = i;
                if (curI == 0 || curI == OFFER_COMMON_CARD || curI == OFFER_COMMON_DINO)
                    _offerVariantsDictionary.Add(curI, () => UpdateCommonOffer(curI));
                else
                    _offerVariantsDictionary.Add(curI, () => UpdateSpecOffer(curI));
                i++;
            }

            // Values are indices into CinemaSprites.
            _cinemaUiDictionary = new Dictionary<AwardInterfaceType, int>
            {
                {AwardInterfaceType.ViewAdsBig, 0},
                {AwardInterfaceType.ViewAdsSmall, 1},
                {AwardInterfaceType.NoAds, 2},
                {AwardInterfaceType.FirstPurchase_01, 3}
            };
        }

        /// <summary>
        /// OnEnable already runs before Start on first activation, so the refresh runs twice then.
        /// </summary>
        void Start()
        {
            OnEnable();
        }

        /// <summary>
        /// The previous button starts disabled on every enable.
        /// </summary>
        private void OnEnable()
        {
            UpdateSelectOffer();
            BtnPrev.interactable = false;
        }

        /// <summary>
        /// Undoes what opening set: fullMenu from UpdateOfferScroll, unused assets, and the
        /// purchase-end listener.
        /// </summary>
        void OnDisable()
        {
            MApplication.fullMenu = false;
            Resources.UnloadUnusedAssets();
            Events.instance.RemoveListener<EventBuyItemEnd>(BuyItemEndListener);
        }

        /// <summary>
        /// After a completed purchase, offers are re-checked and the selection is reassigned to the
        /// offer at the current index, which may be a different object after CheckOffers.
        /// </summary>
        private void BuyItemEndListener(EventBuyItemEnd arg)
        {
            Debug.LogError("购买成功!!!!");
            OfferChecker.Instance.CheckOffers();
            OfferChecker.Instance.SelectedOffer.Value =
                OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
        }

        /// <summary>
        /// Records the purchase of the offer at OfferIndex, re-checks offers and refreshes. The
        /// same re-check and refresh run again 0.2 s later through a timer that is not added to any
        /// disposable collection.
        /// </summary>
        public void UpdateBuyOffer()
        {
            OfferChecker.Instance.CheckBuyOffer(OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value]);
            OfferChecker.Instance.CheckOffers();
            UpdateSelectOffer();
            Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(x =>
            {
                OfferChecker.Instance.CheckOffers();
                UpdateSelectOffer();
            });
        }

        /// <summary>
        /// Only checks the balance and never deducts. On a shortfall it opens GoToPanel for gold or
        /// crystal eggs, or AncillaryPanel for ancillary, and returns false. Any other currency
        /// passes.
        /// </summary>
        private bool GetMoneys(Currency curr, float cost)
        {
            switch (curr)
            {
                case Currency.CRYSTAL_EGG:
                    if (Balance.crystalEgg < cost)
                    {
                        GoToPanel.PanelShow(Currency.CRYSTAL_EGG);
                        return false;
                    }

                    break;
                case Currency.GOLD:
                    if (Balance.golds < cost)
                    {
                        GoToPanel.PanelShow(Currency.GOLD);
                        return false;
                    }

                    break;
                case Currency.ANCILLARY:
                    if (Balance.ancillary < cost)
                    {
                        AncillaryPanel.SetActive(true);
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Claims the current card interval. It fetches that interval's rewards, logs a spend
        /// action carrying the offer's currency and full Cost, shows them in RewardPanel, and marks
        /// the interval claimed through ClaimCard. No balance is deducted here. It ends with a full
        /// refresh, which re-evaluates the claim state.
        /// </summary>
        public void BtnClaimCard()
        {
            OfferChecker.Instance.CheckCardInterval();
            var Index = OfferChecker.Instance.CardIntervalNum.Value;

            ShopTemplateActionsItems[] itemsList;
            ShopTemplateActionsMoney[] moneyList;
            ShopTemplateActionsPet[] petList;
            OfferChecker.Instance.CheckCard(OfferChecker.Instance.SelectedOffer.Value, Index, out itemsList, out moneyList, out petList);

            AtomicActionChecker.AddAction(new AtomicSpend
            {
                Position = new Coordinate
                {
                    X = SceneIsland.instance.player.position.x, 
                    Z = SceneIsland.instance.player.position.z
                }, 
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                From = new ActionEntityWhereFromOffer
                {
                    Name = OfferChecker.Instance.SelectedOffer.Value.Currency.ToString()
                },
                What = new ActionEntityWhatCurrency
                {
                    Name = OfferChecker.Instance.SelectedOffer.Value.Currency.ToString(),
                    Subtype = OfferChecker.Instance.SelectedOffer.Value.Currency,
                    Amount = OfferChecker.Instance.SelectedOffer.Value.Cost
                }
            });
            RewardPanel.Show(itemsList, moneyList, petList, OfferChecker.Instance.SelectedOffer.Value.Currency, new ActionEntityWhereFromOffer{
                Name = OfferChecker.Instance.SelectedOffer.Value.Name,
            });
            Debug.LogError("ClaimName:" + OfferChecker.Instance.SelectedOffer.Value.Name);
            OfferChecker.Instance.ClaimCard(OfferChecker.Instance.SelectedOffer.Value, Index);
            // The date written here is the once-per-day guard that DividendsStateProcess reads for
            // the subscription variant.
            if (OfferChecker.Instance.SelectedOffer.Value.Name.Equals("subscription_001"))
            {
                PlayerPrefs.SetString(PlayerPrefsIDS.CrystalEggTimer, DateTime.Now.ToString("yyyy-MM-dd"));
            }

            UpdateSelectOffer();
        }

        /// <summary>
        /// Handles the buy button by currency. In-game currencies are checked, deducted, logged,
        /// rewarded and then re-checked through UpdateBuyOffer. Real-money offers call the matching
        /// UnityCallSDK purchase method with a null callback. Ad offers call the matching
        /// rewarded-video method, whose callback grants a fixed reward template through
        /// SceneOffer.Instance.Buy.
        /// </summary>
        public void BtnBuy()
        {
            ShopTemplateActionsItems[] _items;
            ShopTemplateActionsMoney[] _money;
            ShopTemplateActionsPet[] _pets;
            // Rewards are fetched before branching but only used by the in-game currency branch.
            OfferChecker.Instance.GetGoodsCollections(OfferChecker.Instance.SelectedOffer.Value, out _items, out _money, out _pets);
            PlayerSound.BuyItem();
            // The offer name used by the REAL and ADS branches comes from PresentedOffers at
            // OfferIndex, not from SelectedOffer.
            var offerName = OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value].Name;
            switch (OfferChecker.Instance.SelectedOffer.Value.Currency)
            {
                case Currency.GOLD:
                case Currency.CRYSTAL_EGG:
                case Currency.ANCILLARY:
                    // The buy sound has already played by the time a shortfall returns here.
                    if (!GetMoneys(OfferChecker.Instance.SelectedOffer.Value.Currency, OfferChecker.Instance.SelectedOffer.Value.Cost))
                        return;
                    if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.GOLD)
                        Balance.golds -= OfferChecker.Instance.SelectedOffer.Value.Cost;
                    if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.CRYSTAL_EGG)
                        Balance.crystalEgg -= OfferChecker.Instance.SelectedOffer.Value.Cost;
                    if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.ANCILLARY)
                        Balance.ancillary -= OfferChecker.Instance.SelectedOffer.Value.Cost;
                    AtomicActionChecker.AddAction(new AtomicSpend
                    {
                        Position = new Coordinate
                        {
                            X = SceneIsland.instance.player.position.x, 
                            Z = SceneIsland.instance.player.position.z
                        }, 
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        From = new ActionEntityWhereFromOffer
                        {
                            Name = OfferChecker.Instance.SelectedOffer.Value.Currency.ToString()
                        },
                        What = new ActionEntityWhatCurrency
                        {
                            Name = OfferChecker.Instance.SelectedOffer.Value.Currency.ToString(),
                            Subtype = OfferChecker.Instance.SelectedOffer.Value.Currency,
                            Amount = OfferChecker.Instance.SelectedOffer.Value.Cost
                        }
                    });
                    
                    RewardPanel.Show(_items, _money, _pets, OfferChecker.Instance.SelectedOffer.Value.Currency, new ActionEntityWhereFromOffer{
                        Name = OfferChecker.Instance.SelectedOffer.Value.Name,
                    });

                    // Updates the offer's ad counters after the purchase and before the re-check
                    // in UpdateBuyOffer.
                    OfferChecker.Instance.AdsPropertyDelayCountSets(OfferChecker.Instance.SelectedOffer.Value);
                    UpdateBuyOffer();
                    return;
                case Currency.REAL:
                    switch (offerName)
                    {
                        case "first_purchase_01":
                            UnityCallSDK.Instance.BuyPrimitiveManGift(null);
                            break;
                        case "dino_pteranodon":
                            UnityCallSDK.Instance.BuyPterosaurGift(null);
                            break;
                        case "subscription_001":
                            UnityCallSDK.Instance.BuyCrystalEggGift(null);
                            break;
                        case "dino_mosasaurus":
                            UnityCallSDK.Instance.BuyMosasaurusGift(null);
                            break;
                    }

                    break;
                case Currency.ADS:
                    // The template is only filled inside the video callback, so nothing is granted
                    // unless the SDK invokes the callback.
                    var template = new ShopTemplate();
                    switch (offerName)
                    {
                        case "prospector":
                            UnityCallSDK.Instance.BaseGift(() =>
                            {
                                template.items = new ShopTemplateActionsItems[]
                                {
                                    new ShopTemplateActionsItems("StoneAxe", 1, false),
                                    new ShopTemplateActionsItems("StoneKirk", 1, false),
                                    new ShopTemplateActionsItems("Torch", 1, false),
                                };
                                
                                SceneOffer.Instance.Buy(template);
                                
                                // Starts variant 0's 24-hour cooldown.
                                // GetRewardedVideoSpan(DateTime) parses this value with
                                // Convert.ToDateTime, so the same culture has to apply on both
                                // sides.
                                PlayerPrefs.SetString(PlayerPrefsIDS.BaseTimer, DateTime.Now.ToString());
                            });

                            break;
                        case "view_ads_big":
                            UnityCallSDK.Instance.CurrencyGift(() =>
                            {
                                template.money = new ShopTemplateActionsMoney[]
                                {
                                    new ShopTemplateActionsMoney(Currency.GOLD.ToString(), Currency.GOLD, 100, false),
                                    new ShopTemplateActionsMoney(Currency.CRYSTAL_EGG.ToString(), Currency.CRYSTAL_EGG,
                                        1, false),
                                };

                                SceneOffer.Instance.Buy(template);
                            });
                            break;
                        case "view_ads_small":
                            UnityCallSDK.Instance.FreeGoldCoin(() =>
                            {
                                template.money = new ShopTemplateActionsMoney[]
                                {
                                    new ShopTemplateActionsMoney(Currency.GOLD.ToString(), Currency.GOLD, 200, false),
                                };
                                SceneOffer.Instance.Buy(template);
                            });
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Opens the panel only if OfferChecker exists, has offers and network time is available.
        /// It pauses the game and resets the panel scale, which Hide shrinks to zero. When a
        /// specific offer name is given (not "noads" or "first_purchase_02"), that offer is
        /// selected now and again ten frames later, and the second pass also clears every scroll
        /// box's Selected flag. An empty name keeps the current selection.
        /// </summary>
        public void Show(string offerName = "")
        {
            if (OfferChecker.Instance == null)
                return;
            if (!OfferChecker.Instance.HasOffers.Value)
                return;
            if (!MyNetworkTime.Instance.isNetworkTime) return;
            MApplication.pause = true;
            MenuSound.ShopOpen();
            transform.parent.gameObject.SetActive(true);
            OfferPanel.localScale = Vector3.one;
            OfferPanel.localScale = Vector3.one;
            if (offerName != "noads" && !string.IsNullOrEmpty(offerName) && offerName != "first_purchase_02")
            {
                OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
                OfferChecker.Instance.SelectedOffer.Value =
                    OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
                OfferChecker.Instance.CheckOffers();
            }

            // EveryUpdate().SampleFrame(10).First() emits once, after about ten frames, and then
            // completes.
            Observable.EveryUpdate().SampleFrame(10).First().Subscribe(x =>
            {
                if (offerName != "noads" && !string.IsNullOrEmpty(offerName) && offerName != "first_purchase_02")
                {
                    OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
                    OfferChecker.Instance.SelectedOffer.Value =
                        OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
                    foreach (var offerBox in OffersScroll.OfferBoxesList)
                    {
                        offerBox.Selected.Value = false;
                    }
                }
            });
            
            
        }

        /// <summary>
        /// Shrinks the panel over 0.35 s. SetUpdate(true) makes the tween ignore Time.timeScale. On
        /// completion it unpauses, deactivates the parent, restores the scale for the next Show and
        /// switches off the root canvas. The gift tutorial is shown only when the dino quest
        /// tutorial step is None.
        /// </summary>
        public void Hide()
        {
            MenuSound.BagClose();
            
            OfferPanel.DOScale(Vector3.zero, 0.35f).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(() =>
            {
                MApplication.pause = false;
                transform.parent.gameObject.SetActive(false);
                OfferPanel.localScale = Vector3.one;
                CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
                if(MyPlayer.instance.tutorial.DinoQuestTutorialStep == DinoQuestTutorialStep.None)
                    SceneTutorial.instance.tutorialController.ShowGiftTutorial();
            });
        }

        /// <summary>
        /// Uses the same filters as UpdateOfferScroll. For a valid name it changes OfferIndex, adds
        /// the current SelectedOffer to LookedOffers and re-checks offers. SelectedOffer itself is
        /// not assigned here.
        /// </summary>
        public void UpdateSelectedOffer(string offerName)
        {
            if (offerName != "noads" && !string.IsNullOrEmpty(offerName) && offerName != "first_purchase_02")
                if (string.IsNullOrEmpty(PlayerPrefs.GetString(offerName)))
                {
                    OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
                    OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
                    OfferChecker.Instance.CheckOffers();
                }
        }

        /// <summary>
        /// Moves OfferIndex forward, adds SelectedOffer.Value to LookedOffers and re-checks offers.
        /// No bounds are checked here.
        /// </summary>
        public void BtnNextClick()
        {
            OfferChecker.Instance.OfferIndex.Value++;
            OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
            OfferChecker.Instance.CheckOffers();
        }

        /// <summary>
        /// Same as BtnNextClick, moving OfferIndex back by one.
        /// </summary>
        public void BtnPrevClick()
        {
            OfferChecker.Instance.OfferIndex.Value--;
            OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
            OfferChecker.Instance.CheckOffers();
        }


        /// <summary>
        /// Returns the position of the first presented offer with this name, 0 if none matches, and
        /// 1 if PresentedOffers is null. Callers use the result directly to index PresentedOffers.
        /// </summary>
        public int GetOfferIndex(string offerName)
        {
            if (OfferChecker.Instance.PresentedOffers == null)
                return 1;
            var offer = OfferChecker.Instance.PresentedOffers.ToList().Find(x => x.Name == offerName);
            if (offer == null)
                return 0;
            return OfferChecker.Instance.PresentedOffers.ToList().IndexOf(offer);
        }

        #endregion

        #region OnAppliactionQuit

        /// <summary>
        /// Stops the timer subscriptions held in _disposables and _timerDispose when the
        /// application exits.
        /// </summary>
        void OnApplicationQuit()
        {
            _disposables.Clear();
            _timerDispose.Clear();
        }

        /// <summary>
        /// Clears the same subscriptions as OnApplicationQuit, then unsubscribes itself. It
        /// therefore runs for one scene unload per subscription made in Awake.
        /// </summary>
        private void ClearDisposables(Scene CurrentScene)
        {
            _disposables.Clear();
            _timerDispose.Clear();

            SceneManager.sceneUnloaded -= ClearDisposables;
        }

        #endregion
    }
}
