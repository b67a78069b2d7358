/*
 * Goal type whose targets are a set of What entities.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
    [Serializable, XmlType("call_pet")]
    public sealed class CallPet : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
        /// <summary>
        /// Hides the base method rather than overriding it, so Whats is refreshed only through a
        /// CallPet reference. The array is shared with the source, not copied.
        /// </summary>
        public void UpdateVersion(CallPet call)
        {
            base.UpdateVersion(call);
            this.Whats = call.Whats;
        }
    }
}
