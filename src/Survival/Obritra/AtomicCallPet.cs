/*
 * Log entry for calling a pet, with the entity that was called in What.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_call_pet")]
    public class AtomicCallPet : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }
}
