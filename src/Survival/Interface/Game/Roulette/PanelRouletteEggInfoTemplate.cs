/*
 * Displays one row of the egg info list. Each Set overload shows an icon, switches the special
 * marker and turns the percentage text on or off. Only award-table items show a drop percentage,
 * and shop entries never show the special marker. Hide clears the sprite and the percentage text
 * before deactivating the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteEggInfoTemplate : MonoBehaviour
    {
        public Image imgIcon;

        public GameObject Special;

        public Text m_Probability;

        /// <summary>
        /// The default total weight of 1 turns the percentage into weight times 100.
        /// </summary>
        public void Set(RouletteAwardsItems item, float totalWeight = 1f)
        {
            ItemTemplate iTemp = ParseObjects.instance.items.GetTemplate(item.name);
            // An item name with no template leaves whatever sprite the row already holds.
            if (iTemp != null)
            {
                imgIcon.sprite = iTemp.GetIcon();
            }
            Special.SetActive(item.special);
            gameObject.SetActive(true);
            Debug.Log(totalWeight+ "----------------item.weight:" + item.weight+ "(float)item.weight /totalWeight:"+ item.weight / totalWeight);
            // The Unity object check skips the percentage when the prefab has no Text assigned or
            // it was destroyed.
            if(m_Probability)
            {
                m_Probability.gameObject.SetActive(true);
                // For example, weight 15 out of a total of 200 gives 7.5, shown as "7.5%" with one
                // decimal place.
                m_Probability.text = ((float)(item.weight) / totalWeight*100).ToString("0.0")+"%";
            }
        }

        public void Set(RouletteAwardsMoney money)
        {
            imgIcon.sprite = MyLoad.GetIcon(money.currency);
            Special.SetActive(money.special);
            gameObject.SetActive(true);
            if (m_Probability)
            {
                // Money rows from the award table hide the percentage, since no weight is shown
                // for them.
                m_Probability.gameObject.SetActive(false);
            }
        }


        public void Set(ShopTemplateActionsMoney money)
        {
            imgIcon.sprite = MyLoad.GetIcon(money.currency);
            Special.SetActive(false);
            gameObject.SetActive(true);
            if (m_Probability)
            {
                m_Probability.gameObject.SetActive(false);
            }
        }

        public void Set(ShopTemplateActionsItems item)
        {
            ItemTemplate iTemp = ParseObjects.instance.items.GetTemplate(item.name);
            if (iTemp != null)
            {
                imgIcon.sprite = iTemp.GetIcon();
            }
            Special.SetActive(false);
            gameObject.SetActive(true);
            if (m_Probability)
            {
                m_Probability.gameObject.SetActive(false);
            }
        }

        public void Hide()
        {
            imgIcon.sprite = null;
            gameObject.SetActive(false);
            if (m_Probability)
            {
                m_Probability.gameObject.SetActive(false);
            }
        }
    }
}
