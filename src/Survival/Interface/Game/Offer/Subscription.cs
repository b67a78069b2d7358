/*
 * Subscription offer read from XML, with optional chain settings. UpdateOfferVersion applies the
 * base update. It copies the chain name and current time only when this offer has no chains yet,
 * and refreshes the min and max times whenever both offers have chains.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer {
	[XmlType("subscription")]
	public sealed class Subscription : Offer {
		[XmlElement("chains")]
		public ChainParams ChainParams;

		public void UpdateOfferVersion(Subscription offer) {
			base.UpdateOfferVersion(offer);
			if (offer.ChainParams != null && ChainParams == null) {
				ChainParams = new ChainParams();
				ChainParams.ChainName = offer.ChainParams.ChainName;
				ChainParams.CurrentChainTime = offer.ChainParams.CurrentChainTime;
			}
			if (ChainParams != null && offer.ChainParams != null) {
				ChainParams.TimeMax = offer.ChainParams.TimeMax;
				ChainParams.TimeMin = offer.ChainParams.TimeMin;
			}
		}
	}
}
