/*
 * Offer timing read from XML. The start and end of the window are attributes, and their defaults
 * leave the window open far into the past and the future when the attributes are absent.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
	public class OfferTimeParams {
		[XmlAttribute("start_time")]
		public DateTime StartTime=new DateTime(2000,1,1);
		
		[XmlAttribute("end_time")]
		public DateTime EndTime=new DateTime(3000,1,1);
		
		[XmlAttribute("after_start")]
		public float AfterStart;
		
		[XmlAttribute("actual_start_time")]
		public DateTime ActualStartTime;
		
		/// <summary>
		/// Stays null when the duration element is absent or marked nil, which the XML serializer
		/// can tell apart from zero.
		/// </summary>
		[XmlElement("duration",IsNullable=true)]
		public float? Duration;
	}
}
