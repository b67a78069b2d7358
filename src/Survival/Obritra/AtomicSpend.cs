/*
 * Log entry for spending: What is the spent entity and From is the where-from entity attached to
 * it.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_spend")]
    public class AtomicSpend : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom From;
    }
}
