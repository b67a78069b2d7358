/*
 * Runs the gold-priced item shop. One toggle per category selects which ITEM shop templates are
 * handed to PanelShopItemSelect. The two dictionaries map toggle index to category and back, so
 * the toggles and _category stay in step whichever way the tab is chosen. Buy gets the cost and
 * multiplier from SalesChecker, checks the player's gold and bag room, deducts the gold, logs the
 * spend and analytics, and shows the RewardPanel. If the bag has no room, it opens the
 * inventory-full panel instead.
 */
using System.Collections.Generic;
using Survival.Obritra;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItem : MonoBehaviour
    {
        public PanelShop panelShop = null;

        public GameObject panelInventoryIsFull;

        public Toggle[] toggleGroup;

        public PanelShopItemSelect panelSelectItem;

        /// <summary>
        /// Category currently shown, read by SetChild.
        /// </summary>
        private ShopCategory _category;

        public GameObject btnAddCoin;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Drops this panel's reference to the selected item's sprite while it is hidden.
        /// </summary>
        public void OnDisable()
        {
            panelSelectItem.imgIcon.sprite = null;
        }

        public void PanelInventoryIsFullShow()
        {
            panelInventoryIsFull.SetActive(true);
        }

        public void PanelInventoryIsFullHide()
        {
            panelInventoryIsFull.SetActive(false);
        }


        public void SetSelectType()
        {
            var type = GetActiveToggle();
            // An active toggle index with no entry in the map, anything above 4, throws
            // KeyNotFoundException.
            _category = _shopIntToCategories[type];
            SetChild();
        }

        private readonly Dictionary<int, ShopCategory> _shopIntToCategories = new Dictionary<int, ShopCategory> {
                { 0, ShopCategory.Resources },
                { 1, ShopCategory.Instruments },
                { 2, ShopCategory.Weapons },
                { 3, ShopCategory.Clothes },
                { 4, ShopCategory.Buildings }
            };

        /// <summary>
        /// Must stay the exact inverse of _shopIntToCategories so that both directions pick the
        /// same toggle.
        /// </summary>
        private readonly Dictionary<ShopCategory, int> _shopCategoriesToInt = new Dictionary<ShopCategory, int>
                                                                                  {
                                                                                      {ShopCategory.Resources, 0},
                                                                                      {ShopCategory.Instruments, 1},
                                                                                      {ShopCategory.Weapons, 2},
                                                                                      {ShopCategory.Clothes, 3},
                                                                                      {ShopCategory.Buildings, 4}
                                                                                  };

        public void SetSelectType(ShopCategory category)
        {
            foreach (var toggle in toggleGroup)
            {
                toggle.isOn = false;
            }
                // Indexes toggleGroup directly, so the group needs at least five toggles in this
                // category order.
                var type = _shopCategoriesToInt[category];

            toggleGroup[type].isOn = true;
            SetChild();
        }

        public void SelectItem(ShopTemplate shopTemplate)
        {
            // The category is switched first so that panelSelectItem holds that category's list
            // before Set(shopTemplate) searches it by name.
            SetSelectType(shopTemplate.Category);
            panelSelectItem.Set(shopTemplate);
        }

        public void AddCoin()
        {
            panelShop.SetSelectType(ShopItemType.GOLD);
        }

        /// <summary>
        /// Every item in the template must fit in the bag; the check stops at the first one that
        /// doesn't. A template with no items passes.
        /// </summary>
        public bool CheckAddItem(ShopTemplate shopTemplate, int addAmount)
        {
            for (int i = 0; i < shopTemplate.items.Length; i++)
            {
                string name = shopTemplate.items[i].name;
                int amount = shopTemplate.items[i].amount;
                amount = amount + addAmount;
                // addAmount is added once before the bag check, so an item of 5 with multiply 2
                // is checked as 7.
                if (!MyPlayer.instance.CheckAddItem(name, amount))
                {
                    return false;
                }
            }
            return true;
        }

        public void Buy(ShopTemplate template,string place)
        {
            int cost;
            int multiply;
            // The cost and multiplier come from the current sale, not from template.cost. If the
            // player lacks the gold, nothing happens and no message is shown.
            SalesChecker.Instance.GetCurrentCostAmount(template,out cost,out multiply);

            if (Balance.golds >= cost)
            {
                // The bonus is computed before the room check, but it is only granted if the
                // purchase goes through.
                var shopItem = EssencesBonusManager.Instance.CheckForBonus(template.items, template.money, template.pet,
                    EssenceSourceEnum.shop);
                if (CheckAddItem(template,multiply))
                {
                    // Gold is deducted only after the bag check passes, so a full bag costs
                    // nothing.
                    Balance.golds -= cost;
                    AtomicActionChecker.AddAction(new Survival.Obritra.AtomicSpend()
                    {
                        Position = new Survival.Obritra.Coordinate()
                        {
                            X = SceneIsland.instance.player.position.x,
                            Z = SceneIsland.instance.player.position.z
                        },
                        Time = MyNetworkTime.Instance.GetTimeUTC(),
                        From = new Survival.Obritra.ActionEntityWhereFromShop(){Name="Gold"},
                        What = new Survival.Obritra.ActionEntityWhatCurrency(){Name="Gold",Subtype = Currency.GOLD,Amount = cost}
                    });

                    Analytics.ResourceEvent(template, place);

                    RewardPanel.Instance.Show(shopItem.items, shopItem.money, shopItem.pet, Currency.GOLD,
                        new Survival.Obritra.ActionEntityWhereFromShop());
                }
                else
                {
                    PanelInventoryIsFullShow();
                }
            }
        }


        void OnEnable()
        {
            // The add-coin button always ends up inactive after these two calls.
            btnAddCoin.gameObject.SetActive(true);
            btnAddCoin.gameObject.SetActive (false);
            SetSelectType();
        }

        private void SetChild()
        {
            // Only ITEM-type templates of the current category are listed.
            List<ShopTemplate> selectItems = ParseObjects.instance.shop.GetTemplatesType(ShopItemType.ITEM, _category);

            panelSelectItem.Set(selectItems);
        }


        private int GetActiveToggle()
        {
            // Returns the index of the first toggle that is on, or 0 when none is.
            for (int i = 0; i < toggleGroup.Length; i++)
                if (toggleGroup[i].isOn)
                    return i;
            return 0;
        }
    }
}
