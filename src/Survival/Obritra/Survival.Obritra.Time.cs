/*
 * XML-mapped action type "time" with an accumulate flag and a timer_guid attribute. UpdateVersion
 * copies the base data and Accumulate, and leaves TimerGuid as it is.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
  [Serializable]
  [XmlTypeAttribute("time")]
  public sealed class Time : Action {
    [XmlAttributeAttribute("accumulate")]
    public bool Accumulate;

    [XmlAttributeAttribute("timer_guid")]
    public Guid TimerGuid;

    public void UpdateVersion(Time time)
    {
      base.UpdateVersion(time);

      Accumulate = time.Accumulate;
    }
  }
}
