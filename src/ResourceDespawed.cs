/*
 * Records one despawned resource and when it respawns, in an XML-serializable form. The
 * parameterless constructor is needed by XmlSerializer.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlType("despawned_res")]
public class ResourceDespawed
{
	[XmlAttribute("id")]
	public int id;

	[XmlAttribute("time")]
	public long time;

	public ResourceDespawed()
	{
	}

	public ResourceDespawed(int id, long time)
	{
		this.id = id;
		this.time = time;
	}
}
