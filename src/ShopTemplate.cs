/*
 * Describes one shop offer read from XML: price, category and flags as attributes, plus the
 * add_item, add_money and add_pet actions it grants. When the offer holds exactly one add_item
 * action, the icon, name, description and count methods take their data from that item's
 * ItemTemplate in ParseObjects.instance.items. Otherwise they fall back to the properties element.
 * CanAddInOfferList filters offers by the ads setting and by pets the player already owns.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("shop_template")]
public class ShopTemplate
{
  [XmlAttribute("name")] public string name = string.Empty;
  [XmlAttribute("category")] public ShopCategory Category;
  [XmlAttribute("type")] public ShopItemType type;
  [XmlAttribute("currency")] public Currency currency;
  [XmlAttribute("cost")] public float cost;
  [XmlAttribute("isIgnore")] public bool isIgnore;
  [XmlAttribute("isnoads")] public bool isNoAds;
  [XmlAttribute("ribbon")] public ShopRibbon ribbon;

  /// <summary>
  /// Each array collects every repeated child element of that name, and starts empty so a template
  /// created with new has zero-length arrays for the Length checks below.
  /// </summary>
  [XmlElement("add_item")] public ShopTemplateActionsItems[] items = new ShopTemplateActionsItems[0];
  [XmlElement("add_money")] public ShopTemplateActionsMoney[] money = new ShopTemplateActionsMoney[0];
  [XmlElement("add_pet")] public ShopTemplateActionsPet[] pet = new ShopTemplateActionsPet[0];

  public ShopTemplateProperties properties;

  public Sprite GetShopIcon()
  {
    // Unlike GetIcon, always loads from the UI/Shop folder by the properties icon name, even for
    // single-item offers.
    return MyLoad.sprite("UI/Shop/" + properties.icon, false);
  }
  
  public Sprite GetIcon()
  {
    // A single-item offer shows that item's own icon, and returns null if the item name is not
    // among the parsed templates.
    if (items.Length == 1)
    {
      ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[0].name);
      if (itemTemplate == null) return null;

      return itemTemplate.GetIcon();
    }

    return MyLoad.GetIcon(this.properties.icon, false);
  }

  public string GetName()
  {
    if (items.Length == 1)
    {
      return ParseObjects.instance.items.GetTemplate(items[0].name).GetNameLocalization();
    }

    // Bundles and money or pet offers use properties.name as a localization key.
    return Localization.GetText(properties.name);
  }
  
  public string GetNameNotLocalization()
  {
    if (items.Length == 1)
    {
      return ParseObjects.instance.items.GetTemplate(items[0].name).itemName;
    }

    return properties.name;
  }

  public string GetDescription()
  {
    if (items.Length == 1)
    {
      return ParseObjects.instance.items.GetTemplate(items[0].name).GetDescriptionLocalization();
    }

    return Localization.GetText(properties.description);
  }

  public string GetItemDescription()
  {
    if (items.Length == 1)
    {
      ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[0].name);

      // Equippable items show their stats followed by their durability in place of the plain
      // description.
      if (itemTemplate.is_for_equip)
      {
        return string.Empty + itemTemplate.GetStatsLocalization() + itemTemplate.GetDurabilityLocalization();
      }

      return itemTemplate.GetDescriptionLocalization();
    }

    return Localization.GetText(properties.description);
  }

  public int GetCount()
  {
    if (items.Length == 1)
    {
      // A single item reports its stack amount, so amount 5 gives 5, while bundles and non-item
      // offers count as 1.
      return items[0].amount;
    }

    return 1;
  }

  public int GetItemsCount()
  {
    return this.items.Length;
  }

  public bool CanAddInOfferList()
  {
    // Offers flagged isnoads are left out when Balance.showAds is false.
    if(!Balance.showAds && isNoAds)
      return false;
    
    if (pet == null || pet.Length == 0)
      return true;

    // Any pet whose name and color the player has already bought removes the whole offer from the
    // list.
    foreach (var petAction in pet)
    {
      if (MyPlayer.instance.petCollection.isBuyColor(petAction.name, petAction.color)) return false;
    }

    return true;
  }
}

public abstract class ShopTemplateAction
{
  [XmlAttribute("name")] public string name;

  [XmlAttribute("int_number")] public int IntervalNumber = 0;
  /// <summary>
  /// Null when the XML has no weight element, and IsNullable makes a null value serialize as a nil
  /// element instead of being dropped.
  /// </summary>
  [XmlElement("weight", IsNullable = true)] public float? Weight = null;

  public bool Bonus = false;

  protected ShopTemplateAction()
  {
  }

  protected ShopTemplateAction(string name, bool bonus = false)
  {
    this.name = name;
    this.Bonus = bonus;
  }
}


[XmlType("add_item")]
public class ShopTemplateActionsItems : ShopTemplateAction
{
  [NonSerialized] private ItemTemplate _itemInfo;
  [XmlAttribute("amount")] public int amount = 1;
  [XmlElement("in_stock", IsNullable = true)] public int? InStock = null;

  /// <summary>
  /// Looks up the ItemTemplate by name on first read and caches it. The setter can prime or clear
  /// the cache, and a null lookup result is retried on the next read.
  /// </summary>
  public ItemTemplate itemInfo
  {
    get
    {
      if (_itemInfo == null)
      {
        _itemInfo = ParseObjects.instance.items.GetTemplate(this.name);
      }

      return _itemInfo;
    }
    set { _itemInfo = value; }
  }

  public ShopTemplateActionsItems()
  {
  }

  public ShopTemplateActionsItems(string name, int amount, bool bonus = false) : base(name, bonus)
  {
    this.amount = amount;
  }

  public override string ToString()
  {
    return string.Format("{0} {1} {2}", name, amount, Weight);
  }
}

[XmlType("add_money")]
public class ShopTemplateActionsMoney : ShopTemplateAction
{
  [XmlAttribute("currency")] public Currency currency;
  [XmlAttribute("amount")] public int amount;
  [XmlElement("in_stock", IsNullable = true)] public int? InStock = null;

  public ShopTemplateActionsMoney()
  {
  }

  public ShopTemplateActionsMoney(string name, Currency currency, int amount, bool bonus = false) : base(name, bonus)
  {
    this.currency = currency;
    this.amount = amount;
  }

  public override string ToString()
  {
    return string.Format("{0} {1} {2} {3}", name, currency, amount, Weight);
  }
}

[XmlType("add_pet")]
public class ShopTemplateActionsPet : ShopTemplateAction
{
  [XmlAttribute("color")] public NPCColorEnum color;
  [XmlElement("in_stock", IsNullable = true)] public int? InStock = null;

  public ShopTemplateActionsPet()
  {
  }

  public ShopTemplateActionsPet(string name, NPCColorEnum color, bool bonus = false) : base(name, bonus)
  {
    this.color = color;
  }
}

[XmlType("properties")]
public class ShopTemplateProperties
{
  [XmlAttribute("icon")] public string icon = string.Empty;
  [XmlAttribute("name")] public string name = string.Empty;
  [XmlAttribute("description")] public string description = string.Empty;
}
