/*
 * XML-mapped bonus rules. An essence is active between its start and end dates, names what it
 * counts in a purchase, and lists awards per purchase source. Each award turns a required count
 * into an issued count.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("essences")]
public class Essences
{
    [XmlAttribute("name")]
    public string Name;

    [XmlElement("source")]
    public EssencesSource[] Source;

    [XmlAttribute("date_start")]
    public DateTime DateStart = new DateTime(2000, 1, 1);

    [XmlAttribute("date_end")]
    public DateTime DateEnd = new DateTime(2030, 1, 1);

    public EssencesAwards[] GetAwards(EssenceSourceEnum essenceSource)
    {
        // A source named none applies to every purchase source and wins over one matching the
        // requested source; null means no awards.
        EssencesSource resultSource = Source.FirstOrDefault(source => source.Name == EssenceSourceEnum.none);
        if (resultSource != null)
        {
            return resultSource.Awards;
        }
        resultSource = Source.FirstOrDefault(source => source.Name == essenceSource);
        if (resultSource != null)
        {
            return resultSource.Awards;
        }
        return null;
    }

    public bool IsUpToDate()
    {
        DateTime _time = MyNetworkTime.Instance.GetTimeUTC();
        // Both bounds are exclusive and are checked against network UTC time.
        return _time > DateStart && _time < DateEnd;
    }
}

[XmlType("awards")]
public class EssencesAwards
{
    [XmlAttribute("name")]
    public string Name;

    [XmlAttribute("count_issued")]
    public int CountIssued;

    [XmlAttribute("count_required")]
    public int CountRequired;

    public int GetMultiplier(int amount)
    {
        // Integer division: 7 collected with CountRequired 3 gives 2; a CountRequired of zero
        // throws DivideByZeroException.
        return amount / CountRequired;
    }

    public ShopTemplateCategory GetCategory()
    {
        // Item templates are checked before NPC templates and the fixed names, so a name matching
        // a template takes that category.
        if (ParseObjects.instance.items.GetTemplate(Name) != null)
        {
            return ShopTemplateCategory.Item;
        }
        if (ParseObjects.instance.npcs.GetTemplateByName(Name) != null)
        {
            return ShopTemplateCategory.Pet;
        }
        if (Name == "CRYSTAL_EGG")
        {
            return ShopTemplateCategory.CrystalEgg;
        }
        if (Name == "GOLD")
        {
            return ShopTemplateCategory.Gold;
        }
        if (Name == "ANCILLARY")
        {
            return ShopTemplateCategory.Ancillary;
        }

        return ShopTemplateCategory.None;
    }
}
