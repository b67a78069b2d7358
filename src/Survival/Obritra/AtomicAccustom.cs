/*
 * Log entry for an accustom event, with the entity it applied to in What.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_accustom")]
    public class AtomicAccustom : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }
}
