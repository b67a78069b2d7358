/*
 * Displays one row of the daily reward popup. It is filled from either an item entry, taking the
 * name and icon from the item template, or a money entry, taking the currency name and icon, with
 * the amount as text. Hide clears the icon before it deactivates the row, so the row no longer
 * references that sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteDayAwardInfoTemplate : MonoBehaviour
    {
        public Image imgIcon;
        public Text textName;
        public Text textCount;

        public virtual void Set(ShopTemplateActionsItems item)
        {
            ItemTemplate iTemp = ParseObjects.instance.items.GetTemplate(item.name);
            // If the item name has no template, the row keeps its previous name and icon, but the
            // amount is still updated.
            if (iTemp != null)
            {
                SetName(iTemp.GetNameLocalization());
                SetIcon(iTemp.GetIcon());
            }

            textCount.text = item.amount.ToString();

            gameObject.SetActive(true);
        }

        public virtual void Set(ShopTemplateActionsMoney money)
        {
            SetName(Balance.GetNameLocalization(money.currency));
            SetIcon(MyLoad.GetIcon(money.currency));
            SetCount(money.amount);

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            SetIcon(null);
            gameObject.SetActive(false);
        }

        private void SetIcon(Sprite sp)
        {
            // These null checks let a row prefab leave out the icon, name or count field.
            if (imgIcon != null)
                imgIcon.sprite = sp;
        }

        private void SetName(string txt)
        {
            if (textName != null)
                textName.text = txt;
        }

        private void SetCount(int count)
        {
            if (textCount != null)
                textCount.text = count.ToString();
        }
    }
}
