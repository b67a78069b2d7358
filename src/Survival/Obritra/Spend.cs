/*
 * XML-mapped action type "spend" holding what and wherefrom entries. UpdateVersion copies the base
 * data and both array references from the given instance.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
	[Serializable]
	[XmlTypeAttribute("spend")]
	public sealed class Spend : Action
    {
        [XmlElementAttribute("what")]
        public ActionEntityWhat[] Whats;

        [XmlElementAttribute("wherefrom")]
        public ActionEntityWhereFrom[] Froms;
        
        public void UpdateVersion(Spend spend)
        {
	        base.UpdateVersion(spend);
	        
	        Whats = spend.Whats;
	        Froms = spend.Froms;
        }
    }
}
