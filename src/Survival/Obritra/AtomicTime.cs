using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    /// <summary>
    /// Never persisted: SaveCurrentObritras strips these before writing.
    /// </summary>
    [Serializable]
    [XmlType("atomic_time")]
    public class AtomicTime : AtomicAction
    {
    }
}
