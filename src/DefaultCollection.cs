/*
 * Deserializes a "default" XML element into float settings: armor and weapon factors, base
 * creature stats, resource and NPC timing, and ad timers. It can also format them for logging.
 * LoadFromTextAsset reads a Resources text asset and passes its text to LoadFromText. LoadFromText
 * can also parse a string from any other source.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlType("default")]
public class DefaultCollection 
{
	/// <summary>
	/// Public fields without XML attributes map to child elements with the same names; a missing
	/// element leaves the field at 0.
	/// </summary>
	public float ArmorK;
	public float WeaponK;


	//DINO
	public float DEFAULT_HP;
	public float DEFAULT_FOOD;
	public float DEFAULT_OXYGEN;
	public float DEFAULT_ATTACK;
	public float DEFAULT_ATTACK_SPEED;
	public float DEFAULT_ATTACK_RANGE;
	public float DEFAULT_ATTACK_RANGE_WATER_KOEFF;
	public float DEFAULT_DEFENSE;
	public float RESOURCE_COLLECT_SPEED;
	public float NPC_ATTACK_DELAY;

	//ADS
	public float ADS_TIMER;
	public float ADS_TIMER_SHOW;

	public static DefaultCollection LoadFromTextAsset(string path)
	{
		// A missing asset makes Resources.Load return null, so reading .text throws.
		return LoadFromText(Resources.Load<TextAsset>(path).text);
	}

	public static DefaultCollection LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(DefaultCollection), new XmlRootAttribute("default"));
		DefaultCollection result = serializer.Deserialize(new StringReader(text)) as DefaultCollection;
		return result;
	}

	public override string ToString ()
	{
		// No newline follows the prefix, so the ArmorK entry shares its first line.
		string str = "DefaultCollection: ";
		str += " ArmorK: " + ArmorK + "\n";
		str += " WeaponK: " + WeaponK + "\n";
		str += " DEFAULT_HP: " + DEFAULT_HP + "\n";
		str += " DEFAULT_FOOD: " + DEFAULT_FOOD + "\n";
		str += " DEFAULT_ATTACK: " + DEFAULT_ATTACK + "\n";
		str += " DEFAULT_ATTACK_SPEED: " + DEFAULT_ATTACK_SPEED + "\n";
		str += " DEFAULT_ATTACK_RANGE: " + DEFAULT_ATTACK_RANGE + "\n";
		str += " DEFAULT_DEFENSE: " + DEFAULT_DEFENSE + "\n";
		str += " RESOURCE_COLLECT_SPEED: " + RESOURCE_COLLECT_SPEED + "\n";
		str += " NPC_ATTACK_DELAY: " + NPC_ATTACK_DELAY + "\n";
		//ADS
		str += " ADS_TIMER: " + ADS_TIMER + "\n";
		str += " ADS_TIMER_SHOW: " + ADS_TIMER_SHOW + "\n";
		
		return str; 
	}
}
