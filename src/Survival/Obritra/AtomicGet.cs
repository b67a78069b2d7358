/*
 * Log entry for obtaining an entity: What was obtained, From is its source and With is the means
 * used.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_get")]
    public class AtomicGet : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom From;
        [XmlElement("wherewith")]
        public ActionEntityWhereWith With;
    }
}
