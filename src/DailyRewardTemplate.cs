/*
 * One daily reward given as currency and amount XML attributes, with its icon looked up by
 * currency.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("daily_reward")]
public class DailyRewardTemplate 
{
	[XmlAttribute("currency")]
	public Currency currency;
	[XmlAttribute("amount")]
	public int amount;

	public Sprite GetIcon ()
	{
		return MyLoad.GetIcon (currency);
	}
}
