/*
 * XML shape of an incident's repeat and timer settings, plus a start time.
 */
namespace Survival.Obritra {

	using System.Xml.Serialization;
	using System;

	public class ObritraProperties {
		[XmlElementAttribute("repeats")]
		public ObritraRepeatProperties Repeats;
		[XmlElementAttribute("times")]
		public ObritraTimerProperties Timer;
		[XmlAttributeAttribute("start_time")]
		public DateTime StartTime;
	}

	[XmlTypeAttribute("repeats")]
	public class ObritraRepeatProperties {
		/// <summary>
		/// XmlSerializer cannot map a nullable value type to an attribute, so these optional values
		/// are elements; IsNullable writes null as an element marked xsi:nil instead of leaving it
		/// out.
		/// </summary>
		[XmlElementAttribute("repeat", IsNullable = true)]
		public int? Repeats;
		[XmlElementAttribute("cost", IsNullable = true)]
		public float? Cost;
		[XmlAttributeAttribute("ratio")]
		public float Ratio;
		[XmlElementAttribute("count", IsNullable = true)]
		public int? Count;
		[XmlAttributeAttribute("currency")]
		public Currency Currency;
	}

	[XmlTypeAttribute("timer")]
	public class ObritraTimerProperties {
		[XmlAttributeAttribute("timer")]
		public float Timer;
		[XmlElementAttribute("cost", IsNullable = true)]
		public float? Cost;
		[XmlAttributeAttribute("ratio")]
		public float Ratio;
		[XmlAttributeAttribute("count")]
		public int Count;
		[XmlAttributeAttribute("currency")]
		public Currency Currency;
		/// <summary>
		/// Stays Guid.Empty when the guid attribute is absent.
		/// </summary>
		[XmlAttributeAttribute("guid")]
		public Guid TimerGuid;
	}

}
