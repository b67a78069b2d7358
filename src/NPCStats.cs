/*
 * XML-mapped combat and movement stats for an NPC template; the integer attributes default to 0
 * and attack_speed defaults to 1000. The animal controllers assign walk_speed and run_speed to the
 * nav agent's speed, and attack is the value passed on when the player or pet is hit.
 */
using System.Xml.Serialization;


	public class NPCStats
		{
			[XmlAttribute("max_hp")]
			public int max_hp;

			[XmlAttribute("walk_speed")]
			public int walk_speed;
			
			[XmlAttribute("run_speed")]
			public int run_speed;

		[XmlAttribute("fly_speed")]
		public int fly_speed;
			
			[XmlAttribute("attack")]
			public int attack;

			[XmlAttribute("attack_speed")]
			public float attack_speed = 1000f;
			
			
			public override string ToString ()
			{
				string result = string.Empty;
				result += "Stats:" + " "+
					"max_hp " + max_hp.ToString()+ " "+
					"walk_speed " + walk_speed.ToString()+ " "+
					"run_speed " + run_speed.ToString()+ " "+
					"attack " + attack.ToString()+ " "+
					"attack_speed " + attack_speed.ToString();
				
				return result;
			}
		}
