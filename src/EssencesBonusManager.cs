/*
 * Computes bonus rewards for a purchase. For each active essence whose named item, currency or pet
 * appears in the purchase, its awards for the purchase source are scaled and appended to copies of
 * the purchase arrays. The result is a new ShopTemplate holding the original entries followed by
 * bonus entries flagged true. The input arrays are not modified, and null inputs become empty
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EssencesBonusManager
{
    /// <summary>
    /// The instance is created lazily on first access.
    /// </summary>
    public static EssencesBonusManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EssencesBonusManager();
            }
            return _instance;

        }
    }

    private static EssencesBonusManager _instance;

    public ShopTemplate CheckForBonus(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, EssenceSourceEnum source)
    {
        List<Essences> _essences = ParseObjects.instance.Essences.GetEssences();
        ShopTemplate result = new ShopTemplate();
        List<ShopTemplateActionsItems> _itemsTemlate = new List<ShopTemplateActionsItems>();
        List<ShopTemplateActionsMoney> _moneysTemlate = new List<ShopTemplateActionsMoney>();
        List<ShopTemplateActionsPet> _petsTemlate = new List<ShopTemplateActionsPet>();
        if (items != null)
        {
            _itemsTemlate = items.ToList();
        }
        if (moneys != null)
        {
            _moneysTemlate = moneys.ToList();
        }
        if (pets != null)
        {
            _petsTemlate = pets.ToList();
        }
        // Essences are processed in collection order, so their bonuses are appended in that order.
        foreach (Essences essence in _essences)
        {
            if (essence.IsUpToDate())
            {
                // Both an amount of zero and the -1 not-found result skip the essence.
                int _amount = GetAmountOfItem(items, moneys, pets, essence.Name);
                if (_amount > 0)
                {
                    EssencesAwards[] _awards = essence.GetAwards(source);
                    if (_awards != null)
                    {
                        foreach (EssencesAwards award in _awards)
                        {
                            // E.g. an amount of 5 with CountRequired 2 and CountIssued 3 gives
                            // multiplier 2 and a bonus of 6.
                            int _multiplier = award.GetMultiplier(_amount);
                            ShopTemplateCategory _awardCategory = award.GetCategory();
                            if (_multiplier > 0)
                            {
                                // Categories not listed, such as None, add nothing.
                                switch (_awardCategory)
                                {
                                    case ShopTemplateCategory.Item:
                                        _itemsTemlate.Add(new ShopTemplateActionsItems(award.Name, award.CountIssued * _multiplier, true));
                                        break;
                                    case ShopTemplateCategory.Pet:
                                        // A pet award adds one pet with NORMAL colour, whatever
                                        // the multiplier.
                                        _petsTemlate.Add(new ShopTemplateActionsPet(award.Name, NPCColorEnum.NORMAL, true));
                                        break;
                                    case ShopTemplateCategory.Gold:
                                        _moneysTemlate.Add(new ShopTemplateActionsMoney(award.Name, Currency.GOLD, award.CountIssued * _multiplier, true));
                                        break;
                                    case ShopTemplateCategory.CrystalEgg:
                                        _moneysTemlate.Add(new ShopTemplateActionsMoney(award.Name, Currency.CRYSTAL_EGG, award.CountIssued * _multiplier, true));
                                        break;
                                    case ShopTemplateCategory.Ancillary:
                                        _moneysTemlate.Add(new ShopTemplateActionsMoney(award.Name, Currency.ANCILLARY, award.CountIssued * _multiplier, true));
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
        result.items = _itemsTemlate.ToArray();
        result.money = _moneysTemlate.ToArray();
        result.pet = _petsTemlate.ToArray();
        return result;
    }

    /// <summary>
    /// Looks the name up in items, then money, then pets, and returns the first match; later arrays
    /// are not checked once one matches.
    /// </summary>
    private int GetAmountOfItem(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, string name)
    {
        if (items != null)
        {
            ShopTemplateActionsItems _itemTamplate = items.FirstOrDefault(itm => itm.name == name);
            if (_itemTamplate != null)
            {
                return _itemTamplate.amount;
            }
        }
        if (moneys != null)
        {
            // A money entry matches by its own name or by its currency name.
            ShopTemplateActionsMoney _moneyTamplate = moneys.FirstOrDefault(itm => {
                return itm.name == name || itm.currency.ToString() == name;
            } );
            if (_moneyTamplate != null)
            {
                return _moneyTamplate.amount;
            }
        }
        if (pets != null)
        {
            // Pet names compare case-insensitively, unlike item and money names, and a matching
            // pet counts as one.
            ShopTemplateActionsPet _petTamplate = pets.FirstOrDefault(itm => itm.name.ToLowerInvariant() == name.ToLowerInvariant());
            if (_petTamplate != null)
            {
                return 1;
            }
        }
        // -1 marks the name as absent from the purchase.
        return -1;
    }
}
