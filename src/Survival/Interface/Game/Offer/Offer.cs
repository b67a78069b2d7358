/*
 * Abstract XML-mapped offer definition shared by timed and auto offers, holding price, rewards,
 * display, ads and schedule settings. UpdateOfferVersion merges a newer definition into an
 * existing instance, so player-side counters survive a reload of the definitions.
 */
using System.Xml.Serialization;
namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// Lets XmlSerializer read and write TimedOffer and AutoOffer wherever a field is typed as
    /// Offer.
    /// </summary>
    [XmlIncludeAttribute(typeof(TimedOffer))]
    [XmlIncludeAttribute(typeof(AutoOffer))]
    public abstract class Offer
    {             
        [XmlElementAttribute("interface")]
        public InterfaceParams InterfaceParams;

        [XmlAttributeAttribute("name")]
        public string Name;

        [XmlAttributeAttribute("one_buy")]
        public bool OneBuy;
        [XmlAttributeAttribute("one_vision")]
        public bool OneVision;

        [XmlAttributeAttribute("weight")]
        public float Weight;

        [XmlAttributeAttribute("cost_old")]
        public float OldCost;
        
        [XmlAttributeAttribute("active_now")]
        public bool ActiveNow;
        
        [XmlAttributeAttribute("currency")]
        public Currency Currency;

        [XmlAttributeAttribute("cost")]
        public float Cost;

        [XmlAttributeAttribute("isnoads")]
        public bool IsNoAds;

        /// <summary>
        /// When Sort is null the element is written with xsi:nil instead of being left out.
        /// </summary>
        [XmlElementAttribute("sort", IsNullable = true)]
        public int? Sort;
        
        [XmlElementAttribute("period")]
        public AdsProperty AdsProperty;

        [XmlElementAttribute("valuable")]
        public RewardCollection ValuableRewards;
        [XmlElementAttribute("simple")]
        public RewardCollection SimpleRewards;

        [XmlElementAttribute("times")]
        public OfferTimeParams TimeParams;

        [XmlElementAttribute("card")]
        public Card Card;

        /// <summary>
        /// Overwrites the configuration with the values from the offer passed in. Name, OneBuy,
        /// OneVision, ActiveNow and IsNoAds are left as they are. Ads and time settings are created
        /// only when missing, which keeps CurrentCount, SetTime, ResetTime, DelayStop and
        /// ActualStartTime on an offer that already has them. Card, rewards and InterfaceParams are
        /// assigned by reference, so this offer shares those objects with the source.
        /// </summary>
        public void UpdateOfferVersion(Offer offer)
        {
            // From here on, both offers point to the same InterfaceParams object, so the field
            // copies below write into the source's object as well.
            InterfaceParams = offer.InterfaceParams;
            
            if (offer.InterfaceParams != null && this.InterfaceParams == null)
            {
                this.InterfaceParams = new InterfaceParams();
            }

            if (InterfaceParams != null)
            {
                InterfaceParams.ImagePath = offer.InterfaceParams.ImagePath;
                InterfaceParams.AwardsUi = offer.InterfaceParams.AwardsUi;
                InterfaceParams.OfferText = offer.InterfaceParams.OfferText;
                InterfaceParams.InterfaceVariant = offer.InterfaceParams.InterfaceVariant;
            }
            Card = offer.Card;
            Weight = offer.Weight;
            OldCost = offer.OldCost;
            Currency = offer.Currency;
            Cost = offer.Cost;
            Sort = offer.Sort;
            
            // Ads state is created only when this offer has none. For example, a source with Count
            // 3 starts a new offer at CurrentCount 3, and a later update leaves CurrentCount
            // unchanged.
            if (offer.AdsProperty != null && this.AdsProperty == null)
            {
                this.AdsProperty = new AdsProperty();
                this.AdsProperty.CurrentCount = offer.AdsProperty.Count;
                
                this.AdsProperty.SetTime = offer.AdsProperty.SetTime;
                this.AdsProperty.ResetTime = offer.AdsProperty.ResetTime;
                
                this.AdsProperty.DelayStop = offer.AdsProperty.DelayStop;
            }
            
            // Copies only when the source also carries AdsProperty; otherwise the existing values
            // stay.
            if (AdsProperty != null && offer.AdsProperty != null)
            {
                AdsProperty.Count = offer.AdsProperty.Count;
                AdsProperty.Delay = offer.AdsProperty.Delay;
                AdsProperty.Period = offer.AdsProperty.Period;
            }
            
            ValuableRewards = offer.ValuableRewards;
            SimpleRewards = offer.SimpleRewards;
            
            // ActualStartTime is set only when the time settings are first created, so an existing
            // offer keeps its real start time.
            if (offer.TimeParams != null && TimeParams == null)
            {
                TimeParams = new OfferTimeParams();
                TimeParams.ActualStartTime = offer.TimeParams.ActualStartTime;
            }
            // Like the ads block, this reads offer.TimeParams only when the source carries
            // it.
            if (TimeParams != null && offer.TimeParams != null)
            {
                TimeParams.AfterStart = offer.TimeParams.AfterStart;
                TimeParams.EndTime = offer.TimeParams.EndTime;
                TimeParams.StartTime = offer.TimeParams.StartTime;
                TimeParams.Duration = offer.TimeParams.Duration;
            }
        }
    }
}
