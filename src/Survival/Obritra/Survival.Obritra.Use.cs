/*
 * XML-mapped action type "use" holding what and wherefrom entries. UpdateVersion copies the base
 * data and both array references from the given instance.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Obritra
{
  [Serializable]
  [XmlTypeAttribute("use")]
  public sealed class Use : Action {
    [XmlElementAttribute("what")]
    public ActionEntityWhat[] Whats;

    [XmlElementAttribute("wherefrom")]
    public ActionEntityWhereFrom[] Froms;

    public void UpdateVersion(Use use)
    {
      base.UpdateVersion(use);

      Whats = use.Whats;
      Froms = use.Froms;
    }
  }
}
