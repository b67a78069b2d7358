/*
 * Log entry for dropping an entity; its XML type name is atomic_throw.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_throw")]
    public class AtomicDrop : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }
}
