/*
 * Shows one item of the current shop category at a time, with next and previous buttons paging
 * through the list given by PanelShopItem. selectItem indexes selectItems, and every paging call
 * redraws through SetItem. UpdateBtn then enables or disables the buttons so that paging stays
 * within the list. Buy hands off to PanelShopItem and then reports the purchase to UnityCallSDK,
 * with one kind of event per distinct item key stored in PlayerPrefs and another on every
 * purchase.
 */
using Survival.Obritra;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemSelect : MonoBehaviour
    {
        public PanelShopItemIngredients panelShopItemIngredients;
        public PanelShopItem panelShopItem;

        public Button btnBuy;
        public Button btnNext;
        public Button btnPrev;
        public Button btnInfo;

        public Image imgIcon;
        public Text textName;
        public Text textDesc;
        public Text textCost;
        public Image imgCount;
        public Text textCount;

        private List<ShopTemplate> selectItems = new List<ShopTemplate>();
        private ShopTemplate selectTemplate;

        private int selectItem = 0;

        /// <summary>
        /// Resets to the first entry, so the list must hold at least one template.
        /// </summary>
        public void Set(List<ShopTemplate> list)
        {
            selectItem = 0;
            selectItems = list;
            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        public void Set(ShopTemplate item)
        {
            // Matches by name within the list given to the last Set(list) call, so the item has to
            // be in that list.
            selectItem = selectItems.FindIndex(p => p.name == item.name);
            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        public void btnNextClick()
        {
            // Relies on UpdateBtn having disabled next on the last entry and previous on the
            // first, which keeps the index in range.
            selectItem++;
            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        public void btnPrevClick()
        {
            selectItem--;
            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        private void UpdateBtn()
        {
            // Info is enabled only for templates holding more than one item. Buy is enabled when
            // the player's gold covers the listed template cost.
            btnInfo.interactable = selectItems[selectItem].GetItemsCount() > 1;
            btnPrev.interactable = selectItem != 0;
            btnNext.interactable = selectItem != selectItems.Count - 1;
            btnBuy.interactable = selectTemplate != null && Balance.golds >= selectTemplate.cost;
        }

        public void Buy()
        {
            panelShopItem.Buy(selectTemplate,"Shop");
            // Refreshes the buttons so the buy button reflects the new gold balance.
            UpdateBtn();
            string name = "";
            // The key is a category prefix plus name, "x" and count, such as the prefix followed
            // by "Woodx10". PlayerPrefs.GetInt returns 0 for a missing key, so the Number event is
            // sent only the first time per key on this device, while the Times event is sent on
            // every purchase.
            switch (selectTemplate.Category)
            {
                    case ShopCategory.Resources:
                    name = string.Format("资源:{0}x{1}", selectTemplate.GetName(), selectTemplate.GetCount());
                    if (PlayerPrefs.GetInt(name) == 0)
                    {
                        PlayerPrefs.SetInt(name, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyResourcesNumber", name, null, null, null);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyResourcesTimes", name, null, null, null);

                    break;
                    case ShopCategory.Instruments:
                    name = string.Format("工具:{0}x{1}", selectTemplate.GetName(), selectTemplate.GetCount());
                    if (PlayerPrefs.GetInt(name) == 0)
                    {
                        PlayerPrefs.SetInt(name, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyToolNumber", name, null, null, null);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyToolTimes", name, null, null, null);

                    break;
                    case ShopCategory.Weapons:
                    name = string.Format("武器:{0}x{1}", selectTemplate.GetName(), selectTemplate.GetCount());
                    if (PlayerPrefs.GetInt(name) == 0)
                    {
                        PlayerPrefs.SetInt(name, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyWeaponNumber", name, null, null, null);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyWeaponTimes", name, null, null, null);

                    break;
                    case ShopCategory.Clothes:
                    name = string.Format("衣服:{0}x{1}", selectTemplate.GetName(), selectTemplate.GetCount());
                    if (PlayerPrefs.GetInt(name) == 0)
                    {
                        PlayerPrefs.SetInt(name, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyClothesNumber", name, null, null, null);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyClothesTimes", name, null, null, null);

                    break;
                    case ShopCategory.Buildings:
                    name = string.Format("建筑物:{0}x{1}", selectTemplate.GetName(), selectTemplate.GetCount());
                    if (PlayerPrefs.GetInt(name) == 0)
                    {
                        PlayerPrefs.SetInt(name, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyBuildingNumber", name, null, null, null);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyBuildingTimes", name, null, null, null);

                    break;
            }
        }

        private void SetItem(ShopTemplate template)
        {
            // The sale display is updated first, and the ingredient panel is hidden so it never
            // shows the previous item's contents.
            panelShopItem.panelShop.SalesAddon.UpdateShopItemSale(template);
            panelShopItemIngredients.Hide();
            selectTemplate = template;
            textCost.text = selectTemplate.cost.ToString();
            imgIcon.sprite = selectTemplate.GetIcon();
            textName.text = selectTemplate.GetName();
            textDesc.text = selectTemplate.GetItemDescription();
            var count = selectTemplate.GetCount();
            // A count of 1 hides the badge; any other count shows it, for example 5 as "x5".
            if (count == 1)
            {
                imgCount.gameObject.SetActive(false);
            }
            else
            {
                imgCount.gameObject.SetActive(true);
                textCount.text = "x" + count.ToString();
            }
        }

        public void ShowInfo()
        {
            panelShopItemIngredients.SetTemplate(selectTemplate);
        }
    }
}
