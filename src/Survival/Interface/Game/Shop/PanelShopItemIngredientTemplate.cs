/*
 * One row of the ingredient list, showing an item's localized name and icon from the ParseObjects
 * item templates along with its amount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemIngredientTemplate : MonoBehaviour
    {
        public Image imgIcon;

        public Text textName;

        public Text textCount;

        public void SetIngredient(ShopTemplateActionsItems ingredient)
        {
            gameObject.SetActive(true);

            var itemTemplate = ParseObjects.instance.items.GetTemplate(ingredient.name);
			// For an unknown item name, the row keeps its previous name and icon, and only the
			// count is updated.
			if (itemTemplate != null)
			{
				textName.text = itemTemplate.GetNameLocalization();
				imgIcon.sprite = itemTemplate.GetIcon();
			}


            textCount.text = ingredient.amount.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
