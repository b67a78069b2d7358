/*
 * XML-bound result bundle: items, money and pets to grant, described with shop template entry
 * types, plus a UI setting.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [XmlType("aftermath_item")]
    public class Aftermath
    {
        [XmlAttribute("ui")] public IncindentAfterMathUI Ui;
        [XmlElement("add_item")] public List<ShopTemplateActionsItems> Items;
        [XmlElement("add_money")] public List<ShopTemplateActionsMoney> Money;
        [XmlElement("add_pet")] public List<ShopTemplateActionsPet> Pet;
    }
}
