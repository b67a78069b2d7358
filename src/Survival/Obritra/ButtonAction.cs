/*
 * Goal type whose targets are a set of What entities.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable, XmlType("button_action")]
    public sealed class ButtonAction : Action
    {
        [XmlElement("what")] public ActionEntityWhat[] Whats;
    }
}
