/*
 * Accumulates item and money rewards, merging entries with the same item name or currency by
 * summing their amounts. AddAward folds another set in through the same merging, which is how
 * ResourceManager combines rewards from several sources.
 */
using System.Collections.Generic;

public class RouletteAwards
{
	public List<ShopTemplateActionsItems> items = new List<ShopTemplateActionsItems>();
	public List<ShopTemplateActionsMoney> moneys = new List<ShopTemplateActionsMoney>();

	public void AddItem(string name, int amount)
	{
		// Name match is exact; the first entry found receives the amount.
		ShopTemplateActionsItems searchItem = items.Find(match => match.name.CompareTo(name) == 0);
		if (searchItem != null)
		{
			searchItem.amount += amount;
		}
		else
		{
			items.Add(new ShopTemplateActionsItems(name, amount, false));
		}
	}

	public void AddMoney(Currency currency, int amount)
	{
		ShopTemplateActionsMoney searchMoney = moneys.Find(match => match.currency == currency);

		if (searchMoney != null)
		{
			searchMoney.amount += amount;
		}
		else
		{
			// Money entries carry the fixed name "sample"; only currency and amount are used for
			// merging.
			moneys.Add(new ShopTemplateActionsMoney("sample", currency, amount, false));
		}
	}

	public void AddAward(RouletteAwards award)
	{
		foreach (ShopTemplateActionsItems item in award.items)
		{
			AddItem(item.name, item.amount);
		}

		foreach (ShopTemplateActionsMoney money in award.moneys)
		{
			AddMoney(money.currency, money.amount);
		}
	}

	public override string ToString()
	{
		string str = string.Empty;

		foreach (ShopTemplateActionsItems item in items)
		{
			str += item.name + " - " + item.amount + "\n";
		}

		foreach (ShopTemplateActionsMoney money in moneys)
		{
			str += money.currency + " " + money.amount + "\n";
		}

		return str;
	}
}
