/*
 * Panel for buying a bag with gold. Show refreshes the price and enables the buy button only when
 * the balance covers it. A successful purchase refreshes the inventory page and plays a short
 * success popup. The popup coroutine forces Time.timeScale to 1 while it runs and then restores
 * the scale saved in Show. Hide and a repeated purchase stop the popup early and restore that
 * scale too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventortBuyCell : MonoBehaviour {
        /// <summary>
        /// Time scale captured in Show; it is restored whenever the popup finishes or is
        /// interrupted.
        /// </summary>
        private float m_timeScale;
        private bool m_BShow=false;
	    public GameObject btnAddCoin;
        public Button buyBtn;
        public Text textCost;
        public Text m_BuySucceed;
        public void Show() {
            gameObject.SetActive(true);
            UpdateData();
            m_BuySucceed.gameObject.SetActive(false);
            m_BuySucceed.transform.localScale = Vector3.zero;
            m_timeScale = Time.timeScale;
        }

        private void UpdateData() {
            // With 90 gold and a cost of 100, for example, the button stays disabled.
            buyBtn.interactable = Balance.golds >= MyPlayer.instance.bag.cost;
            textCost.text = MyPlayer.instance.bag.cost.ToString();
        }

        private void CheckTips()
        {
            // A popup that is still playing is reset to scale zero and its coroutine stopped, so
            // the new one starts cleanly. The string form of StopCoroutine matches the string form
            // of StartCoroutine used below.
            if (m_BShow)
            {
                m_BuySucceed.gameObject.SetActive(false);
                m_BuySucceed.transform.localScale = Vector3.zero;
                m_BShow = false;
                StopCoroutine("ShowTips");
                Time.timeScale = m_timeScale;
            }
            StartCoroutine("ShowTips");           
        }
        IEnumerator ShowTips()
        {
            // WaitForSeconds counts scaled time, so with timeScale at 0 the popup would never
            // close. Forcing 1 keeps the 1.2 s hold and the 0.2 s shrink on schedule.
            if (Time.timeScale!=1f)
            {
                Time.timeScale = 1f;
            }
            m_BShow = true;
            m_BuySucceed.gameObject.SetActive(true);
            m_BuySucceed.transform.DOScale(Vector3.one, 0.2f) ;
            yield return new WaitForSeconds(1.2f);
            m_BuySucceed.transform.DOScale(Vector3.zero, 0.2f);
            yield return new WaitForSeconds(0.2f);
            m_BuySucceed.gameObject.SetActive(false);
            m_BShow = false;
            Time.timeScale = m_timeScale;
        }

        public void Hide() {
            gameObject.SetActive(false);
            // Deactivating the object stops its coroutines, so without this branch timeScale would
            // be left at 1 instead of the saved value.
            if (m_BShow)
            {
                m_BuySucceed.gameObject.SetActive(false);
                m_BuySucceed.transform.localScale = Vector3.zero;
                m_BShow = false;
                StopCoroutine("ShowTips");
                Time.timeScale = m_timeScale;
            }
        }

        public void BtnBuy() {
            if (MyPlayer.instance.BuyBag()) {
                SceneOption.instance.panelInventory.ShowPage();
                UpdateData();
                CheckTips();
            }
        }



	    /// <summary>
	    /// Opens the shop on its gold tab and closes this panel.
	    /// </summary>
	    public void AddCoin() {
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
            SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
            Hide();
	    }
    }
}
