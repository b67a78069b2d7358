/*
 * Groups goal actions with a choice value and an allotted flag. UpdateVersion takes the other
 * condition's action list by reference, so any progress held in this condition's previous actions
 * is replaced.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable]
    public class Condition
    {
        [XmlAttribute("choice")]
        public int Choice;
        [XmlAttribute("alloted")]
        public bool Alloted;
        [XmlElement("action")]
        public List<Action> Actions;
        public void UpdateVersion(Condition condition)
        {
            Choice = condition.Choice;
            Alloted = condition.Alloted;
            Actions = condition.Actions;
        }
    }
}
