/*
 * Log entry for using an entity: What was used and From is its where-from source.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_use")]
    public class AtomicUse : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom From;
    }
}
