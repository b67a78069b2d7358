/*
 * XML-mapped reward bundle holding repeated add_item, add_money and add_pet elements. Each array
 * starts empty.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer {
	public class RewardCollection {
		[XmlElement("add_item")]
		public ShopTemplateActionsItems[] Items = new ShopTemplateActionsItems[0];

		[XmlElement("add_money")]
		public ShopTemplateActionsMoney[] Money = new ShopTemplateActionsMoney[0];

		[XmlElement("add_pet")]
		public ShopTemplateActionsPet[] Pet = new ShopTemplateActionsPet[0];
	}
}
