/*
 * Shows and hides a full-screen roulette panel that pauses the game while it is open and lets the
 * player page through a row of slots one at a time with left and right buttons. Show sets the menu
 * flags, sets the time scale to zero and refreshes the buttons and slots from selectItem. Hide
 * undoes each of these steps and returns to the Pet tab when the panel was opened in shop mode.
 * Show(int) sets the starting slot, then opens the panel through the canvas switcher.
 */
namespace Survival.Interface.Game.Roulette
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public class PanelRoulette : MonoBehaviour
    {
        /// <summary>
        /// Set by Show and read by Hide to decide whether to reopen the option panel on its Pet
        /// tab.
        /// </summary>
        private bool m_BInShopShow;
        private const int FIRST_PUSH = 7200;
        public UnityEngine.UI.Button bntLeft;
        public UnityEngine.UI.Button bntRight;
        public GameObject[] slots;
        public GameObject[] btns;
        /// <summary>
        /// Index of the only active slot. The arrow buttons are disabled at both ends, so paging
        /// with them keeps this index inside the slot array.
        /// </summary>
        private int selectItem;

        public void Show(bool InShop = false)
        {
            SceneOption.instance.panelOption.Hide();
            MyPlayer.instance.inMenu = true;
            MApplication.fullMenu = true;
            gameObject.SetActive(true);
            SetBtnActive(true);
            UpdateBtn();
            UpdateSlots();
            // Pauses game time while the panel is open; Hide sets it back to 1.
            Time.timeScale = 0f;
            m_BInShopShow = InShop;
            // The first opening on a device is reported once and marked in PlayerPrefs, while
            // every opening is reported as a separate count.
            if (PlayerPrefs.GetInt("EggsPannelNumbr") == 0)
            {
                PlayerPrefs.SetInt("EggsPannelNumbr", 1);
                UnityCallSDK.U3dCallSDKGameProgress("EggsPannelNumbr", null, null, null, null);
            }
            UnityCallSDK.U3dCallSDKGameProgress("EggsPannelTimes", null, null, null, null);

        }

        public void Show(int select)
        {
            // Stored before the canvas opens, and Show(bool) does not reset it, so the panel opens
            // on this slot.
            selectItem = select;
            CanvasSwitcher.SwitchOnCanvas(SceneRoulette.instance.panelRoulette.transform.root.GetComponent<Canvas>(), new Action(() => SceneRoulette.instance.panelRoulette.Show(true)));
        }

        public void Hide()
        {
            ParseObjects.instance.ClearRoulette();
            MyPlayer.instance.inMenu = false;
            MApplication.fullMenu = false;
            gameObject.SetActive(false);
            Time.timeScale = 1f;
            CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
            if (m_BInShopShow)
            {
                SceneOption.instance.panelOption.ShowGroup(OptionTabs.Pet);
            }
        }

        public void BtnOpenShop(Currency currency)
        {
            // Hide clears the pause and menu flags before the shop tab opens.
            this.Hide();
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
            if (currency == Currency.GOLD)
            {
                SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
            }
            else
            {
                SceneOption.instance.panelShop.SetSelectType(ShopItemType.EGG);
            }
        }

        public void BtnClickLeft()
        {
            selectItem--;
            UpdateBtn();
            UpdateSlots();
        }

        public void BtnClickRight()
        {
            selectItem++;
            UpdateBtn();
            UpdateSlots();
        }

        private void UpdateBtn()
        {
            // With 3 slots, index 0 disables left, index 2 disables right, and index 1 enables
            // both.
            bntLeft.interactable = selectItem != 0;
            bntRight.interactable = (selectItem != (slots.Length - 1));
        }

        private void UpdateSlots()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].SetActive(i == selectItem);
            }
        }

        public void SetBtnActive(bool value)
        {
            foreach (GameObject btn in btns)
            {
                btn.SetActive(value);
            }
        }
    }
}
