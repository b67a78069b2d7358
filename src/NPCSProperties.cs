/*
 * XML-mapped tuning values for an NPC; missing attributes leave 0, except respawn_time, which
 * defaults to 300. spawn_radius bounds the NavMesh search for the spawn point.
 */
using System.Xml.Serialization;


	
	public class NPCSProperties
		{
			[XmlAttribute("spawn_radius")]
			public int spawn_radius = 0;

		[XmlAttribute("stopping_distance")]
		public int stopping_distance = 0;

		[XmlAttribute("danger_distance")]
		public int danger_distance = 0;

		[XmlAttribute("despawn_delay")]
		public int despawn_delay = 0;

			
			
			[XmlAttribute("respawn_time")]
			public int respawn_time = 300;
		}
