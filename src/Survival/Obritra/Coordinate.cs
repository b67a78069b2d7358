using System;
using System.Xml.Serialization;

namespace Survival.Obritra
{
	// A point on the island map (x and z of the world), where an atomic action happened.
	[Serializable]
	[XmlType("coordinate")]
	public class Coordinate
	{
		[XmlAttribute("x")] public float X;
		[XmlAttribute("z")] public float Z;
	}
}
