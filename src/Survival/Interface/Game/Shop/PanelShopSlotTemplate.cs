/*
 * Fills one reusable shop slot from a ShopTemplate and turns clicks on it into purchases.
 * SetTemplate resets the slot's visuals, shows the icon, name and ribbon mark, then for GOLD and
 * EGG items sets the currency icon, asks CheckBonus whether the active user sale is a category
 * bonus for that category to show the extra amount, and picks a fixed price label by the
 * template's property name. CheckBonus fills SalesChecker's current sale from the parsed user sale
 * data the first time it finds none. ClickItem sends GOLD and EGG packs to per-pack SDK purchase
 * calls and ITEM entries to the owning panel's BuyItem.
 */
using Survival.Interface.Game.Sales;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    /// <summary>
    /// Slot in shop window controller.
    /// </summary>
    public class PanelShopSlotTemplate : MonoBehaviour
    {
        public PanelShopGold panelShop;
        public Text textCurrencyAdd; //Current currency amount.
        public Text textCost; //Price text.
        public Image imgItem; //Item image.
        public Image imgCurrency; //Currency image for cost display. (gold/items/etc)
        public GameObject BonusRibbon;
        public Text BonusText;
        private ShopTemplate template; //Shop item.
        private Button thisBtn; //Shop item button.
        public GameObject[] bestPurchase; //VIP best purchase Mark. (yellow frame and image "best price")

        /// <summary>
        /// Check "Bonus" sale on category.
        /// </summary>
        /// <param name="cat">Category for check.</param>
        /// <param name="pars">Bonus sale parameters.</param>
        /// <returns>True, if bonus sale found.</returns>
        private bool CheckBonus(ShopCategory cat, out CategoryBonusSaleParams pars)
        {
            // The current sale is copied from the parsed user data only while none is set, so
            // later calls reuse whatever object SalesChecker already holds.
            if (SalesChecker.Instance.CurrentSale == null)
            {
                SalesChecker.Instance.CurrentSale = ParseObjects.instance.CurrentUserSale;
            }

            CategoryBonusSale bs;
            // Only an active sale that casts to CategoryBonusSale counts; discount or group sales
            // fall through and report no bonus.
            if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out bs))
            {
                var sale = from q in bs.CategoriesSale.AsEnumerable() where q.SaleCategory == cat select q;
                if (sale.Any())
                {
                    // If several list entries name the same category, the first one in list order
                    // wins.
                    pars = sale.ToList()[0];
                    return true;
                }                
            }
            // The out parameter must be assigned on every path, so callers get null whenever this
            // returns false.
            pars = null;
            return false;
        }

        /// <summary>
        /// Set shop item updates element.
        /// </summary>
        /// <param name="newTemplate">New shop item.</param>
        public void SetTemplate(ShopTemplate newTemplate)
        {
            template = newTemplate;
            gameObject.SetActive(true);
            // Slots are reused, so the bonus ribbon is hidden first and only shown again below
            // when a bonus is found for this item.
            BonusRibbon.SetActive(false);

            imgItem.sprite = template.GetShopIcon();
            textCurrencyAdd.text = template.properties.name;
            // Every best-purchase mark is cleared before at most one is turned on, so a reused
            // slot never keeps an earlier mark.
            Array.ForEach(bestPurchase, r => r.SetActive(false));
            if (newTemplate.ribbon != ShopItemRibbon.NONE)
            {
                // The ribbon value minus one indexes bestPurchase; for example a ribbon with value
                // 1 shows bestPurchase[0].
                bestPurchase[(int)newTemplate.ribbon - 1].SetActive(true);
            }

            switch (newTemplate.type)
            {
                case ShopItemType.GOLD:
                    imgCurrency.sprite = MyLoad.GetIcon(Currency.GOLD);

                    CategoryBonusSaleParams bonus;
                    if (CheckBonus(ShopCategory.GOLD, out bonus))
                    {
                        BonusRibbon.SetActive(true);
                        // Only the extra amount is shown: a coefficient of 1.25 on an amount of
                        // 1200 gives 0.25 * 1200 = 300, displayed as "+300"; fractions are
                        // floored.
                        BonusText.text = "+" + Mathf.FloorToInt((bonus.SaleQuantityCoef - 1f) * newTemplate.money[0].amount);
                    }

                    // The price label is picked by property name; a name not listed leaves
                    // textCost with whatever text it had from earlier use.
                    switch (template.properties.name)
                    {
                        case "84000": textCost.text = "￥ 6"; break;
                        case "1200": textCost.text = "￥ 1"; break;
                        case "3120": textCost.text = "￥ 2"; break;
                        case "7200": textCost.text = "￥ 3"; break;
                        case "15600": textCost.text = "￥ 4"; break;
                        case "40800": textCost.text = "￥ 5"; break;
                    }
                    break;
                case ShopItemType.EGG:
                    imgCurrency.sprite = MyLoad.GetIcon(Currency.CRYSTAL_EGG);

                    // Reuses the bonus variable declared in the GOLD case, since both cases share
                    // one switch scope.
                    if (CheckBonus(ShopCategory.CRYSTAL_EGG, out bonus))
                    {
                        BonusRibbon.SetActive(true);
                        BonusText.text = "+" + Mathf.FloorToInt((bonus.SaleQuantityCoef - 1f) * newTemplate.money[0].amount);
                    }

                    switch (template.properties.name)
                    {
                        case "100": textCost.text = "￥ 6"; break;
                        case "1": textCost.text = "￥ 1"; break;
                        case "5": textCost.text = "￥ 2"; break;
                        case "10": textCost.text = "￥ 3"; break;
                        case "25": textCost.text = "￥ 4"; break;
                        case "50": textCost.text = "￥ 5"; break;
                    }
                    break;
                // Other types, such as ITEM, leave the currency icon and cost text untouched by
                // this method.
                default: break;
            }
        }

        /// <summary>
        /// Hide element from shop window and clear image.
        /// </summary>
        public void Hide()
        {
            // The sprite is cleared before hiding so the slot holds no reference to the old icon.
            imgItem.sprite = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shop window element click event.
        /// </summary>
        public void ClickItem()
        {
            // Does nothing until SetTemplate has stored a template and panelShop is assigned.
            if ((this.panelShop != null) && (template != null))
            {
                switch (template.type)
                {
                    case ShopItemType.GOLD:
                        // Packs are matched on template.name, not on the property name used for
                        // price labels; an unmatched name buys nothing.
                        switch (template.name)
                        {
                            case "coinpack6": UnityCallSDK.Instance.BuyCoin84000(null); break;
                            case "coinpack1": UnityCallSDK.Instance.BuyCoin1200(null); break;
                            case "coinpack2": UnityCallSDK.Instance.BuyCoin3120(null); break;
                            case "coinpack3": UnityCallSDK.Instance.BuyCoin7200(null); break;
                            case "coinpack4": UnityCallSDK.Instance.BuyCoin15600(null); break;
                            case "coinpack5": UnityCallSDK.Instance.BuyCoin40800(null); break;
                        }
                        break;
                    case ShopItemType.EGG:
                        switch (template.name)
                        {
                            case "eggpack6": UnityCallSDK.Instance.BuyCrystalEgg_100(null); break;
                            case "eggpack1": UnityCallSDK.Instance.BuyCrystalEgg_1(null); break;
                            case "eggpack2": UnityCallSDK.Instance.BuyCrystalEgg_5(null); break;
                            case "eggpack3": UnityCallSDK.Instance.BuyCrystalEgg_10(null); break;
                            case "eggpack4": UnityCallSDK.Instance.BuyCrystalEgg_25(null); break;
                            case "eggpack5": UnityCallSDK.Instance.BuyCrystalEgg_50(null); break;
                        }
                        break;
                    case ShopItemType.ITEM:
                        this.panelShop.BuyItem(template);
                        break;
                    default: break;
                }               
            }
        }

        /// <summary>
        /// Set element button interactability.
        /// </summary>
        /// <param name="value">Interactability value.</param>
        public void SetBtn(bool value)
        {
            if (thisBtn == null)
            {
                // The Button is looked up once and cached; without one, the call changes nothing.
                thisBtn = GetComponent<Button>();
            }
            if (thisBtn != null)
            {
                thisBtn.interactable = value;
            }
        }
    }
}
