/*
 * XML-mapped display settings for an offer: layout variant, icon path, text and awards layout.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    [XmlTypeAttribute("interface")]
    public class InterfaceParams
    {
        [XmlAttributeAttribute("ui")]
        public string InterfaceVariant;
        [XmlAttributeAttribute("icon")]
        public string ImagePath;
        [XmlAttributeAttribute("text")]
        public string OfferText;
        [XmlAttributeAttribute("awards_ui")]
        public AwardInterfaceType AwardsUi;
    }
}
