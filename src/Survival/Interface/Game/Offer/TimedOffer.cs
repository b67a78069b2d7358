/*
 * Timed offer read from XML, with optional chain settings. The chain name and current chain time
 * are copied only when this offer has no chains yet. The min and max times are refreshed whenever
 * both offers have chains.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer {
	[XmlType("timed")]
	public sealed class TimedOffer : Offer {

		[XmlElement("chains")]
		public ChainParams ChainParams;

		public void UpdateOfferVersion(TimedOffer offer) {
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
