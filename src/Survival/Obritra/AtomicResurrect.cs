/*
 * Log entry for a resurrection, stored under the XML type name atomic_accustom_ar.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_accustom_ar")]
    public class AtomicResurrect : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }
}
