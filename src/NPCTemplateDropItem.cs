/*
 * One XML-mapped drop entry: GetReward adds amount of the named item when a roll passes random, a
 * chance from 0 to 1 whose default of 1 makes the drop certain.
 */
using System.Xml.Serialization;



	[XmlTypeAttribute("drop_item")]
	public class NPCTemplateDropItem
	{


		[XmlAttributeAttribute("name")]
		public string name;

		[XmlAttributeAttribute("amount")]
		public int amount;

		[XmlAttributeAttribute("weight")]
		public int weight;

		[XmlAttributeAttribute("random")]
		public float random  = 1f;

		
		public override string ToString ()
		{
			string result = string.Empty;
			result += "Drop Item:" + " "+
				"name "+ name +
				" amount "+amount.ToString()+
				" random "+random.ToString()+
				" weight "+weight.ToString();

			return result;
		}
	}
