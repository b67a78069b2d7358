/*
 * XML-mapped action named accustom, with what and wherewith elements and a takeaway attribute.
 */
namespace Survival.Obritra
{
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute("accustom")]
    public sealed class Accustom : Action
    {

        [System.Xml.Serialization.XmlElementAttribute("what")]
        public ActionEntityWhat[] Whats;

        [System.Xml.Serialization.XmlElementAttribute("wherewith")]
        public ActionEntityWhereWith[] Withs;

        [System.Xml.Serialization.XmlAttributeAttribute("takeaway")]
        public bool TakeAway;

        /// <summary>
        /// Runs the base update, then copies TakeAway and the Whats array reference from the given
        /// action; Withs keeps its current value.
        /// </summary>
        public void UpdateVersion(Accustom accustom)
        {
            base.UpdateVersion(accustom);
            TakeAway = accustom.TakeAway;
            Whats = accustom.Whats;
        }
    }
}
