/*
 * XML shape of one named incident list: repeated obritra elements, with down-time bounds and a
 * next-start time as attributes.
 */
namespace Survival.Obritra {

	using System.Xml.Serialization;
	using System;

	public class ObritraList {
		[XmlElementAttribute("obritra")]
		public Obritra[] Incindents;
		[XmlAttributeAttribute("down_time_max")]
		public float DownTimeMax;
		[XmlAttributeAttribute("down_time_min")]
		public float DownTimeMin;
		[XmlAttributeAttribute("name")]
		public string Name;
		[XmlAttributeAttribute("next_start")]
		public DateTime NextStart = DateTime.MinValue;
	}

}
