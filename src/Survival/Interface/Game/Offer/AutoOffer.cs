/*
 * An Offer subtype serialized under the XML name auto, adding no members.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    [XmlType("auto")]
    public sealed class AutoOffer : Offer
    {
    
    }
}
