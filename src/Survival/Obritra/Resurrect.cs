/*
 * XML-mapped action type "ressurect" with a takeaway flag and what-entries. UpdateVersion copies
 * the base data, the flag and the Whats array reference from another instance.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
	[Serializable]
	[XmlTypeAttribute("ressurect")]
	public sealed class Resurrect : Action
	{
		[XmlAttributeAttribute("takeaway")]
		public bool TakeAway;

		[XmlElementAttribute("what")]
		public ActionEntityWhat[] Whats;

		public void UpdateVersion(Resurrect res)
		{
			base.UpdateVersion(res);

			TakeAway = res.TakeAway;
			Whats = res.Whats;
		}
	}
}
