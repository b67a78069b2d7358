/*
 * Polymorphic XML descriptions of the source an atomic get, use or spend came from. Only a Name is
 * stored, and the concrete subtype records the kind of source. Each XmlType name ends in _wf so it
 * stays distinct from what-entity names such as dino and rbase. XmlSerializer refuses two types
 * with the same XML type name in one namespace.
 */
using System.Xml.Serialization;

namespace Survival.Obritra
{
    /// <summary>
    /// A subtype left out of this list cannot be read from or written to a wherefrom element.
    /// </summary>
    [XmlInclude(typeof(ActionEntityWhereFromDino))]
    [XmlInclude(typeof(ActionEntityWhereFromResBase))]
    [XmlInclude(typeof(ActionEntityWhereFromShop))]
    [XmlInclude(typeof(ActionEntityWhereFromGoldGacha))]
    [XmlInclude(typeof(ActionEntityWhereFromCrystalGacha))]
    [XmlInclude(typeof(ActionEntityWhereFromCraft))]
    [XmlInclude(typeof(ActionEntityWhereFromTake))]
    [XmlInclude(typeof(ActionEntityWhereFromDailyReward))]
    [XmlInclude(typeof(ActionEntityWhereFromOffer))]
    [XmlInclude(typeof(ActionEntityWhereFromObritra))]
    public abstract class ActionEntityWhereFrom
    {
        /// <summary>
        /// Empty rather than null when the XML omits the attribute.
        /// </summary>
        [XmlAttribute("name")] public string Name = string.Empty;
    }

    [XmlType("craft_wf")]
    public sealed class ActionEntityWhereFromCraft : ActionEntityWhereFrom
    {
    }

    [XmlType("crystal_gacha_wf")]
    public sealed class ActionEntityWhereFromCrystalGacha : ActionEntityWhereFrom
    {
    }

    [XmlType("daily_reward_wf")]
    public sealed class ActionEntityWhereFromDailyReward : ActionEntityWhereFrom
    {
    }

    [XmlType("dino_wf")]
    public sealed class ActionEntityWhereFromDino : ActionEntityWhereFrom
    {
    }

    [XmlType("gold_gacha_wf")]
    public sealed class ActionEntityWhereFromGoldGacha : ActionEntityWhereFrom
    {
    }

    [XmlType("obritra_wf")]
    public sealed class ActionEntityWhereFromObritra : ActionEntityWhereFrom
    {
    }

    [XmlType("offer_wf")]
    public sealed class ActionEntityWhereFromOffer : ActionEntityWhereFrom
    {
    }

    [XmlType("rbase_wf")]
    public sealed class ActionEntityWhereFromResBase : ActionEntityWhereFrom
    {
    }

    [XmlType("shop_wf")]
    public sealed class ActionEntityWhereFromShop : ActionEntityWhereFrom
    {
    }

    [XmlType("take_wf")]
    public sealed class ActionEntityWhereFromTake : ActionEntityWhereFrom
    {
    }
}
