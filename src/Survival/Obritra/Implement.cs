/*
 * XML-mapped action naming what is implemented and with what, as repeated "what" and "wherewith"
 * elements with no wrapper. UpdateVersion copies the base fields through Action's method, then
 * takes the given object's arrays by reference, so both objects share the same arrays.
 */
namespace Survival.Obritra
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType("implement")]
    public sealed class Implement : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
        [XmlElement("wherewith")]
        public ActionEntityWhereWith[] Withs;

        public void UpdateVersion(Implement implement)
        {
            base.UpdateVersion(implement);
            this.Whats = implement.Whats;
            this.Withs = implement.Withs;
        }
    }
}
