/*
 * Vertical list of the items contained in one ShopTemplate, built from pooled rows cloned from a
 * template object. SetTemplate stores the template and fills the rows. The content height is set
 * to 60 per item, so 3 items give 180, and unused pooled rows are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemIngredients : MonoBehaviour
    {
        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        private List<PanelShopItemIngredientTemplate> childObject = new List<PanelShopItemIngredientTemplate>();

        private ShopTemplate selectTemplate;

        /// <summary>
        /// Fixed row height used to size the scroll content.
        /// </summary>
        private const float TemplateHight = 60f;

        public void SetTemplate(ShopTemplate template)
        {
            gameObject.SetActive(true);
            selectTemplate = template;
            SetChild();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void SetChild()
        {
            // A null template gives zero rows, so every pooled row is hidden.
            var count = selectTemplate == null ? 0 : selectTemplate.items.Length;
            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x,
                TemplateHight*count);
            for (var i = 0; i < count; i++)
            {
                GetChild(i).SetIngredient(selectTemplate.items[i]);
            }

            for (var i = count; i < childObject.Count; i++)
            {
                GetChild(i).Hide();
            }
        }

        /// <summary>
        /// Grows the pool with clones parented to the content panel until index i exists; the local
        /// scale is reset because SetParent keeps the world transform.
        /// </summary>
        private PanelShopItemIngredientTemplate GetChild(int i)
        {
            while (i >= childObject.Count)
            {
                var inst = (GameObject) Instantiate(panelTemplateRectTransform.gameObject);
                var instRT = inst.GetComponent<RectTransform>();

                inst.SetActive(true);
                inst.name = "Item_" + i;
                instRT.SetParent(panelContentRectTransform);
                inst.transform.localScale = Vector3.one;
                var child = inst.GetComponent<PanelShopItemIngredientTemplate>();
                childObject.Add(child);
            }

            return childObject[i];
        }
    }
}
