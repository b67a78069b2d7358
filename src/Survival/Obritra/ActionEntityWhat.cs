/*
 * Polymorphic XML descriptions of the entity an atomic event or goal refers to. The abstract base
 * holds Name and Amount, and each sealed subtype's XmlType name is the xsi:type value that selects
 * it when reading. The currency and item subtypes narrow the kind further with a Currency or
 * WeaponType attribute. The cast helpers give one try-cast pattern for this hierarchy and for the
 * where-from and where-with hierarchies.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
    /// <summary>
    /// Every concrete subtype must be listed here, or XmlSerializer rejects its xsi:type on both
    /// read and write.
    /// </summary>
    [XmlInclude(typeof(ActionEntityWhatItem))]
    [XmlInclude(typeof(ActionEntityWhatObritra))]
    [XmlInclude(typeof(ActionEntityWhatCurrency))]
    [XmlInclude(typeof(ActionEntityWhatBuilding))]
    [XmlInclude(typeof(ActionEntityWhatDino))]
    [XmlInclude(typeof(ActionEntityWhatResBase))]
    [XmlInclude(typeof(ActionEntityWhatOffer))]
    [XmlInclude(typeof(ActionEntityWhatDaily))]
    [XmlInclude(typeof(ActionEntityWhatGoldGacha))]
    [XmlInclude(typeof(ActionEntityWhatCrystalGacha))]
    [XmlInclude(typeof(ActionEntityWhatDailyReward))]
    [XmlInclude(typeof(ActionEntityWhatInventorySlot))]
    [XmlInclude(typeof(ActionEntityWhatButton))]
    public abstract class ActionEntityWhat
    {
        /// <summary>
        /// Stays empty, not null, when the XML omits the name attribute, because the serializer
        /// keeps field initializers for absent attributes.
        /// </summary>
        [XmlAttribute("name")] public string Name = string.Empty;
        /// <summary>
        /// Defaults to 1 when the amount attribute is missing.
        /// </summary>
        [XmlAttribute("amount")] public float Amount = 1;
    }

    [XmlType("building")]
    public sealed class ActionEntityWhatBuilding : ActionEntityWhat
    {
    }

    [XmlType("button")]
    public sealed class ActionEntityWhatButton : ActionEntityWhat
    {
    }

    public static class ActionEntityWhatCastHelper
    {
        /// <summary>
        /// Each overload works the same way: it returns false with a null out value when the
        /// instance is null or not a T.
        /// </summary>
        public static bool Cast<T>(this ActionEntityWhat curAction, out T action) where T : ActionEntityWhat
        {
            action = curAction as T;

            return action != null;
        }

        public static bool Cast<T>(this ActionEntityWhereFrom curAction, out T action) where T : ActionEntityWhereFrom
        {
            action = curAction as T;

            return action != null;
        }

        public static bool Cast<T>(this ActionEntityWhereWith curAction, out T action) where T : ActionEntityWhereWith
        {
            action = curAction as T;

            return action != null;
        }
    }

    [XmlType("crystal_gacha")]
    public sealed class ActionEntityWhatCrystalGacha : ActionEntityWhat
    {
    }

    [XmlType("currency")]
    public sealed class ActionEntityWhatCurrency : ActionEntityWhat
    {
        [XmlAttribute("subtype")] public Currency Subtype;
        [XmlAttribute("local_currency")] public string LocalCurrency;
    }

    [XmlType("daily")]
    public sealed class ActionEntityWhatDaily : ActionEntityWhat
    {

    }

    [XmlType("daily_reward")]
    public sealed class ActionEntityWhatDailyReward : ActionEntityWhat
    {
    }

    [XmlType("dino")]
    public sealed class ActionEntityWhatDino : ActionEntityWhat
    {
    }

    [XmlType("gold_gacha")]
    public sealed class ActionEntityWhatGoldGacha : ActionEntityWhat
    {
    }

    [XmlType("obritra")]
    public sealed class ActionEntityWhatObritra : ActionEntityWhat
    {
    }

    [XmlType("inventory_slot")]
    public sealed class ActionEntityWhatInventorySlot : ActionEntityWhat
    {
    }

    [XmlType("item")]
    public sealed class ActionEntityWhatItem : ActionEntityWhat
    {
        [XmlAttribute("subtype")] public WeaponType Subtype;
    }

    [XmlType("offer")]
    public sealed class ActionEntityWhatOffer : ActionEntityWhat
    {
    }

    [XmlType("rbase")]
    public sealed class ActionEntityWhatResBase : ActionEntityWhat
    {
    }
}
