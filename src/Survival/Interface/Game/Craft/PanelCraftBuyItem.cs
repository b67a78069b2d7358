/*
 * Offers to buy from the shop an item the player is missing for a craft. ClickItem picks the shop
 * offer for an item name and needed count, fills in the icon, count and cost, and keeps that offer
 * in shopTemplate. BuyItem then spends through the shop panel, refreshes the craft panel, reports
 * the purchase to the SDK and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftBuyItem : MonoBehaviour
    {
        public Image itemIcon;
        public Text itemCount;
        public Text itemCost;

        public GameObject btnBuyItem;
        public GameObject btnAddGold;
        public GameObject textMoreGold;

        /// <summary>
        /// Set by ClickItem and read by BuyItem and its analytics, so ClickItem must run first.
        /// </summary>
        private ShopTemplate shopTemplate;

        public void ClickItem(string name, int needCount)
        {
            shopTemplate = ParseObjects.instance.shop.GetTemplateWithItemCount(name, needCount);

            itemIcon.sprite = shopTemplate.GetIcon();
            itemCount.text = "x " + shopTemplate.GetCount();
            itemCost.text = shopTemplate.cost.ToString();

            // A cost equal to the balance counts as affordable: a cost of 50 with 50 gold enables
            // buying.
            if (shopTemplate.cost <= Balance.golds)
            {
                btnBuyItem.SetActive(true);
                btnBuyItem.GetComponent<Button>().interactable = true;
                btnAddGold.SetActive(false);
                textMoreGold.SetActive(false);
            }
            else
            {
                // The buy button stays visible but disabled, and the more-gold text appears; the
                // add-gold button is hidden in both branches.
                btnBuyItem.SetActive(true);
                btnBuyItem.GetComponent<Button>().interactable = false;
                btnAddGold.SetActive(false);
                textMoreGold.SetActive(true);
            }

            Show();
        }

        public void BuyItem()
        {
            SceneOption.instance.panelShop.BuyItem(shopTemplate, "Craft");
            // Refreshes the craft list so the new counts show right after the purchase.
            SceneOption.instance.panelCraft.UpdatePage();
            string text = "";
            // Each of the five categories builds a key from a category label, the item name and
            // the count. The PlayerPrefs flag makes the Number event fire once per key on this
            // device, while the Times event fires on every purchase. Other categories send no
            // event.
            switch (shopTemplate.Category)
            {
                case ShopCategory.Resources:
                    text = string.Format("资源:{0}x{1}", shopTemplate.GetName(), shopTemplate.GetCount());
                    if (PlayerPrefs.GetInt(text) == 0)
                    {
                        PlayerPrefs.SetInt(text, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyResourcesNumber", text);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyResourcesTimes", text);
                    break;
                case ShopCategory.Instruments:
                    text = string.Format("工具:{0}x{1}", shopTemplate.GetName(), shopTemplate.GetCount());
                    if (PlayerPrefs.GetInt(text) == 0)
                    {
                        PlayerPrefs.SetInt(text, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyToolNumber", text);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyToolTimes", text);
                    break;
                case ShopCategory.Weapons:

                    text = string.Format("武器:{0}x{1}", shopTemplate.GetName(), shopTemplate.GetCount());
                    if (PlayerPrefs.GetInt(text) == 0)
                    {
                        PlayerPrefs.SetInt(text, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyWeaponNumber", text);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyWeaponTimes", text);
                    break;
                case ShopCategory.Clothes:
                    text = string.Format("衣服:{0}x{1}", shopTemplate.GetName(), shopTemplate.GetCount());
                    if (PlayerPrefs.GetInt(text) == 0)
                    {
                        PlayerPrefs.SetInt(text, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyClothesNumber", text);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyClothesTimes", text);
                    break;
                case ShopCategory.Buildings:
                    text = string.Format("建筑物:{0}x{1}", shopTemplate.GetName(), shopTemplate.GetCount());
                    if (PlayerPrefs.GetInt(text) == 0)
                    {
                        PlayerPrefs.SetInt(text, 1);
                        UnityCallSDK.U3dCallSDKGameProgress("BuyBuildingNumber", text);
                    }
                    UnityCallSDK.U3dCallSDKGameProgress("BuyBuildingTimes", text);
                    break;
            }
            Hide();
        }

        public void AddGold()
        {
            // Hands off to the shop's gold flow and closes this popup.
            SceneOption.instance.panelShop.AddGold();
            Hide();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
