/*
 * Hosts the shop window and switches between its two child panels: the item list bought with gold
 * and the pack list shown for the gold and egg tabs. The selected tab comes from the toggle group
 * index (0 item, 1 gold, 2 egg) and is stored in selectType. SetChild then shows one child panel
 * and hides the other. Other code can jump straight to a tab or an item through the typed
 * SetSelectType or SelectItem, which set the toggles first so the toggles and selectType agree.
 */
using Survival.Interface.Game.Sales;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShop : MonoBehaviour
    {
        public PanelShopGold shopGold = null;
        public PanelShopItem shopItem = null;
        public ShopItemType selectType;
        public Toggle[] toggleGroup;

        /// <summary>
        /// Filled in Awake from this GameObject; PanelShopItemSelect reaches it through its
        /// panelShop reference to update the sale display.
        /// </summary>
        [HideInInspector]
        public SalesPanelAddon SalesAddon;

        private void Awake()
        {
            SalesAddon = GetComponent<SalesPanelAddon>();
        }

        void OnEnable()
        {
            // Each time the panel is enabled it re-reads the toggles, so the child panel shown
            // matches whichever tab was left on.
            SetSelectType();
        }

        private void OnDisable()
        {
            ParseObjects.instance.ClearShop();
        }

        public void SetSelectType()
        {
            var type = GetActiveToggle();
            // GetActiveToggle returns 0 when no toggle is on, so the item tab is the fallback; any
            // index above 2 leaves the previous selectType in place.
            switch (type)
            {
                case 0:
                    selectType = ShopItemType.ITEM;
                    break;
                case 1:
                    selectType = ShopItemType.GOLD;
                    break;
                case 2:
                    selectType = ShopItemType.EGG;
                    break;
            }
            SetChild();
        }

        public void SetSelectType(ShopItemType type)
        {
            // All toggles are cleared first so that only the one picked below stays on; a type
            // outside the switch falls back to index 0, the item tab.
            foreach (var toggle in toggleGroup)
            {
                toggle.isOn = false;
            }
                int typeCur;
                switch (type)
                {
                    case ShopItemType.ITEM:
                        typeCur = 0;
                        break;
                    case ShopItemType.GOLD:
                        typeCur = 1;
                        break;
                    case ShopItemType.EGG:
                        typeCur = 2;
                        break;
                    default:
                        typeCur = 0;
                        break;
                }
            toggleGroup[typeCur].isOn = true;
            SetChild();
        }

        public void SelectItem(ItemTemplate template)
        {
            // Opens the shop tab, switches to the item tab, and only then lets PanelShopItem
            // select the template, which loads that category's list before picking the item.
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
            ShopTemplate shopTemplate = ParseObjects.instance.shop.GetTemplateWithItem(template.itemName);
            SetSelectType(ShopItemType.ITEM);
            shopItem.SelectItem(shopTemplate);
        }

        private void SetChild()
        {
            // GOLD and EGG both use shopGold, which receives the type so it can filter its pack
            // list.
            if (selectType == ShopItemType.ITEM)
            {
                shopItem.Show();
                shopGold.Hide();
            }
            else
            {
                shopGold.Show(selectType);
                shopItem.Hide();
            }
        }

        private int GetActiveToggle()
        {
            for (int i = 0; i < toggleGroup.Length; i++)
                if (toggleGroup[i].isOn)
                    return i;
            return 0;
        }

        public void BuyItem(ShopTemplate template, string place)
        {
            shopItem.Buy(template, place);
        }

        public void AddGold()
        {
            // PanelShopItem.AddCoin switches this panel back to the GOLD tab, and the option panel
            // then toggles entry 4.
            shopItem.AddCoin();
            SceneOption.instance.panelOption.ToogleActive(4);
        }
    }
}
