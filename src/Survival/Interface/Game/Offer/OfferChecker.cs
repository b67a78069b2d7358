/*
 * Decides which shop offers the player sees and keeps their state between sessions. LoadOffers
 * copies the stored lists from ParseObjects.instance.CurrentUserOffers into this component.
 * CheckOffers runs from MenuInit and Init, then every second after Init. Each run activates
 * eligible cached timed offers and subscriptions, picks one weighted-random auto offer per due
 * collection, drops active timed and auto offers that ended, ran out of stock or ad views, or were
 * bought, and rebuilds the sorted PresentedOffers list that OfferPanel scrolls through. Purchases
 * go through CheckBuyOffer, rewards through GetGoodsCollections and the card-interval helpers, and
 * SaveAllOffers writes every list back as a new CurrentUserOffers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Survival.Obritra;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// Unity component whose lists and reactive properties are created only in Init or MenuInit, so
    /// one of them must run before any other public method is used. Offers are matched by Name
    /// throughout, not by reference.
    /// </summary>
    public class OfferChecker : MonoBehaviour
    {
        /// <summary>
        /// True while at least one active timed offer, auto offer or subscription has a name
        /// missing from LookedOffers. Init binds it to the pulsing indicator.
        /// </summary>
        private BoolReactiveProperty _notLookedOffers;
        /// <summary>
        /// Recomputed on each CheckOffers from whether any auto or timed offer is active, then
        /// forced false when nothing is left to present. Init binds it to the offer button's active
        /// state.
        /// </summary>
        public BoolReactiveProperty HasOffers;

        public GameObject OfferButtonObject;
        public GameObject OfferIndicatorObject;

        public Sprite BoxWithoutCheckSprite;
        public Sprite BoxWithCheckSprite;

        /// <summary>
        /// First launch time in network UTC, stored with the user's offers. Each offer's AfterStart
        /// delay and the global AfterStart delay are counted from it.
        /// </summary>
        [HideInInspector] public DateTime FirstTimeLaunch;

        /// <summary>
        /// Current* lists hold the offers active right now. The Cached* lists below hold the full
        /// candidate pool they are drawn from.
        /// </summary>
        [HideInInspector] public List<TimedOffer> CurrentTimedOffers;
        [HideInInspector] public List<Subscription> CurrentSubscriptions;

        [HideInInspector] public List<TimedOffer> CachedTimedOffers;
        [HideInInspector] public List<Subscription> CachedSubscriptions;

        /// <summary>
        /// Holds at most one entry per offer name (CheckBuyOffer checks before adding). It is
        /// reactive so that additions can schedule chained offers.
        /// </summary>
        [HideInInspector] public ReactiveCollection<Offer> BuyedOffers;
        [HideInInspector] public List<Offer> LookedOffers;

        /// <summary>
        /// Holds at most one active offer per collection, because AutoOfferFire removes the
        /// collection's previous active offer before adding a new one.
        /// </summary>
        [HideInInspector] public List<AutoOffer> ActiveAutoOffers;
        [HideInInspector] public List<IndividualOffersCollection> CachedAutoOfferLists;

        /// <summary>
        /// Read by the OneVision checks: an offer named here is not offered again when OneVision is
        /// set.
        /// </summary>
        [HideInInspector] public List<Offer> ExpiredOffers;

        public PanelOfferBuy OfferPanel;
        /// <summary>
        /// Set by Init or MenuInit. Several methods reach state through it rather than through
        /// this.
        /// </summary>
        public static OfferChecker Instance;
        /// <summary>
        /// Index into PresentedOffers. After Init, changing it moves SelectedOffer, the highlighted
        /// box and the scroll position.
        /// </summary>
        public IntReactiveProperty OfferIndex;
        public ReactiveProperty<Offer> SelectedOffer;
        public ReactiveCollection<Offer> PresentedOffers;

        /// <summary>
        /// Card interval number of the selected offer: 0 while the offer is not bought, otherwise
        /// the 1-based interval reached so far.
        /// </summary>
        [HideInInspector] public IntReactiveProperty CardIntervalNum = new IntReactiveProperty();

        /// <summary>
        /// Holds the one-second CheckOffers timer so OnApplicationQuit can stop it.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// Equality by Name only, used with Contains, Except, Intersect and Union across the offer
        /// lists. Two nulls count as unequal, and a null offer or null name hashes to 0.
        /// </summary>
        public class OfferNameComparer : IEqualityComparer<Offer>
        {
            public bool Equals(Offer x, Offer y)
            {
                return x != null && y != null && x.Name == y.Name;
            }

            public int GetHashCode(Offer offer)
            {
                return offer == null
                    ? 0
                    : (offer.Name == null ? 0 : offer.Name.GetHashCode());
            }
        }

        /// <summary>
        /// Same Name-only rule as OfferNameComparer, typed for TimedOffer so it can be used with
        /// the timed offer lists.
        /// </summary>
        public class TimedOfferNameComparer : IEqualityComparer<TimedOffer>
        {
            public bool Equals(TimedOffer x, TimedOffer y)
            {
                return x != null && y != null && x.Name == y.Name;
            }

            public int GetHashCode(TimedOffer offer)
            {
                return offer == null
                    ? 0
                    : (offer.Name == null ? 0 : offer.Name.GetHashCode());
            }
        }

        /// <summary>
        /// Same Name-only rule, typed for the subscription lists.
        /// </summary>
        public class SubscriptionNameComparer : IEqualityComparer<Subscription>
        {
            public bool Equals(Subscription x, Subscription y)
            {
                return x != null && y != null && x.Name == y.Name;
            }

            public int GetHashCode(Subscription offer)
            {
                return offer == null
                    ? 0
                    : (offer.Name == null ? 0 : offer.Name.GetHashCode());
            }
        }

        /// <summary>
        /// Same Name-only rule, typed for auto offers. It also decides which collection an auto
        /// offer belongs to.
        /// </summary>
        public class AutoOfferNameComparer : IEqualityComparer<AutoOffer>
        {
            public bool Equals(AutoOffer x, AutoOffer y)
            {
                return x != null && y != null && x.Name == y.Name;
            }

            public int GetHashCode(AutoOffer offer)
            {
                return offer == null
                    ? 0
                    : (offer.Name == null ? 0 : offer.Name.GetHashCode());
            }
        }

        /// <summary>
        /// Same Name-only rule for the scroll's OfferModel entries.
        /// </summary>
        public class OfferModelComparer : IEqualityComparer<OfferScroll.OfferModel>
        {
            public bool Equals(OfferScroll.OfferModel x, OfferScroll.OfferModel y)
            {
                return x != null && y != null && x.Name == y.Name;
            }

            public int GetHashCode(OfferScroll.OfferModel offer)
            {
                return offer == null
                    ? 0
                    : (offer.Name == null ? 0 : offer.Name.GetHashCode());
            }
        }

        /// <summary>
        /// Orders offers for display. Offers with a Sort value come first, in ascending order.
        /// Offers without one go last, with AutoOffer ahead of TimedOffer.
        /// </summary>
        public class OfferSortComparer : IComparer<Offer>
        {
            public int Compare(Offer x, Offer y)
            {
                // x has no Sort value: it goes after any y that has one.
                if (x.Sort == null)
                {
                    if (y.Sort != null)
                    {
                        return 1;
                    }

                    // Both unsorted: an AutoOffer ranks before a TimedOffer, and every other
                    // pairing ties.
                    AutoOffer xIsAuto;
                    TimedOffer yIsTimed;
                    if (CastHelper.Cast(x, out xIsAuto) && CastHelper.Cast(y, out yIsTimed))
                    {
                        return -1;
                    }

                    TimedOffer xIsTimed;
                    AutoOffer yIsAuto;
                    if (CastHelper.Cast(x, out xIsTimed) && CastHelper.Cast(y, out yIsAuto))
                    {
                        return 1;
                    }

                    return 0;
                }
                else
                {
                    // x is sorted and y is not, so x goes first. Otherwise the two Sort values
                    // compare ascending, e.g. 2 before 5.
                    if (y.Sort == null)
                        return -1;

                    if (x.Sort.Value == y.Sort.Value)
                        return 0;

                    if (x.Sort.Value < y.Sort.Value)
                        return -1;

                    if (x.Sort.Value > y.Sort.Value)
                        return 1;

                    return 0;
                }
            }
        }

        /// <summary>
        /// All three must hold. For example, with FirstTimeLaunch 10:00 and AfterStart 3600, the
        /// offer cannot show before 11:00 even if StartTime has passed, and it stops once time
        /// passes EndTime.
        /// </summary>
        public bool StartEndTimesCheck(Offer offer, DateTime time)
        {
            return time >= FirstTimeLaunch.Add(TimeSpan.FromSeconds(offer.TimeParams.AfterStart)) &&
                   time >= offer.TimeParams.StartTime && offer.TimeParams.EndTime >= time;
        }

        /// <summary>
        /// Tells whether the offer still has anything limited left to give. Entries with an InStock
        /// limit are compared with what the player holds. The first entry still available returns
        /// true. If every limited entry is exhausted the result is false. No ValuableRewards, or no
        /// limited entries at all, gives true.
        /// </summary>
        public bool InstockCheck(Offer offer)
        {
            if (offer.ValuableRewards == null)
            {
                return true;
            }

            var outOfStock = false;
            if (offer.ValuableRewards.Items != null)
            {
                for (var i = 0; i < offer.ValuableRewards.Items.Length; i++)
                {
                    var money = offer.ValuableRewards.Items[i];

                    // An entry without InStock is unlimited and does not affect the result.
                    if (money.InStock == null)
                        continue;

                    var itemCount = MyPlayer.instance.items.GetItemCountByTemplateId(money.name);
                    // Available while the player holds fewer than the limit. For example, InStock
                    // 3 with 2 held returns true, and with 3 held it marks the entry exhausted.
                    if (money.InStock > itemCount)
                    {
                        return true;
                    }

                    outOfStock = true;
                }
            }

            if (offer.ValuableRewards.Money != null)
            {
                for (var i = 0; i < offer.ValuableRewards.Money.Length; i++)
                {
                    var money = offer.ValuableRewards.Money[i];

                    if (money.InStock == null)
                        continue;

                    // Only GOLD and CRYSTAL_EGG are compared with the balance. A limited money
                    // entry with any other name leaves outOfStock unchanged.
                    switch (money.name)
                    {
                        case "GOLD":
                            if (money.InStock > Balance.golds)
                            {
                                return true;
                            }

                            outOfStock = true;
                            break;
                        case "CRYSTAL_EGG":
                            if (money.InStock > Balance.crystalEgg)
                            {
                                return true;
                            }

                            outOfStock = true;
                            break;
                    }
                }
            }

            if (offer.ValuableRewards.Pet != null)
            {
                for (var i = 0; i < offer.ValuableRewards.Pet.Length; i++)
                {
                    var money = offer.ValuableRewards.Pet[i];

                    if (money.InStock == null)
                        continue;

                    var isPetTamed = MyPlayer.instance.petCollection.isTame(money.name);
                    // A pet entry counts as available only while its limit is positive and the pet
                    // is not yet tamed.
                    if (money.InStock > 0 && !isPetTamed)
                    {
                        return true;
                    }

                    outOfStock = true;
                }
            }

            // Reached only when no limited entry was available, so this is false if any limited
            // entry was seen and true if none was.
            return !outOfStock;
        }

        /// <summary>
        /// Returns the later of two ends: the offer's own end and, once bought, its card's end. For
        /// example, an offer with Duration 3600 started at 10:00 ends at 11:00. If it was bought
        /// with a 7-interval card of 86400 seconds starting 10:30, the card end 7 days later wins.
        /// </summary>
        public DateTime EndTime(Offer offer, DateTime time)
        {
            DateTime cardDuration;
            // A card extends the end only after purchase. Otherwise MinValue makes the offer end
            // alone decide.
            if (BuyedOffers.Contains(offer, new OfferNameComparer()) && offer.Card != null)
            {
                if (offer.Card.Quantity != null)
                {
                    // A card with Quantity runs Quantity intervals from CardStart. A card without
                    // Quantity ends with the offer window.
                    cardDuration = offer.Card.CardStart.AddSeconds(offer.Card.IntervalDuration * offer.Card.Quantity.Value);
                }
                else
                {
                    cardDuration = offer.TimeParams.EndTime;
                }
            }
            else
            {
                cardDuration = DateTime.MinValue;
            }

            DateTime duration;
            if (offer.TimeParams.Duration == null)
            {
                duration = offer.TimeParams.EndTime;
            }
            else
            {
                // A Duration near zero means no time limit, represented by a year-3000 date.
                // Otherwise the duration counts from ActualStartTime, set when the offer was
                // activated.
                duration = offer.TimeParams.Duration.Value < float.Epsilon
                    ? new DateTime(3000, 1, 1)
                    : offer.TimeParams.ActualStartTime.AddSeconds(offer.TimeParams.Duration.Value);
            }

            return duration > cardDuration ? duration : cardDuration;
        }

        /// <summary>
        /// Time left until the start of the selected offer's current card interval.
        /// CheckCardInterval refreshes CardIntervalNum first, and the interval length is read from
        /// SelectedOffer. For example, CardStart 10:00, IntervalDuration 3600 and interval 2 give
        /// 12:00 minus time.
        /// </summary>
        public TimeSpan EndInterval(Offer offer, DateTime time)
        {
            CheckCardInterval();

            var intervalStart = offer.Card.Quantity != null
                ? offer.Card.CardStart.AddSeconds(SelectedOffer.Value.Card.IntervalDuration * CardIntervalNum.Value)
                : offer.TimeParams.StartTime.AddSeconds(
                    SelectedOffer.Value.Card.IntervalDuration * CardIntervalNum.Value);

            return intervalStart - time;
        }

        /// <summary>
        /// Negative once EndTime has passed. DurationCheck relies on this.
        /// </summary>
        public TimeSpan LeftDuration(Offer offer, DateTime time)
        {
            return EndTime(offer, time) - time;
        }

        /// <summary>
        /// Offers with a Duration count from the moment they were activated, and the others from
        /// their configured StartTime.
        /// </summary>
        public DateTime StartTime(Offer offer)
        {
            return offer.TimeParams.Duration == null
                ? offer.TimeParams.StartTime
                : offer.TimeParams.ActualStartTime;
        }

        public TimeSpan AfterStartTime(Offer offer, DateTime time)
        {
            var startTime = StartTime(offer);
            return time - startTime;
        }

        /// <summary>
        /// True while the offer has started and not yet ended.
        /// </summary>
        public bool DurationCheck(Offer offer, DateTime time)
        {
            if (AfterStartTime(offer, time) >= TimeSpan.Zero && LeftDuration(offer, time) > TimeSpan.Zero)
                return true;
            // An out-of-window offer with an ad count still consumes a view and restarts the ad
            // delay through AdsPropertyDelayCountSets.
            if (offer.AdsProperty != null && offer.AdsProperty.Count > 0f)
            {
                AdsPropertyDelayCountSets(offer);
            }

            return false;
        }

        public bool OneBuyCheck(Offer offer)
        {
            return offer.OneBuy;
        }

        public bool NoAdsCheck(Offer offer)
        {
            return offer.IsNoAds;
        }

        public bool OneVisionCheck(Offer offer)
        {
            return offer.OneVision;
        }

        /// <summary>
        /// True when at least one SimpleRewards array is present and non-empty.
        /// </summary>
        public bool SimpleRewardCheck(Offer offer)
        {
            if (offer.SimpleRewards != null)
            {
                if ((offer.SimpleRewards.Items != null && offer.SimpleRewards.Items.Length != 0) ||
                    (offer.SimpleRewards.Money != null && offer.SimpleRewards.Money.Length != 0) ||
                    (offer.SimpleRewards.Pet != null && offer.SimpleRewards.Pet.Length != 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks in order: already active, bought while OneBuy, noAds owned while IsNoAds, already
        /// seen while OneVision, or out of stock. Any of these rejects the offer before its timing
        /// is checked.
        /// </summary>
        public bool TimedOfferFire(TimedOffer timedOffer, DateTime time)
        {
            if (CurrentTimedOffers.Contains(timedOffer, new TimedOfferNameComparer()))
            {
                return false;
            }

            if (timedOffer.OneBuy && BuyedOffers.Contains(timedOffer, new OfferNameComparer()))
            {
                return false;
            }

            if (timedOffer.IsNoAds && Balance.noAds)
            {
                return false;
            }

            if (timedOffer.OneVision && ExpiredOffers.Contains(timedOffer, new OfferNameComparer()))
            {
                return false;
            }

            if (!InstockCheck(timedOffer))
            {
                return false;
            }

            // A chained offer ignores its start and end window. It fires only after the offer
            // named by ChainName has been bought and CurrentChainTime, set by CheckChain, has
            // passed.
            if (timedOffer.ChainParams != null && timedOffer.ChainParams.ChainName != string.Empty)
            {
                return BuyedOffers.AsEnumerable()
                        .Where(q => q.Name == timedOffer.ChainParams.ChainName).ToList().Any() &&
                       time > timedOffer.ChainParams.CurrentChainTime;
            }

            return StartEndTimesCheck(timedOffer, time);
        }

        /// <summary>
        /// Schedules every cached timed offer that chains from the given bought offer, setting
        /// CurrentChainTime to now plus the chain delay.
        /// </summary>
        private void CheckChain(DateTime now, Offer offer)
        {
            foreach (var t in CachedTimedOffers.AsEnumerable().Where(q =>
                q.ChainParams != null && q.ChainParams.ChainName == offer.Name).ToList())
            {
                // A TimeMax of zero means a fixed delay. For example, TimeMin 60 and TimeMax 0
                // schedule the chained offer exactly 60 seconds after purchase. Otherwise the
                // delay is drawn between TimeMin and TimeMax.
                var chainTime = Math.Abs(t.ChainParams.TimeMax) < float.Epsilon
                    ? t.ChainParams.TimeMin
                    : UnityEngine.Random.Range(t.ChainParams.TimeMin, t.ChainParams.TimeMax);

                t.ChainParams.CurrentChainTime = now.AddSeconds(chainTime);
            }
        }

        /// <summary>
        /// Moves each cached timed offer that passes TimedOfferFire into CurrentTimedOffers. Offers
        /// already present are rejected by TimedOfferFire, so none is added twice.
        /// </summary>
        private void TimedOfferCheck()
        {
            var now = MyNetworkTime.Instance.GetTimeUTC();
            foreach (var timedOffer in CachedTimedOffers)
            {
                if (!TimedOfferFire(timedOffer, now))
                {
                    continue;
                }

                // Stamping the activation time makes Duration-based offers count their lifetime
                // from now.
                timedOffer.TimeParams.ActualStartTime = now;
                timedOffer.ActiveNow = true;
                CurrentTimedOffers.Add(timedOffer);
            }
        }

        /// <summary>
        /// Rejects an auto offer that is a no-ads offer while noAds is owned, bought while OneBuy,
        /// already seen while OneVision, already active, paid in REAL currency, or out of stock. A
        /// remaining offer passes once the global AfterStart delay since first launch has elapsed,
        /// or while its own StartEndTimesCheck holds.
        /// </summary>
        public bool AutoOfferConditionsCheck(AutoOffer offer, DateTime time)
        {
            return !((Balance.noAds && offer.IsNoAds) ||
                     (offer.OneBuy && BuyedOffers.Contains(offer, new OfferNameComparer())) ||
                     (offer.OneVision && ExpiredOffers.Contains(offer, new OfferNameComparer())) ||
                     (ActiveAutoOffers.Contains(offer, new AutoOfferNameComparer()) ||
                      offer.Currency == Currency.REAL ||
                      !InstockCheck(offer)))
                   && (time >= FirstTimeLaunch.AddSeconds(ParseObjects.instance.Offers.AfterStart) ||
                       StartEndTimesCheck(offer, time));
        }

        /// <summary>
        /// Picks at most one new active offer for a collection once NextStart is reached. It
        /// replaces the collection's previous active offer and schedules the next pick.
        /// </summary>
        public void AutoOfferFire(IndividualOffersCollection collection, DateTime time)
        {
            // A collection is not considered again until its NextStart.
            if (time < collection.NextStart)
            {
                return;
            }

            var weightSum = 0f;

            var weightsList = new List<float>();
            var checkedOffers = new List<AutoOffer>();
            // Builds running weight totals over the eligible offers. For example, weights 2, 3 and
            // 5 give the list 2, 5, 10 with weightSum 10.
            foreach (var autoOffer in collection.IndividualAutoOffers)
            {
                if (!AutoOfferConditionsCheck(autoOffer, time))
                    continue;

                var newWeightSum = weightSum + autoOffer.Weight;
                checkedOffers.Add(autoOffer);
                weightsList.Add(newWeightSum);
                weightSum = newWeightSum;
            }

            // Eligibility was checked while the old offer was still in ActiveAutoOffers, so the
            // offer being replaced cannot be picked again in this same round.
            var activeOffersFromCollection = collection.IndividualAutoOffers
                .Intersect(ActiveAutoOffers, new AutoOfferNameComparer()).ToList();
            if (activeOffersFromCollection.Any())
            {
                var activeOffer = activeOffersFromCollection.First();
                activeOffer.ActiveNow = false;
                ActiveAutoOffers.Remove(activeOffer);
            }

            var target = UnityEngine.Random.Range(0.0f, weightSum);

            // With no eligible offer, the previous active offer is still removed and NextStart is
            // left unchanged, so the collection tries again on the next tick.
            if (weightsList.Count < 1)
                return;

            // Finds the first running total not below the target. For example, target 6 with
            // totals 2, 5, 10 passes 2 and 5 and selects the third offer. Since the target never
            // exceeds the last total, the index stays in range.
            var i = 0;
            while (target > weightsList[i])
                i++;

            checkedOffers[i].ActiveNow = true;
            checkedOffers[i].TimeParams.ActualStartTime = MyNetworkTime.Instance.GetTimeUTC();

            // A DownTimeMax near zero means a fixed pause of DownTimeMin seconds. Otherwise the
            // pause is drawn between the two.
            var downTime = collection.DownTimeMax < float.Epsilon
                ? collection.DownTimeMin
                : UnityEngine.Random.Range(collection.DownTimeMin, collection.DownTimeMax);

            // An offer without Duration holds the collection until its EndTime, with no pause
            // added. Otherwise the next pick waits until activation plus Duration plus the pause.
            // For example, 3600 plus 600 gives 70 minutes.
            if (checkedOffers[i].TimeParams.Duration == null)
                collection.NextStart = checkedOffers[i].TimeParams.EndTime;
            else
            {
                collection.NextStart = checkedOffers[i].TimeParams.ActualStartTime
                    .AddSeconds(checkedOffers[i].TimeParams.Duration.Value).AddSeconds(downTime);
            }

            ActiveAutoOffers.Add(checkedOffers[i]);
        }

        /// <summary>
        /// Gives every cached collection a chance to fire, all with the same timestamp.
        /// </summary>
        private void AutoOfferCheck()
        {
            var now = MyNetworkTime.Instance.GetTimeUTC();
            foreach (var offerCollection in CachedAutoOfferLists)
            {
                AutoOfferFire(offerCollection, now);
            }
        }

        /// <summary>
        /// Same checks as TimedOfferFire except OneBuy and OneVision: already active, noAds owned
        /// while IsNoAds, and out of stock. After that come the chain rule and the time window.
        /// </summary>
        public bool SubscriptionFire(Subscription subscription, DateTime time)
        {
            if (CurrentSubscriptions.Contains(subscription, new SubscriptionNameComparer()))
            {
                return false;
            }

            if (subscription.IsNoAds && Balance.noAds)
            {
                return false;
            }

            if (!InstockCheck(subscription))
            {
                return false;
            }

            if (subscription.ChainParams != null && subscription.ChainParams.ChainName != string.Empty)
            {
                return BuyedOffers.AsEnumerable()
                        .Where(q => q.Name == subscription.ChainParams.ChainName).ToList().Any() &&
                       time > subscription.ChainParams.CurrentChainTime;
            }

            return StartEndTimesCheck(subscription, time);
        }

        /// <summary>
        /// Activates eligible subscriptions and stamps their start time. CheckOffers does not pass
        /// CurrentSubscriptions to CheckRemoveOffers.
        /// </summary>
        private void SubscriptionsCheck()
        {
            var now = MyNetworkTime.Instance.GetTimeUTC();
            foreach (var subscription in CachedSubscriptions)
            {
                if (!SubscriptionFire(subscription, now))
                {
                    continue;
                }

                subscription.TimeParams.ActualStartTime = now;
                subscription.ActiveNow = true;
                CurrentSubscriptions.Add(subscription);
            }
        }

        /// <summary>
        /// Records the interval as claimed. ClaimButtonStateCheck reads it to lock the button.
        /// Claiming the same number twice adds a second entry.
        /// </summary>
        public void ClaimCard(Offer offer, int number)
        {
            offer.Card.ClaimedIntervals.Add(number);
        }

        /// <summary>
        /// Collects the card's rewards for interval number. If that interval has none, it steps
        /// down to the nearest lower interval that has some, stopping at interval 1. For example,
        /// with number 3 and nothing tagged for 3, interval 2 is tried, then 1. Number 0 or 1 is
        /// checked alone.
        /// </summary>
        public void CheckCard(Offer offer, int number, out ShopTemplateActionsItems[] items,
            out ShopTemplateActionsMoney[] moneys, out ShopTemplateActionsPet[] pets)
        {
            while (true)
            {
                if (offer.Card.Items == null)
                    items = new ShopTemplateActionsItems[] { };
                else
                    items = offer.Card.Items.AsEnumerable().Where(q => q.IntervalNumber == number).ToArray();

                if (offer.Card.Money == null)
                    moneys = new ShopTemplateActionsMoney[] { };
                else
                    moneys = offer.Card.Money.AsEnumerable().Where(q => q.IntervalNumber == number).ToArray();

                if (offer.Card.Pet == null)
                    pets = new ShopTemplateActionsPet[] { };
                else
                    pets = offer.Card.Pet.AsEnumerable().Where(q => q.IntervalNumber == number).ToArray();

                // Stops when the decremented number reaches 0, which happens right after interval
                // 1, or when the interval just read was non-empty.
                if (--number > 0)
                {
                    if (items.Length != 0 || moneys.Length != 0 || pets.Length != 0)
                        break;
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Card intervals count from purchase when the card has a Quantity, and from the offer's
        /// StartTime otherwise.
        /// </summary>
        public DateTime CardStartTime(Offer offer)
        {
            return offer.Card.Quantity == null
                ? offer.TimeParams.StartTime
                : offer.Card.CardStart;
        }

        public TimeSpan CardAfterStartTime(Offer offer, DateTime time)
        {
            var startTime = CardStartTime(offer);
            return time - startTime;
        }

        /// <summary>
        /// Smallest 1-based interval whose end is not before the elapsed time. For example, with
        /// IntervalDuration 3600, 2.5 hours elapsed gives 3 and zero elapsed gives 1.
        /// </summary>
        public int GetInterval()
        {
            var time = CardAfterStartTime(SelectedOffer.Value, MyNetworkTime.Instance.GetTimeUTC());

            var num = 1;
            while (TimeSpan.FromSeconds(SelectedOffer.Value.Card.IntervalDuration * num) < time)
                ++num;

            return num;
        }

        /// <summary>
        /// Throws when the selected offer has no card. Callers such as ClaimButtonStateCheck check
        /// Card first.
        /// </summary>
        public void CheckCardInterval()
        {
            if (SelectedOffer.Value.Card == null)
            {
                throw new Exception("There is no Card!");
            }

            if (!BuyedOffers.Contains(SelectedOffer.Value, new OfferNameComparer()))
            {
                // After Init, any change to CardIntervalNum re-renders the selected offer through
                // its subscription.
                CardIntervalNum.Value = 0;
                return;
            }

            CardIntervalNum.Value = GetInterval();
        }

        /// <summary>
        /// Delays the next pick of an auto offer's collection by a fresh pause from now. Only the
        /// first collection containing the offer by name is reset. Offers that are not AutoOffer
        /// are ignored.
        /// </summary>
        private void ResetAutoOfferList(Offer offer)
        {
            AutoOffer autoOff;
            if (!CastHelper.Cast(offer, out autoOff))
            {
                return;
            }

            var auto = CachedAutoOfferLists
                .Where(q =>
                    q.IndividualAutoOffers.Contains(autoOff, new AutoOfferNameComparer())).ToList();

            if (auto.Any())
            {
                var downTime = auto[0].DownTimeMax < float.Epsilon
                    ? auto[0].DownTimeMin
                    : UnityEngine.Random.Range(auto[0].DownTimeMin, auto[0].DownTimeMax);
                auto[0].NextStart = MyNetworkTime.Instance.GetTimeUTC().AddSeconds(downTime);
            }
        }

        /// <summary>
        /// Records a purchase. Any offer that is not a TimedOffer resets its auto collection's
        /// pause. A bought auto offer loses its activation time. The offer is added to BuyedOffers
        /// once by name, its card restarts, and everything is saved.
        /// </summary>
        public void CheckBuyOffer(Offer buyedOffer)
        {
            TimedOffer timed;
            if (!CastHelper.Cast(buyedOffer, out timed))
            {
                ResetAutoOfferList(buyedOffer);
                
                AutoOffer princeAuto;
                if (CastHelper.Cast(buyedOffer, out princeAuto))
                {
                    // With ActualStartTime at MinValue, a Duration-based offer's own end lies far
                    // in the past. DurationCheck then drops it on the next tick unless a bought
                    // card ends later.
                    princeAuto.TimeParams.ActualStartTime = DateTime.MinValue;
                }
            }
            // The add fires BuyedOffers' ObserveAdd subscribers, which schedule any offers chained
            // from this one.
            if (!BuyedOffers.Contains(buyedOffer, new OfferNameComparer()))
            {
                BuyedOffers.Add(buyedOffer);
            }

            if (buyedOffer.Card != null)
            {
                // Every purchase of a card offer restarts its interval count from now.
                buyedOffer.Card.CardStart = MyNetworkTime.Instance.GetTimeUTC();
            }

            SaveAllOffers();
        }

        /// <summary>
        /// True when the selected offer has at least one simple reward entry across items, money
        /// and pets.
        /// </summary>
        private bool CheckBuySimple()
        {
            return Instance.SelectedOffer.Value != null && Instance.SelectedOffer.Value.SimpleRewards != null
                && (Instance.SelectedOffer.Value.SimpleRewards.Items == null ? 0 : Instance.SelectedOffer.Value.SimpleRewards.Items.Length)
                + (Instance.SelectedOffer.Value.SimpleRewards.Money == null ? 0 : Instance.SelectedOffer.Value.SimpleRewards.Money.Length)
                + (Instance.SelectedOffer.Value.SimpleRewards.Pet == null ? 0 : Instance.SelectedOffer.Value.SimpleRewards.Pet.Length) > 0;
        }

        /// <summary>
        /// Entries without a Weight are always returned. From the weighted ones, one index is drawn
        /// against running totals and that position of actions is added. Null input gives an empty
        /// array.
        /// </summary>
        private T[] RandomReward<T>(T[] actions)
            where T : ShopTemplateAction
        {
            List<T> randomAll = new List<T>();

            if (actions == null)
            {
                return randomAll.ToArray();
            }

            float weightSum = 0f;
            List<float> weightsList = new List<float>();
            foreach (var v in actions)
            {
                // Unweighted entries skip the running total.
                if (v.Weight == null)
                {
                    randomAll.Add(v);
                    continue;
                }

                float newWeightSum = weightSum + v.Weight.Value;
                weightsList.Add(newWeightSum);
                weightSum = newWeightSum;
            }

            if (weightsList.Count > 0)
            {
                // For example, weights 1, 1 and 2 give totals 1, 2, 4. A target of 1.5 stops at
                // index 1 and adds actions[1].
                float target = UnityEngine.Random.Range(0, weightSum);
                int index = 0;
                while (target > weightsList[index])
                    index++;

                randomAll.Add(actions[index]);
            }

            return randomAll.ToArray();
        }

        /// <summary>
        /// Fills the three reward arrays for a purchase or an ad view. A card offer gives its
        /// interval 0 rewards, or if there are none, the current interval's, and claims the
        /// interval used. Other offers draw from the selected offer's simple rewards when it has
        /// any, and from its valuable rewards otherwise.
        /// </summary>
        public void GetGoodsCollections(Offer offer, out ShopTemplateActionsItems[] items,
            out ShopTemplateActionsMoney[] moneys, out ShopTemplateActionsPet[] pets)
        {
            Debug.Log(offer.Name);
            if (offer.Card != null)
            {
                // With number 0, CheckCard reads interval 0 only. This is treated as the card's
                // immediate reward and is claimed even when empty.
                Instance.CheckCard(offer, 0, out items, out moneys, out pets);
                Instance.ClaimCard(offer, 0);

                if (!items.Any() && !moneys.Any() && !pets.Any())
                {
                    // No immediate reward, so the interval reached by elapsed time is used,
                    // stepping down to the nearest interval with rewards.
                    var number = Instance.GetInterval();
                    Instance.CheckCard(offer, number, out items, out moneys, out pets);
                    Instance.ClaimCard(offer, number);
                }
            }
            else
            {
                // The non-card branch reads SelectedOffer rather than the offer argument.
                if (CheckBuySimple())
                {
                    var tempItemsList = Instance.SelectedOffer.Value.SimpleRewards.Items == null 
                        ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(Instance.SelectedOffer.Value.SimpleRewards.Items);
                    var tempMoneyList = Instance.SelectedOffer.Value.SimpleRewards.Money == null 
                        ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(Instance.SelectedOffer.Value.SimpleRewards.Money);
                    var tempPetsList = Instance.SelectedOffer.Value.SimpleRewards.Pet == null 
                        ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(Instance.SelectedOffer.Value.SimpleRewards.Pet);
                    // The three lists are merged into one pool so RandomReward sees every entry at
                    // once. Union drops repeated references.
                    var randomAll = RandomReward(tempItemsList.Union(tempMoneyList).Union(tempPetsList).ToArray());
                    ShopTemplateAction[] arr = randomAll;
                    var buyList = new List<ShopTemplateActionsPet>();
                    var itemstempCollection = new List<ShopTemplateActionsItems>();
                    var moneysCollection = new List<ShopTemplateActionsMoney>();
                    // An entry matching more than one type test is added to each matching list.
                    foreach (var o in arr)
                    {
                        if (o is ShopTemplateActionsItems)
                        {
                            itemstempCollection.Add(o as ShopTemplateActionsItems);
                        }

                        if (o is ShopTemplateActionsMoney)
                        {
                            moneysCollection.Add(o as ShopTemplateActionsMoney);
                        }

                        if (o is ShopTemplateActionsPet)
                        {
                            buyList.Add(o as ShopTemplateActionsPet);
                        }
                    }

                    items = itemstempCollection.ToArray();
                    moneys = moneysCollection.ToArray();
                    pets = buyList.ToArray();
                }
                else
                {                
                    // No simple rewards, so the valuable rewards are used the same way, split by
                    // type with OfType.
                    var tempItemsList = Instance.SelectedOffer.Value.ValuableRewards.Items == null 
                        ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(Instance.SelectedOffer.Value.ValuableRewards.Items);
                    var tempMoneyList = Instance.SelectedOffer.Value.ValuableRewards.Money == null 
                        ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(Instance.SelectedOffer.Value.ValuableRewards.Money);
                    var tempPetsList = Instance.SelectedOffer.Value.ValuableRewards.Pet == null 
                        ? new List<ShopTemplateAction>() : new List<ShopTemplateAction>(Instance.SelectedOffer.Value.ValuableRewards.Pet);
                    var randomAll = RandomReward(tempItemsList.Union(tempMoneyList).Union(tempPetsList).ToArray());
                    items = randomAll.OfType<ShopTemplateActionsItems>().ToArray();
                    moneys = randomAll.OfType<ShopTemplateActionsMoney>().ToArray();
                    pets = randomAll.OfType<ShopTemplateActionsPet>().ToArray();
                }
            }
        }

        /// <summary>
        /// Grants the reward of an ad-watched offer. It builds the goods, reports the view,
        /// consumes one ad view and restarts the delay, logs spend and use actions when an island
        /// scene exists, then shows the reward panel and refreshes the buy view.
        /// </summary>
        public void OnAdsShow(Offer offer)
        {
            ShopTemplateActionsItems[] items;
            ShopTemplateActionsMoney[] moneys;
            ShopTemplateActionsPet[] pets;
            GetGoodsCollections(offer, out items, out moneys, out pets);
            Analytics.OfferStatistic("ADS", Instance.SelectedOffer.Value.Name);
            Analytics.ShowAds("Offer", Instance.SelectedOffer.Value.Name);
            // Without this step, the ad count and the delay that CheckDelayDuration reads would
            // not advance.
            Instance.AdsPropertyDelayCountSets(Instance.SelectedOffer.Value);
            // The logged actions need the island player's position, so they are skipped when no
            // island scene is loaded.
            if (SceneIsland.instance != null)
            {
                AtomicActionChecker.AddAction(new AtomicSpend()
                {
                    Position = new Coordinate()
                    {
                        X = SceneIsland.instance.player.position.x,
                        Z = SceneIsland.instance.player.position.z
                    },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    From = new ActionEntityWhereFromOffer() { Name = Instance.SelectedOffer.Value.Currency.ToString() },
                    What = new ActionEntityWhatCurrency()
                    {
                        Name = Instance.SelectedOffer.Value.Currency.ToString(),
                        Subtype = Instance.SelectedOffer.Value.Currency,
                        Amount = Instance.SelectedOffer.Value.Cost,
                    },
                });
                AtomicActionChecker.AddAction(new AtomicImplement()
                {
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    Position = new Coordinate()
                    {
                        X = SceneIsland.instance.player.position.x,
                        Z = SceneIsland.instance.player.position.z
                    },
                    What = new ActionEntityWhatOffer()
                    {
                        Amount = 1,
                        Name = Instance.SelectedOffer.Value.Name
                    },
                });
            }
                
            // The reward panel is shown even when all three arrays are empty.
            OfferPanel.RewardPanel.Show(items, moneys, pets, Instance.SelectedOffer.Value.Currency,
                new ActionEntityWhereFromOffer() { Name = Instance.SelectedOffer.Value.Name });
            OfferPanel.UpdateBuyOffer();
        }

        /// <summary>
        /// Merges offers from the current config into the cache by name. Config timed offers and
        /// subscriptions not in the stored user lists are appended, as are config collections the
        /// stored lists lack. Each cached collection then gains any config offers it lacks.
        /// </summary>
        private void AddNewOffersToCache()
        {
            foreach (var offer in ParseObjects.instance.Offers.CommonDateOffers.Except(
                ParseObjects.instance.CurrentUserOffers.CurrentTimedOffers, new TimedOfferNameComparer()))
            {
                CachedTimedOffers.Add(offer);
            }

            foreach (var subscription in ParseObjects.instance.Offers.Subscriptions.Except(
                ParseObjects.instance.CurrentUserOffers.CurrentSubscriptions, new SubscriptionNameComparer()))
            {
                CachedSubscriptions.Add(subscription);
            }

            var exceptResult = ParseObjects.instance.Offers.AutoOfferLists.Except(
                ParseObjects.instance.CurrentUserOffers.CachedAutoOfferLists, new IndividualOffersCollectionComparer());
            foreach (var collection in exceptResult)
            {
                CachedAutoOfferLists.Add(collection);
            }

            // A cached collection that no longer exists in the config is left as it is.
            foreach (var collection in CachedAutoOfferLists)
            {
                var origonalCollection = ParseObjects.instance.Offers[collection.Name];
                if (origonalCollection == null)
                    continue;
                foreach (var offer in origonalCollection.IndividualAutoOffers.Except(collection.IndividualAutoOffers,
                    new AutoOfferNameComparer()))
                {
                    collection.IndividualAutoOffers.Add(offer);
                }
            }
        }

        /// <summary>
        /// Passes each cached offer its config counterpart through UpdateOfferVersion. The active
        /// timed and auto offers are then updated from the refreshed cache, so caches must be
        /// updated first.
        /// </summary>
        private void UpdateOffersInCache()
        {
            foreach (var offer in CachedTimedOffers.Intersect(ParseObjects.instance.Offers.CommonDateOffers,
                new TimedOfferNameComparer()))
            {
                offer.UpdateOfferVersion(
                    ParseObjects.instance.Offers.CommonDateOffers.ToList<TimedOffer>().Find(x => x.Name == offer.Name));
            }

            foreach (var collection in CachedAutoOfferLists)
            {
                var usedCollection = ParseObjects.instance.Offers[collection.Name];
                if (usedCollection == null) continue;
                foreach (var offer in collection.IndividualAutoOffers.Intersect(usedCollection.IndividualAutoOffers, new AutoOfferNameComparer()))
                {
                    offer.UpdateOfferVersion(ParseObjects.instance.Offers[collection.Name].IndividualAutoOffers.Find(x => x.Name == offer.Name));
                }
            }

            // Find returns null when an active timed offer is no longer cached, and that null is
            // what UpdateOfferVersion receives.
            foreach (var offer in CurrentTimedOffers)
            {
                offer.UpdateOfferVersion(CachedTimedOffers.Find(x => x.Name == offer.Name));
            }

            // Flattens every cached collection so an active auto offer can be matched by name
            // whatever collection it came from.
            var tempAutoOffersList = new List<AutoOffer>();
            foreach (var collection in CachedAutoOfferLists)
            {
                tempAutoOffersList.AddRange(collection.IndividualAutoOffers);
            }

            foreach (var offer in ActiveAutoOffers)
            {
                offer.UpdateOfferVersion(tempAutoOffersList.Find(x => x.Name == offer.Name));
            }
        }

        /// <summary>
        /// Fills every working list from the stored user offers, as new lists over the same offer
        /// objects. It records the first launch if none is stored, and merges config changes when
        /// CheckVersion says so.
        /// </summary>
        private void LoadOffers()
        {
            CurrentUserOffers offers = ParseObjects.instance.CurrentUserOffers;

            BuyedOffers = new ReactiveCollection<Offer>(offers.BuyedOffers);
            LookedOffers = new List<Offer>(offers.LookedOffers);

            ActiveAutoOffers = new List<AutoOffer>(offers.ActiveAutoOffers);
            CachedAutoOfferLists = new List<IndividualOffersCollection>(offers.CachedAutoOfferLists);

            CachedTimedOffers = new List<TimedOffer>(offers.CachedTimedOffers);
            CachedSubscriptions = new List<Subscription>(offers.CachedSubscriptions);

            ExpiredOffers = new List<Offer>(offers.ExpiredOffers);
            CurrentTimedOffers = new List<TimedOffer>(offers.CurrentTimedOffers);
            CurrentSubscriptions = new List<Subscription>(offers.CurrentSubscriptions);

            // The first launch is written onto the stored object, so later loads keep the same
            // value until SaveAllOffers replaces it.
            if (offers.FirstLaunch == DateTime.MinValue)
                offers.FirstLaunch = MyNetworkTime.Instance.GetTimeUTC();
            FirstTimeLaunch = offers.FirstLaunch;

            // Adding must precede updating, so newly added offers are also refreshed.
            if (CurrentUserOffers.CheckVersion(ParseObjects.instance.CurrentUserOffers, ParseObjects.instance.Offers))
            {
                AddNewOffersToCache();
                UpdateOffersInCache();
            }
        }

        /// <summary>
        /// Starts a new ad period once the current one has expired. For example, with Period 86400
        /// and Count 3, after ResetTime passes, the offer gets 3 views again for the next 24 hours.
        /// A Period near zero never resets.
        /// </summary>
        private void SetAds(Offer offer, DateTime now)
        {
            if (offer.AdsProperty == null)
                return;
            if (offer.AdsProperty.Period <= float.Epsilon || !(now > offer.AdsProperty.ResetTime)) return;
            offer.AdsProperty.SetTime = now;
            offer.AdsProperty.ResetTime = now.AddSeconds(offer.AdsProperty.Period);
            offer.AdsProperty.CurrentCount = offer.AdsProperty.Count;
        }

        /// <summary>
        /// Starts the wait before the next ad view and consumes one view if any remain. With
        /// DelayMax near zero, the wait is exactly Delay seconds. Otherwise it is drawn between
        /// Delay and DelayMax.
        /// </summary>
        public void AdsPropertyDelayCountSets(Offer offer)
        {
            if (offer.AdsProperty == null)
                return;

            var now = MyNetworkTime.Instance.GetTimeUTC();
            var delay = offer.AdsProperty.DelayMax <= float.Epsilon
                ? offer.AdsProperty.Delay
                : UnityEngine.Random.Range(offer.AdsProperty.Delay, offer.AdsProperty.DelayMax);

            offer.AdsProperty.DelayStop = now.AddSeconds(delay);

            if (offer.AdsProperty.CurrentCount > 0f)
            {
                --offer.AdsProperty.CurrentCount;
            }
        }

        /// <summary>
        /// True when the selected offer is ad-limited (Count above zero) and either has no views
        /// left or still has at least one second of delay to wait. For example, a DelayStop 30
        /// seconds ahead gives true, and 0.5 seconds ahead gives false.
        /// </summary>
        public bool CheckDelayDuration()
        {
            return SelectedOffer.Value.AdsProperty != null &&
                   SelectedOffer.Value.AdsProperty.Count > 0f &&
                   (SelectedOffer.Value.AdsProperty.CurrentCount < 1f ||
                    !(SelectedOffer.Value.AdsProperty.DelayStop - MyNetworkTime.Instance.GetTimeUTC() <
                      TimeSpan.FromSeconds(1)));
        }

        /// <summary>
        /// Runs five removal passes over an active list, each from the end so RemoveAt does not
        /// skip the next element. Each removal clears ActiveNow and, for auto offers, restarts the
        /// collection's pause.
        /// </summary>
        private void CheckRemoveOffers<T>(List<T> offerList, DateTime now) where T : Offer
        {
            // Pass 1: the offer is outside its start and end window. DurationCheck may also
            // consume an ad view as a side effect.
            for (var i = offerList.Count - 1; i > -1; i--)
            {
                if (DurationCheck(offerList[i], now))
                {
                    continue;
                }

                ResetAutoOfferList(offerList[i]);
                offerList[i].ActiveNow = false;
                offerList.RemoveAt(i);
            }
            for (var i = offerList.Count - 1; i > -1; i--)
            {
                // Pass 2: an ad-limited offer whose ViewOffer is false is removed once its views
                // for the period are used up.
                if (offerList[i].AdsProperty != null && offerList[i].AdsProperty.ViewOffer == false
                                                     && offerList[i].AdsProperty.Count > 0f &&
                                                     offerList[i].AdsProperty.CurrentCount < 1f)
                {
                    ResetAutoOfferList(offerList[i]);
                    offerList[i].ActiveNow = false;
                    offerList.RemoveAt(i);
                }
            }

            for (var i = offerList.Count - 1; i > -1; i--)
            {
                // Pass 3: out of stock. Offers with an AdsProperty stay but start a new delay and
                // consume a view. Offers without one are removed.
                if (InstockCheck(offerList[i]))
                {
                    continue;
                }

                if (offerList[i].AdsProperty != null)
                {
                    AdsPropertyDelayCountSets(offerList[i]);
                }
                else
                {
                    ResetAutoOfferList(offerList[i]);
                    offerList[i].ActiveNow = false;
                    offerList.RemoveAt(i);
                }
            }

            for (var i = offerList.Count - 1; i > -1; i--)
            {
                // Pass 4: no-ads offers disappear once the player owns noAds.
                if (!Balance.noAds || !offerList[i].IsNoAds)
                    continue;
                ResetAutoOfferList(offerList[i]);
                offerList[i].ActiveNow = false;
                offerList.RemoveAt(i);
            }
            
            for (var i = offerList.Count - 1; i > -1; i--)
            {
                // Pass 5: a bought one-buy offer is removed unless it has a card, which must stay
                // so later intervals can be claimed.
                if (offerList[i].OneBuy && BuyedOffers.Contains(offerList[i], new OfferNameComparer()) &&
                    offerList[i].Card == null)
                {
                    ResetAutoOfferList(offerList[i]);
                    offerList[i].ActiveNow = false;
                    offerList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Decides the selected offer's button. Without a card or before purchase it is Buy. A
        /// bought card whose current interval is already claimed is Locked. It returns to Buy once
        /// the interval number reaches Quantity, and is Claim otherwise.
        /// </summary>
        public ClaimButtonState ClaimButtonStateCheck()
        {
            if (SelectedOffer.Value.Card == null)
            {
                return ClaimButtonState.Buy;
            }

            if (!BuyedOffers.Contains(SelectedOffer.Value, new OfferNameComparer()))
            {
                return ClaimButtonState.Buy;
            }

            CheckCardInterval();

            // The claim check comes first. For example, with Quantity 3 at interval 3, the button
            // shows Locked if interval 3 was claimed and Buy if not.
            if (SelectedOffer.Value.Card.ClaimedIntervals.Contains(CardIntervalNum.Value))
            {
                return ClaimButtonState.Locked;
            }

            if (SelectedOffer.Value.Card.Quantity != null &&
                CardIntervalNum.Value >= SelectedOffer.Value.Card.Quantity.Value)
            {
                return ClaimButtonState.Buy;
            }

            return ClaimButtonState.Claim;
        }

        /// <summary>
        /// Runs once per tick. It activates offers, removes finished ones, updates both indicators,
        /// restarts due ad periods, rebuilds and sorts PresentedOffers, keeps the selection valid,
        /// and refreshes the scroll.
        /// </summary>
        public void CheckOffers()
        {
            // All timing depends on network time, so nothing changes until it is available.
            if (!MyNetworkTime.Instance.isNetworkTime)
                return;

            var now = MyNetworkTime.Instance.GetTimeUTC();

            // Activation runs before removal, so an offer activated in this tick is checked by
            // CheckRemoveOffers straight away.
            TimedOfferCheck();
            AutoOfferCheck();
            SubscriptionsCheck();

            CheckRemoveOffers(CurrentTimedOffers, now);
            CheckRemoveOffers(ActiveAutoOffers, now);

            // Subscriptions do not count here. The flag is forced false later if nothing ends up
            // presented.
            HasOffers.Value = ActiveAutoOffers.Any() | CurrentTimedOffers.Any();


            var list = new List<Offer>();
            foreach (var offer in CurrentTimedOffers)
            {
                list.Add(offer);
            }

            var list2 = new List<Offer>();
            foreach (var offer in ActiveAutoOffers)
            {
                list2.Add(offer);
            }

            var list3 = new List<Offer>();
            foreach (var offer in CurrentSubscriptions)
            {
                list3.Add(offer);
            }

            // The indicator stays on while any active offer's name is absent from LookedOffers.
            if ((list.Union(list2).Union(list3)).Except(LookedOffers, new OfferNameComparer()).Any())
                _notLookedOffers.Value = true;
            else
                _notLookedOffers.Value = false;

            // Ad periods are restarted only for active auto and timed offers.
            foreach (var offer in ActiveAutoOffers)
            {
                SetAds(offer, now);
            }

            foreach (var offer in CurrentTimedOffers)
            {
                SetAds(offer, now);
            }

            // When an offer is later added to BuyedOffers, CheckChain schedules the offers chained
            // to it, using the now captured in this call.
            BuyedOffers.ObserveAdd().Subscribe(x =>
            {
                CheckChain(now, x.Value);
            });

            // The presented list starts as auto offers, then timed offers, then subscriptions. The
            // sort below decides the final order.
            var presentedOffers = list2.Union(list).Union(list3).ToList();
            //修正presentedOffers加入first_purchase_01
            if(!CheckFirstPurchase(presentedOffers) && String.IsNullOrEmpty(PlayerPrefs.GetString("first_purchase_01"))) {
                // The named offer is looked up across all caches and added while its PlayerPrefs
                // key is empty. The next two blocks do the same for their own names.
                var offerTem = Instance.GetOffer("first_purchase_01");
                presentedOffers.Add(offerTem);
            }
            if(!CheckPteranodon(presentedOffers) && String.IsNullOrEmpty(PlayerPrefs.GetString("dino_pteranodon"))) {
                var offerTem = Instance.GetOffer("dino_pteranodon");
                presentedOffers.Add(offerTem);
            }
            if(!CheckMosasaurus(presentedOffers) && String.IsNullOrEmpty(PlayerPrefs.GetString("dino_mosasaurus"))) {
                var offerTem = Instance.GetOffer("dino_mosasaurus");
                presentedOffers.Add(offerTem);
            }
            // Sorted by OfferSortComparer: explicit Sort values ascending, then unsorted auto
            // offers, then unsorted timed offers.
            presentedOffers.Sort(new OfferSortComparer());
            // A new collection replaces the old one each tick. The OfferIndex subscriber reads the
            // field, so it always sees the latest list.
            PresentedOffers = presentedOffers.ToReactiveCollection();

            //已购买限时礼包不显示
            for (var i = PresentedOffers.Count - 1; i >= 0; i--) {
                Offer p = PresentedOffers[i];
                // Any non-empty PlayerPrefs string stored under the offer's name hides it, and two
                // names are always hidden. The loop runs backwards because Remove shifts later
                // items.
                var dataTime = PlayerPrefs.GetString(p.Name);
                if(p.Name == "noads" || p.Name == "first_purchase_02" || !String.IsNullOrEmpty(dataTime)) {
                    PresentedOffers.Remove(p);
                }
            }

            // The selection is kept while its name is still presented. Otherwise it jumps to the
            // first offer.
            if (PresentedOffers.Count > 0)
            {
                if (!PresentedOffers.Contains(SelectedOffer.Value, new OfferNameComparer()))
                {
                    // After Init, setting OfferIndex runs its subscriber, which selects the box
                    // and calls CheckOffers again. By then the selection is present, so no further
                    // reset occurs. If the index was already 0, no event fires.
                    OfferIndex.Value = 0;
                    SelectedOffer.Value = PresentedOffers[OfferIndex.Value];
                }
            }
            else
            {
                HasOffers.Value = false;
            }

            // The scroll is refreshed even when nothing is presented.
            OfferPanel.UpdateOfferScroll();
        }

        /// <summary>
        /// True when any offer in the list has the name first_purchase_01. The two methods below do
        /// the same for their own names.
        /// </summary>
        bool CheckFirstPurchase(List<Offer> offers)
        {
            for (var i = 0; i < offers.Count; i++) {
                if(offers[i].Name == "first_purchase_01") {
                    return true;
                }
            }

            return false;
        }

        bool CheckPteranodon(List<Offer> offers)
        {
            for (var i = 0; i < offers.Count; i++) {
                if(offers[i].Name == "dino_pteranodon") {
                    return true;
                }
            }

            return false;
        }

        bool CheckMosasaurus(List<Offer> offers)
        {
            for (var i = 0; i < offers.Count; i++) {
                if (offers[i].Name == "dino_mosasaurus") {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// HasOffers drives this after Init.
        /// </summary>
        private void OfferButtonShow(bool show)
        {
            OfferButtonObject.SetActive(show);
        }

        /// <summary>
        /// Setup without UI bindings or the timer. It loads offers, creates the reactive state
        /// CheckOffers writes to, and runs one check. The reactive properties must exist before
        /// CheckOffers sets them.
        /// </summary>
        public void MenuInit()
        {
            Instance = this;

            _notLookedOffers = new BoolReactiveProperty(false);
            HasOffers = new BoolReactiveProperty();

            LoadOffers();
            
            // SelectedOffer starts with no value, so the first CheckOffers that presents anything
            // selects index 0.
            SelectedOffer = new ReactiveProperty<Offer>();

            if (OfferIndex == null) OfferIndex = new IntReactiveProperty(); //防止每次计时器刷新重置idx
            PresentedOffers = new ReactiveCollection<Offer>();

            CheckOffers();
            Debug.Log("OfferChecker.MenuInit！！！！！！！！！！！！！！！");
        }

        /// <summary>
        /// Full setup for the game screen. It creates the reactive state with UI subscriptions,
        /// loads offers, runs one check, then re-checks every second. Each property is created
        /// before CheckOffers writes to it.
        /// </summary>
        public void Init()
        {
            Instance = this;

            _notLookedOffers = new BoolReactiveProperty(false);
            // Shows the indicator when unseen offers exist and starts an endless yoyo pulse on it,
            // unaffected by time scale.
            _notLookedOffers.Subscribe(x =>
            {
                OfferIndicatorObject.SetActive(x);
                if (x)
                {
                    var offerButtonTransform = OfferIndicatorObject.GetComponent<Transform>();
                    offerButtonTransform.localScale = Vector3.one;
                    offerButtonTransform.DOScale(new Vector3(0.8f, 0.8f, -1f), 0.35f).SetLoops(-1, LoopType.Yoyo)
                        .SetUpdate(true).SetEase(Ease.InOutBounce);
                }
            });
            HasOffers = new BoolReactiveProperty();
            // UniRx emits the current value on subscribe, so the button is hidden at once until a
            // check finds offers.
            HasOffers.Subscribe(x => { OfferButtonShow(x); });

            LoadOffers();

            SelectedOffer = new ReactiveProperty<Offer>();
            // Every change of selection re-renders the offer panel.
            SelectedOffer.Subscribe(x => { OfferPanel.UpdateSelectOffer(); });

            if (OfferIndex == null) OfferIndex = new IntReactiveProperty(); //防止每次计时器刷新重置idx
            PresentedOffers = new ReactiveCollection<Offer>();
            // Reacts to index changes: enables scroll arrows except at the ends, selects the
            // offer, highlights and marks its box as looked, re-runs CheckOffers, scrolls to it
            // and plays a click. Out-of-range indexes, including the immediate emit while the list
            // is empty, are ignored.
            OfferIndex.Subscribe(x =>
            {
                if (PresentedOffers == null || PresentedOffers.Count < 1 || PresentedOffers.Count <= x || x < 0)
                {
                    return;
                }

                OfferPanel.ScrollNextButtonSwitch(true);
                OfferPanel.ScrollPrevButtonSwitch(true);
                // With a single presented offer, both arrows are disabled because the index is
                // both first and last.
                if (x == PresentedOffers.Count - 1)
                {
                    OfferPanel.ScrollNextButtonSwitch(false);
                }

                if (x == 0)
                {
                    OfferPanel.ScrollPrevButtonSwitch(false);
                }

                SelectedOffer.Value = PresentedOffers[x];

                foreach (var model in OfferPanel.OffersScroll.OfferBoxesList)
                {
                    model.Selected.Value = false;
                }

                var box = OfferPanel.OffersScroll.OfferBoxesList.Find(y => y.Index == x);

                if (box != null)
                {
                    box.Selected.Value = true;
                    box.Looked.Value = true;
                }

                CheckOffers();

                OfferPanel.OffersScroll.ScrollTo(x, 1f);
                ClickSound.instance.PlayClick1();
            });
            // This first check runs after all subscriptions exist, so its results reach the UI.
            CheckOffers();

            CardIntervalNum.Subscribe(x => { OfferPanel.UpdateSelectOffer(); });

            // Repeats CheckOffers every real-time second on the main thread, even while the game
            // is paused through time scale.
            Observable.Interval(TimeSpan.FromSeconds(1f), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => { CheckOffers(); })
                .AddTo(_disposables);

            UnityCallSDK.U3dCallSDK("101");
            UnityCallSDK.Instance.IconAd2();
        }

        /// <summary>
        /// Searches every cached timed offer, subscription and auto offer for the first with this
        /// name. Returns null when no cached offer has the name.
        /// </summary>
        public Offer GetOffer(string name)
        {
            var offers1 = new List<Offer>();
            foreach(var offer in CachedTimedOffers)
            {
                offers1.Add(offer);
            }
            var offerslist = offers1;
            var offers2 = new List<Offer>();
            foreach (var offer in CachedSubscriptions)
            {
                offers2.Add(offer);
            }
            offerslist = offerslist.Union(offers2).ToList();
            foreach (var collection in CachedAutoOfferLists)
            {
                var offers3 = new List<Offer>();
                foreach (var offer in collection.IndividualAutoOffers)
                {
                    offers3.Add(offer);
                }
                offerslist = offerslist.Union(offers3).ToList();
            }
            return offerslist.Find(item => item.Name == name);
        }

        /// <summary>
        /// Snapshots every working list into a new CurrentUserOffers stamped with the config
        /// version and first launch, then replaces the stored object with it. Later edits to the
        /// working lists do not change the saved arrays' lengths.
        /// </summary>
        public void SaveAllOffers()
        {
            CurrentUserOffers offers = new CurrentUserOffers();
            offers.Version = ParseObjects.instance.Offers.Version;

            List<Offer> offersTmp1 = new List<Offer>(BuyedOffers.Count);
            for (int i = 0; i < BuyedOffers.Count; i++)
            {
                offersTmp1.Add(BuyedOffers[i]);
            }

            offers.BuyedOffers = offersTmp1.ToArray();

            List<Offer> offersTmp2 = new List<Offer>(LookedOffers.Count);
            for (int i = 0; i < LookedOffers.Count; i++)
            {
                offersTmp2.Add(LookedOffers[i]);
            }

            offers.LookedOffers = offersTmp2.ToArray();
            
            List<AutoOffer> offersTmp3 = new List<AutoOffer>(ActiveAutoOffers.Count);
            for (int i = 0; i < ActiveAutoOffers.Count; i++)
            {
                offersTmp3.Add(ActiveAutoOffers[i]);
            }

            offers.ActiveAutoOffers = offersTmp3.ToArray();

            List<Offer> offersTmp5 = new List<Offer>(ExpiredOffers.Count);
            for (int i = 0; i < ExpiredOffers.Count; i++)
            {
                offersTmp5.Add(ExpiredOffers[i]);
            }

            offers.ExpiredOffers = offersTmp5.ToArray();

            List<TimedOffer> offersTmp6 = new List<TimedOffer>(CurrentTimedOffers.Count);
            for (int i = 0; i < CurrentTimedOffers.Count; i++)
            {
                offersTmp6.Add(CurrentTimedOffers[i]);
            }

            offers.CurrentTimedOffers = offersTmp6.ToArray();

            List<IndividualOffersCollection> offersTmp7 = new List<IndividualOffersCollection>(CachedAutoOfferLists.Count);
            for (int i = 0; i < CachedAutoOfferLists.Count; i++)
            {
                offersTmp7.Add(CachedAutoOfferLists[i]);
            }

            offers.CachedAutoOfferLists = offersTmp7.ToArray();

            List<TimedOffer> offersTmp8 = new List<TimedOffer>(CachedTimedOffers.Count);
            for (int i = 0; i < CachedTimedOffers.Count; i++)
            {
                offersTmp8.Add(CachedTimedOffers[i]);
            }

            offers.CachedTimedOffers = offersTmp8.ToArray();

            List<Subscription> offersTmp9 = new List<Subscription>(CachedSubscriptions.Count);
            for (int i = 0; i < CachedSubscriptions.Count; i++)
            {
                offersTmp9.Add(CachedSubscriptions[i]);
            }

            offers.CachedSubscriptions = offersTmp9.ToArray();

            List<Subscription> offersTmp10 = new List<Subscription>(CurrentSubscriptions.Count);
            for (int i = 0; i < CurrentSubscriptions.Count; i++)
            {
                offersTmp10.Add(CurrentSubscriptions[i]);
            }

            offers.CurrentSubscriptions = offersTmp10.ToArray();

            offers.FirstLaunch = FirstTimeLaunch;

            ParseObjects.instance.CurrentUserOffers = offers;
        }

        /// <summary>
        /// Unity calls this on exit: offers are saved before the timer subscription is disposed.
        /// </summary>
        private void OnApplicationQuit()
        {
            SaveAllOffers();
            _disposables.Clear();
        }
    }
}
