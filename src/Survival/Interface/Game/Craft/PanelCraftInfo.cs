/*
 * Shows a text box with either an item's description or the craft place its recipe needs,
 * remembering the shown item in selectItem; Hide clears both the item and the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftInfo : MonoBehaviour
    {
        public Text textInfo;
        private ItemTemplate selectItem;

        public void Show(ItemTemplate item)
        {
            if (item == null)
            {
                return;
            }

            // Showing the same item again while the box is visible acts as a toggle: the box
            // closes if the item has a recipe and otherwise stays open.
            if (selectItem != null && item.itemId == selectItem.itemId && gameObject.activeSelf)
            {
                if (ParseObjects.instance.recipes.GetRecipe(item.itemName) != null)
                {
                    Hide();
                }

                return;
            }

            selectItem = item;

            textInfo.text = selectItem.GetInfoLocalization();
            gameObject.SetActive(true);
        }

        public void ShowNeedType(ItemTemplate item)
        {
            if (item == null)
            {
                return;
            }

            selectItem = item;

            // Expects the item to have a recipe; the localization key is "#ForCraftingNeeds"
            // followed by that recipe's craft place, so each place has its own text.
            RecipeTemplate recipe = ParseObjects.instance.recipes.GetRecipe(item.itemName);

            string text = Localization.GetText("#ForCraftingNeeds" + recipe.craft_place);

            textInfo.text = text;

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            // Clearing the item lets the next Show of the same item display it instead of
            // toggling.
            selectItem = null;
            textInfo.text = string.Empty;
            gameObject.SetActive(false);
        }
    }
}
