/*
 * XML-mapped action naming what is destroyed and with what, as repeated "what" and "wherewith"
 * elements with no wrapper element. UpdateVersion copies the shared Action fields through the base
 * method, then takes the other object's arrays by reference, so both objects share them
 * afterwards.
 */
namespace Survival.Obritra
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType("destruction")]
    public sealed class Destruction : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
        [XmlElement("wherewith")]
        public ActionEntityWhereWith[] Withs;

        public void UpdateVersion(Destruction dest)
        {
            base.UpdateVersion(dest);
            this.Whats = dest.Whats;
            this.Withs = dest.Withs;
        }
    }
}
