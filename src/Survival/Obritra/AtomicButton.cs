/*
 * Log entry for a button event, with the entity involved in What.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_button")]
    public sealed class AtomicButton : AtomicAction
    {
        [XmlElement("what")] public ActionEntityWhat What;
    }
}
