/*
 * XML descriptions of what an atomic event was done with: a currency, a dino or an instrument. The
 * _ww suffixes keep these type names apart from the other entity hierarchies, and the subtype
 * enums narrow the currency and instrument kinds.
 */
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [XmlInclude(typeof(ActionEntityWhereWithInstrument))]
    [XmlInclude(typeof(ActionEntityWhereWithCurrency))]
    [XmlInclude(typeof(ActionEntityWhereWithDino))]
    public abstract class ActionEntityWhereWith
    {
        [XmlAttribute("name")] public string Name = string.Empty;
    }

    [XmlType("currency_ww")]
    public sealed class ActionEntityWhereWithCurrency : ActionEntityWhereWith
    {
        [XmlAttribute("subtype")] public Currency Subtype;
    }

    [XmlType("dino_ww")]
    public sealed class ActionEntityWhereWithDino : ActionEntityWhereWith
    {
    }

    [XmlType("instrument_ww")]
    public sealed class ActionEntityWhereWithInstrument : ActionEntityWhereWith
    {
        [XmlAttribute("subtype")] public WeaponType Subtype;
    }
}
