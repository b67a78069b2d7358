/*
 * Quest objective read from XML attributes: a QuestsType, a template name and a count.
 */
using System.Xml.Serialization;
using UnityEngine;
 
public class Objective
{
	  [XmlAttribute("thing")]
        public QuestsType thing;
        
        [XmlAttribute("template_name")]
        public string template_name;
        
        [XmlAttribute("count")]
        public int count;
}
