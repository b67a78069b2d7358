/*
 * Fills a popup with the name, description, icon and count of a reward. The name is checked as an
 * item template, then an NPC template, then a Currency enum name, and the first match supplies the
 * data. An unknown name logs an error and leaves the popup as it was.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemInfo : MonoBehaviour
{
	public Image imgIcon;
	public Text textItemName;
	public Text textItemDescr;
	public Text textItemCount;

	public class RewardItemInfoData
	{
		public string name;
		public string description;
		public Sprite icon;
	}

	public void Show(string itemName, int itemCount)
	{
		RewardItemInfoData info;

		// Short-circuiting stops at the first kind that matches, so an item wins over an NPC or
		// currency with the same name.
		if (!IsItem(itemName, out info) && !IsNPC(itemName, out info) && !IsCurrency(itemName, out info))
		{
			Debug.LogError(string.Format("{0} is not Item, NPC, Currency", itemName));
			return;
		}

		SetInfo(info, itemCount);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public bool IsItem(string itemName, out RewardItemInfoData info)
	{
		info = new RewardItemInfoData();
		ItemTemplate template = ParseObjects.instance.items.GetTemplate(itemName);

		if(template == null)
		{
			return false;
		}

		info.name = template.GetNameLocalization();
		info.description = template.GetInfoLocalization();
		info.icon = template.GetIcon();

		return true;
	}

	public bool IsNPC(string itemName, out RewardItemInfoData info)
	{
		info = new RewardItemInfoData();
		NPCTemplate template = ParseObjects.instance.npcs.GetTemplateByName(itemName);

		if (template == null)
		{
			return false;
		}

		info.name = template.GetNameLocalization();
		// NPCs have no description, so the field is cleared rather than left from a previous
		// showing.
		info.description = string.Empty;
		info.icon = template.GetIcon();

		return true;
	}

	public bool IsCurrency(string itemName, out RewardItemInfoData info)
	{
		info = new RewardItemInfoData();
		Currency currency;
		try
		{
			// Enum.Parse also accepts numeric strings, so a value like "999" can parse here
			// without naming a currency.
			currency = (Currency)Enum.Parse(typeof(Currency), itemName);
		}
		catch (ArgumentException)
		{
			return false;
		}

		// Rejects numeric strings that parsed to values the enum does not define.
		if(! Enum.IsDefined(typeof(Currency), currency))
		{
			return false;
		}

		info.name = Balance.GetNameLocalization(currency);
		info.description = Balance.GetDescriptionLocalization(currency);
		info.icon = MyLoad.GetIcon(currency);

		return true;
	}

	private void SetInfo(RewardItemInfoData info, int count)
	{
		// Unity's bool conversion skips fields left unassigned in the inspector or destroyed.
		if (textItemCount)
		{
			textItemCount.text = count.ToString();
		}

		if (textItemName)
		{
			textItemName.text = info.name;
		}

		if (textItemDescr)
		{
			textItemDescr.text = info.description;
		}

		if (imgIcon)
		{
			imgIcon.sprite = info.icon;
		}
	}
}
