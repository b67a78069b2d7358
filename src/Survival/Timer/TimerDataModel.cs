/*
 * Stores one timer as XML attributes: its Guid, its start time, and the seconds counted so far as
 * ticks.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Timer
{
    public class TimerDataModel
    {
        [XmlAttribute("start_time")] public DateTime StartTime;

        [XmlAttribute("ticks")] public float Ticks;

        [XmlAttribute("guid")] public Guid Guid;
    }
}
