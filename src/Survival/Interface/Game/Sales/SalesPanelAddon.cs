/*
 * Draws the active sale onto the shop interface. Category toggles get a bonus or discount sprite
 * and a localized label, and the shown shop item gets ribbons with a new price, a discount percent
 * or an extra quantity. The sale is read through SalesChecker.Instance.CurrentSale, and
 * CastHelper.Cast tells the four sale kinds apart: group sales list goods by shop name, while
 * category sales list whole categories. Init must run before any update, because it builds the
 * lookup from category to toggle index. SalesChecker calls UpdateCurrentSale on each check, and
 * UpdateShopItemSale resets and redraws the ribbons for one item.
 */
namespace Survival.Interface.Game.Sales
{
    using Survival.Interface.Game.Shop;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class SalesPanelAddon : MonoBehaviour
    {
        public Sprite BonusSprite;
        public Sprite DiscountSprite;
        [Header("Toggles")]
        public Image[] GroupSaleImages;
        public Text[] GroupSaleText;
        [Space(10f), Header("New Price")]
        public GameObject NewPricePlank;
        public Text NewPriceText;
        public GameObject PricePercentCoefRibbon;
        public Text PricePercentCoefText;
        [Space(10f), Header("New Quantity")]
        public GameObject NewQuantityRibbon;
        public Text MainItemsCounText;
        public Text AddedItemCountText;
        [Space(10f), Header("Add Coins")]
        public GameObject AddCoinsRibbon;
        public PanelShopGold PanelGold;
        /// <summary>
        /// Built in Init. Each entry lights the toggle for one category, and GOLD and CRYSTAL_EGG
        /// map to empty actions.
        /// </summary>
        private Dictionary<ShopCategory, Action<Sprite, string>> _categoryToggleActions;

        private void SetOffSalesSprites()
        {
            // Hides every toggle image so that only the categories in the current sale are lit
            // afterwards.
            foreach (Image image in this.GroupSaleImages)
            {
                image.gameObject.SetActive(false);
            }
        }

        private void SetCategorySaleToggle(int i, Sprite sprite, string key)
        {
            // Indexes past the image array are skipped. GroupSaleText must be at least as long as
            // GroupSaleImages.
            if (i < this.GroupSaleImages.Length)
            {
                this.GroupSaleImages[i].sprite = sprite;
                this.GroupSaleImages[i].gameObject.SetActive(true);
                this.GroupSaleText[i].text = Localization.GetText(key);
            }
        }

        private void SetNewItemAmount(ShopTemplate shopItem, int addAmount)
        {
            this.NewQuantityRibbon.SetActive(true);
            // For a single item, the texts "x10" and "+5" show the base and bonus amounts. For
            // several items, the main text shows only addAmount and the second text is emptied.
            if (shopItem.items.Length == 1)
            {
                this.MainItemsCounText.text = "x" + shopItem.items[0].amount;
                this.AddedItemCountText.text = "+" + addAmount;
            }
            else
            {
                this.MainItemsCounText.text = "x" + addAmount;
                this.AddedItemCountText.text = string.Empty;
            }
        }

        private void SetNewItemPrice(ShopTemplate shopItem, CategoryDiscountSaleParams discParams)
        {
            // Coef 0.75 gives 25 and the text "-25%"; with cost 120, the new price is 90 after
            // flooring.
            float num = (1f - discParams.SaleCostCoef) * 100f;
            this.PricePercentCoefText.text = "-" + num + "%";
            this.SetNewItemPrice(shopItem, (float)Mathf.FloorToInt(((float)shopItem.cost) * discParams.SaleCostCoef));
        }

        /// <summary>
        /// Only the overload that takes discount params writes the percent text; this one shows the
        /// price plank and turns the ribbon on.
        /// </summary>
        private void SetNewItemPrice(ShopTemplate shopItem, float newPrice)
        {
            this.NewPricePlank.SetActive(true);
            this.NewPriceText.text = newPrice.ToString();
            this.PricePercentCoefRibbon.SetActive(true);
        }

        private void SetOffItemSaleElements()
        {
            // Called before each item so that ribbons from a previously shown item do not stay
            // visible.
            this.NewPricePlank.SetActive(false);
            this.PricePercentCoefRibbon.SetActive(false);
            this.NewQuantityRibbon.SetActive(false);
        }

        private void UpdateCategoryToggles(CategorySaleParams category)
        {
            // The sprite and localization key depend only on the params type, and the category
            // picks which toggle is lit. A category missing from the lookup throws
            // KeyNotFoundException.
            if (CastHelper.Cast<CategoryBonusSaleParams>(category, out CategoryBonusSaleParams params2))
            {
                this._categoryToggleActions[params2.SaleCategory].Invoke(this.BonusSprite, "#Bonus");
            }
            else if (CastHelper.Cast<CategoryDiscountSaleParams>(category, out CategoryDiscountSaleParams params3))
            {
                this._categoryToggleActions[params3.SaleCategory].Invoke(this.DiscountSprite, "#Discount");
            }
        }

        private void UpdateCategorySale(IEnumerable<CategorySaleParams> categories)
        {
            foreach (CategorySaleParams params2 in categories)
            {
                this.UpdateCategoryToggles(params2);
            }
        }

        private void UpdateCategoryCurrentItemShopInterface(ShopTemplate shopItem, Sale catSale)
        {
            CategorySaleParams itemParams;
            if (CastHelper.Cast<CategoryBonusSale>(catSale, out CategoryBonusSale sale))
            {
                itemParams = sale.CategoriesSale.ToList<CategoryBonusSaleParams>().Find(x => (x.SaleCategory == shopItem.Category));
            }
            else
            {
                // Any sale that is not a category bonus is treated here as a category discount.
                CastHelper.Cast<CategoryDiscountSale>(catSale, out CategoryDiscountSale sale2);
                itemParams = sale2.CategoriesSale.ToList<CategoryDiscountSaleParams>().Find(x => (x.SaleCategory == shopItem.Category));
            }
            // Items whose category is not in the sale keep all ribbons hidden.
            if (itemParams != null)
            {
                if (CastHelper.Cast<CategoryBonusSaleParams>(itemParams, out CategoryBonusSaleParams params2))
                {
                    int addAmount;
                    // For a single item, the bonus comes from the amount times the coefficient:
                    // amount 10 with coef 1.5 gives 15, so addAmount is 5.
                    if (shopItem.items.Length == 1)
                    {
                        float num2 = ((float)shopItem.items[0].amount) * params2.SaleQuantityCoef;
                        // Keeps the bonus at least one unit: amount 3 with coef 1.2 gives 3.6,
                        // less than one extra, so the total becomes 4 and +1 is shown.
                        if ((num2 - ((float)shopItem.items[0].amount)) < 1f)
                        {
                            num2 = shopItem.items[0].amount + 1;
                        }
                        addAmount = Mathf.FloorToInt(num2) - shopItem.items[0].amount;
                    }
                    else
                    {
                        // With several items, the coefficient itself, truncated, is shown as the
                        // bonus count; coef 2.7 shows 2.
                        addAmount = (int)params2.SaleQuantityCoef;
                    }
                    this.SetNewItemAmount(shopItem, addAmount);
                }
                else if (CastHelper.Cast<CategoryDiscountSaleParams>(itemParams, out CategoryDiscountSaleParams params3))
                {
                    this.SetNewItemPrice(shopItem, params3);
                }
            }
        }

        private void UpdateGroupCurrentItemShopInterface(ShopTemplate shopItem, Sale groupGoodSale)
        {
            SoleGoodSale sale4;
            if (CastHelper.Cast<GroupDiscountGoodSale>(groupGoodSale, out GroupDiscountGoodSale sale))
            {
                sale4 = sale.SaleGoods.ToList<SoleDiscountGoodSale>().Find(x => (x.ShopName == shopItem.name));
            }
            else
            {
                CastHelper.Cast<GroupBonusGoodSale>(groupGoodSale, out GroupBonusGoodSale sale2);
                sale4 = sale2.SaleGoods.ToList<SoleBonusGoodSale>().Find(x => (x.ShopName == shopItem.name));
            }
            // Goods are matched by shop name, and an item that is not listed shows no ribbon.
            if (sale4 != null)
            {
                if (CastHelper.Cast<SoleBonusGoodSale>(sale4, out SoleBonusGoodSale sale5))
                {
                    this.SetNewItemAmount(shopItem, sale5.AddItemsAmount);
                }
                else if (CastHelper.Cast<SoleDiscountGoodSale>(sale4, out SoleDiscountGoodSale sale6))
                {
                    this.SetNewItemPrice(shopItem, sale6.ShopNewCost);
                }
            }
        }

        private void UpdateGroupSale(Sale groupGoodSale)
        {
            IEnumerable<ShopCategory> enumerable4;
            CategorySaleParams category;
            if (CastHelper.Cast<GroupDiscountGoodSale>(groupGoodSale, out GroupDiscountGoodSale sale))
            {
                // The query is deferred, so the category lookup through shop templates runs when
                // the loop reads it. Distinct lights each category once, even when several goods
                // share it.
                enumerable4 = (from q in sale.SaleGoods.AsEnumerable<SoleDiscountGoodSale>() select ParseObjects.instance.shop.GetTemplate(q.ShopName).Category).Distinct<ShopCategory>();
                // A sale with no goods leaves all toggles off.
                if (!sale.SaleGoods.Any<SoleDiscountGoodSale>())
                {
                    return;
                }
                // The params object only selects the sprite and label in UpdateCategoryToggles.
                // One instance is reused, with its category changed on each pass.
                category = new CategoryDiscountSaleParams();
            }
            else
            {
                CastHelper.Cast<GroupBonusGoodSale>(groupGoodSale, out GroupBonusGoodSale sale2);
                enumerable4 = (from q in sale2.SaleGoods.AsEnumerable<SoleBonusGoodSale>() select ParseObjects.instance.shop.GetTemplate(q.ShopName).Category).Distinct<ShopCategory>();
                if (!sale2.SaleGoods.Any<SoleBonusGoodSale>())
                {
                    return;
                }
                category = new CategoryBonusSaleParams();
            }
            foreach (ShopCategory category2 in enumerable4)
            {
                category.SaleCategory = category2;
                this.UpdateCategoryToggles(category);
            }
        }

        public void UpdateShopItemSale(ShopTemplate shopItem)
        {
            this.SetOffItemSaleElements();
            if (SalesChecker.Instance.CurrentSale.ActiveSale != null)
            {
                if (CastHelper.Cast<GroupDiscountGoodSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupDiscountGoodSale sale))
                {
                    this.UpdateGroupCurrentItemShopInterface(shopItem, sale);
                }
                else if (CastHelper.Cast<GroupBonusGoodSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupBonusGoodSale sale2))
                {
                    this.UpdateGroupCurrentItemShopInterface(shopItem, sale2);
                }
                else if (CastHelper.Cast<CategoryBonusSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryBonusSale sale3))
                {
                    this.UpdateCategoryCurrentItemShopInterface(shopItem, sale3);
                }
                else if (CastHelper.Cast<CategoryDiscountSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryDiscountSale sale4))
                {
                    this.UpdateCategoryCurrentItemShopInterface(shopItem, sale4);
                }
            }
        }

        public void UpdateCurrentSale()
        {
            // Falls back to the saved sale state when SalesChecker has not set one yet.
            if (SalesChecker.Instance.CurrentSale == null)
            {
                SalesChecker.Instance.CurrentSale = ParseObjects.instance.CurrentUserSale;
            }

            // Clears all toggles before lighting those of the current sale.
            this.SetOffSalesSprites();
            if (CastHelper.Cast<GroupDiscountGoodSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupDiscountGoodSale sale))
            {
                this.UpdateGroupSale(sale);
            }
            else if (CastHelper.Cast<GroupBonusGoodSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out GroupBonusGoodSale sale2))
            {
                this.UpdateGroupSale(sale2);
            }
            else if (CastHelper.Cast<CategoryBonusSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryBonusSale sale3))
            {
                this.UpdateCategorySale(sale3.CategoriesSale);
            }
            else if (CastHelper.Cast<CategoryDiscountSale>(SalesChecker.Instance.CurrentSale.ActiveSale, out CategoryDiscountSale sale4))
            {
                this.UpdateCategorySale(sale4.CategoriesSale);
            }
        }

        public void Init()
        {
            Dictionary<ShopCategory, Action<Sprite, string>> dictionary = new Dictionary<ShopCategory, Action<Sprite, string>>();
            dictionary.Add(ShopCategory.Resources, (sprite, key) => this.SetCategorySaleToggle(0, sprite, key));
            dictionary.Add(ShopCategory.Instruments, (sprite, key) => this.SetCategorySaleToggle(1, sprite, key));
            dictionary.Add(ShopCategory.Weapons, (sprite, key) => this.SetCategorySaleToggle(2, sprite, key));
            dictionary.Add(ShopCategory.Clothes, (sprite, key) => this.SetCategorySaleToggle(3, sprite, key));
            dictionary.Add(ShopCategory.Buildings, (sprite, key) => this.SetCategorySaleToggle(4, sprite, key));
            dictionary.Add(ShopCategory.GOLD, delegate (Sprite sprite, string key) {
            });
            dictionary.Add(ShopCategory.CRYSTAL_EGG, delegate (Sprite sprite, string key) {
            });
            this._categoryToggleActions = dictionary;
            // Calls OnEnable directly so the toggles are drawn as soon as the lookup exists.
            this.OnEnable();
        }

        private void OnEnable()
        {
            // Redraws the toggles each time the panel is enabled, picking up sale changes made
            // while it was hidden.
            this.UpdateCurrentSale();
        }

        private void OnDisable()
        {
            // Clears the full-menu flag when the panel closes and frees assets that are no longer
            // referenced.
            MApplication.fullMenu = false;
            Resources.UnloadUnusedAssets();
        }

        private void Update()
        {
        }
    }

}
