/*
 * Log entry marking a death; it holds only the inherited position and time.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    [XmlType("atomic_death")]
    public class AtomicDeath : AtomicAction
    {
    }
}
