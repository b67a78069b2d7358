/*
 * Log entry for destroying something: What is the destroyed entity and With is the means used.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_destruction")]
    public class AtomicDestruction : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
        [XmlElement("wherewith")]
        public ActionEntityWhereWith With;
    }
}
