/*
 * Serializable base for a tracked goal: CurrentAmount counts progress toward Amount, and
 * ActionChecker.CheckActionCondition stores that comparison in Check. UpdateVersion refreshes
 * layout and target fields from a newer definition and leaves this instance's progress alone.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    /// <summary>
    /// XmlSerializer only accepts a derived type in an action element if it is listed here, so each
    /// new subtype must be added.
    /// </summary>
    [XmlInclude(typeof(Time))]
    [XmlInclude(typeof(Get))]
    [XmlInclude(typeof(Use))]
    [XmlInclude(typeof(Destruction))]
    [XmlInclude(typeof(Accustom))]
    [XmlInclude(typeof(Spend))]
    [XmlInclude(typeof(Implement))]
    [XmlInclude(typeof(Resurrect))]
    [XmlInclude(typeof(CallPet))]
    [XmlInclude(typeof(ButtonAction))]
    public abstract class Action
    {
        [XmlElement("coordinates")] public RectCoords Coords;
        [XmlElement("max_amount", IsNullable = true)] public float? MaxAmount;

        [XmlAttribute("current_amount")] public float CurrentAmount;
        [XmlAttribute("check")] public bool Check;
        [XmlAttribute("icon")] public string Icon;
        [XmlAttribute("amount")] public float Amount = 1;
        [XmlAttribute("desc")] public string Text;
        
        [XmlElement("weight", IsNullable = true)] public float? Weight;
        [XmlElement("currency_skip", IsNullable = true)] public Currency? CurrencySkip;
        [XmlAttribute("cost")] public float Cost = 0;
        [XmlAttribute("switch")] public SkipSwitch Switch;

        /// <summary>
        /// Coords is kept when the source has none; Amount and Weight are copied as they are, so a
        /// null Weight clears this one.
        /// </summary>
        public void UpdateVersion(Action action)
        {
            if (action.Coords != null)
            {
                this.Coords = action.Coords;
            }
            Amount = action.Amount;
            Weight = action.Weight;
        }
    }
}
