/*
 * Log entry for an implement event, with the entity in What and the means in With.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_implement")]
    public class AtomicImplement : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
        [XmlElement("wherewith")]
        public ActionEntityWhereWith With;
    }
}
