/*
 * XML-mapped action for getting something: it carries the boolean attributes accumulate and
 * takeaway and repeated what, wherefrom and wherewith elements without a wrapping element.
 * UpdateVersion overwrites the base fields through Action's method, then every own field from the
 * given object, sharing the arrays by reference rather than copying them.
 */
namespace Survival.Obritra
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType("get")]
    public sealed class Get : Action
    {
        [XmlAttribute("accumulate")]
        public bool Accumulate;
        [XmlAttribute("takeaway")]
        public bool TakeAway;

        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom[] Froms;
        [XmlElement("wherewith")]
        public ActionEntityWhereWith[] Withs;

        public void UpdateVersion(Get get)
        {
            base.UpdateVersion(get);
            this.Accumulate = get.Accumulate;
            this.TakeAway = get.TakeAway;
            this.Whats = get.Whats;
            this.Froms = get.Froms;
            this.Withs = get.Withs;
        }
    }
}
