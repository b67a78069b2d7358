/*
 * Drives the crafting screen: a row of category toggles and paging buttons choose which recipes
 * PanelCraftRecipe lists, and selecting a recipe or item fills the info and ingredient panels. The
 * current category (selectType), the page and the craft place are the shared state. Every change
 * ends in ShowPage, which redraws the list and enables the paging buttons from the list's isFirst
 * and isLast flags. SetSelectType changes the toggles from code and sets UseToggle to false while
 * it rewrites them. While the panel is enabled, item count events refresh the list, the info count
 * and the ingredient multiplier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Tutorial;
using Survival;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraft : MonoBehaviour
    {
        public PanelCraftRecipe craftRecipe;
        public PanelCraftRecipeInfo craftRecipeInfo;
        public PanelCraftIngredients craftIngredients;
        public PanelCraftBuyItem craftBuyItem;

        /// <summary>
        /// Category key taken from RecipeCollection.types; toggle index i corresponds to types[i].
        /// </summary>
        public string selectType;
        public byte page;
        public Button btnNextPage;
        public Button btnPrevPage;
        public Button CraftButton;
        public Toggle[] toggleGroup;

        /// <summary>
        /// When false, ToogleOnValueChanged skips reading the toggles, so calls made while
        /// SetSelectType rewrites them cannot overwrite selectType.
        /// </summary>
        private bool UseToggle = true;
        /// <summary>
        /// Craft place passed to the recipe list with the category and page; ResetSelectType
        /// empties it.
        /// </summary>
        public string craft_place = string.Empty;

        void Start()
        {
            ToogleOnValueChanged();
            ShowPage();
        }

        void OnDestroy()
        {
        }

        private void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so counts refresh only while the panel is
            // enabled.
            Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
            ToogleOnValueChanged();
            craftBuyItem.Hide();
        }

        private void OnDisable()
        {
            Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
            // Recipe data is cleared and unused assets are unloaded each time the panel is
            // disabled.
            ParseObjects.instance.ClearRecipes();
            Resources.UnloadUnusedAssets();
        }

        private void ActionItemUpdateCount(EventItemUpdateCount arg)
        {
            UpdatePage();
        }

        public void ResetSelectType()
        {
            craft_place = string.Empty;
            SetSelectType(RecipeCollection.types[0]);
        }


        public void ToogleOnValueChanged()
        {
            // If several toggles are on, the last one in the array wins; if none is on, selectType
            // keeps its previous value.
            if (UseToggle)
            {
                for (Byte i = 0; i < toggleGroup.Length; i++)
                {
                    if (toggleGroup[i].isOn)
                    {
                        selectType = RecipeCollection.types[i];
                        // During this rope tutorial step only the first category is expected, so
                        // picking another shakes the first toggle's second child.
                        if (MyPlayer.instance.tutorial.RopeQuestTutorialStep == RopeQuestTutorialStep.Progress && i != 0)
                        {
                            SceneTutorial.instance.tutorialController.ResetStepValues();
                            SceneTutorial.instance.tutorialController.ShakeEffect(toggleGroup[0].transform.GetChild(1).transform, false, true);
                        }
                        // Same check for the bonfire tutorial step, which expects the toggle at
                        // index 4.
                        if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep == BonfireQuestTutorialStep.OpenCraftMenu && i != 4)
                        {
                            SceneTutorial.instance.tutorialController.ResetStepValues();
                            SceneTutorial.instance.tutorialController.ShakeEffect(toggleGroup[4].transform.GetChild(1).transform, false, true);
                        }
                    }
                }
            }

            // Any category change returns to the first page.
            page = 0;
            ShowPage();
        }

        public void SetCraftPlace(string place)
        {
            craft_place = place;
            SetSelectType(RecipeCollection.types[0]);
        }

        public void SetSelectType(string type, byte p = 0)
        {
            selectType = type;

            UseToggle = false;

            for (Byte i = 0; i < toggleGroup.Length; i++)
            {
                toggleGroup[i].isOn = RecipeCollection.types[i].CompareTo(selectType) == 0;
            }

            UseToggle = true;

            // Reads the toggles once with reading enabled, which also resets page to 0, so page is
            // set to p only after this call.
            ToogleOnValueChanged();
            page = p;
            ShowPage();
        }

        public void BtnPage(int value)
        {
            // value is cast to byte and added with wrap-around: -1 becomes 255, so page 2 goes to
            // 1, while +1 takes page 2 to 3.
            page += (byte)value;
            ShowPage();
        }

        private void ShowPage()
        {
            craftRecipe.ShowItems(craft_place, selectType, page);

            btnNextPage.interactable = !craftRecipe.isLast;
            btnPrevPage.interactable = !craftRecipe.isFirst;
        }

        public void SelectItem(RecipeTemplate recipe)
        {
            // A recipe tied to a different craft place shows only the item and a needs-place
            // notice, and clears the ingredients.
            if (recipe.craft_place != string.Empty && craft_place != recipe.craft_place)
            {
                ItemTemplate item = ParseObjects.instance.items.GetTemplate(recipe.recipe_name);
                craftRecipeInfo.Show(item);
                craftRecipeInfo.ShowNeedType();
                craftIngredients.SetTemplate(null);
                return;
            }

            craftRecipeInfo.HideInfo();
            craftRecipeInfo.Show(recipe);
            craftIngredients.SetTemplate(recipe);
        }

        public void UpdatePage()
        {
            craftRecipe.UpdatePage();
            craftRecipeInfo.UpdateCount();
            craftIngredients.UpdateMultiply();
        }

        public void FindRecipe(ItemTemplate itemTemplate)
        {
            RecipeTemplate recipe = ParseObjects.instance.recipes.GetRecipe(itemTemplate.itemName);

            if (recipe == null)
            {
                craftRecipeInfo.Show(itemTemplate);
                craftRecipeInfo.ShowInfo();
                craftIngredients.SetTemplate(null);
                return;
            }

            // Recipes outside the static categories cannot be listed here, so only the needs-place
            // notice is shown.
            if (!RecipeCollection.IsStaticTypes(recipe.type))
            {
                craftRecipeInfo.Show(itemTemplate);
                craftRecipeInfo.ShowNeedType();
                craftIngredients.SetTemplate(null);
                return;
            }

            // Searches the first five pages of the recipe's category with no craft place filter
            // and jumps to the first page that holds it; if none does, the panel is left as it
            // was.
            for (byte p = 0; p < 5; p++)
            {
                if (craftRecipe.FindOnPage(string.Empty, recipe.type, p, recipe.recipe_name))
                {
                    SetSelectType(recipe.type, p);
                    craftRecipe.SelectOnPage(recipe.recipe_name);
                    return;
                }
            }
        }

        public Transform GetWeaponToggleImage()
        {
            return toggleGroup[1].transform.GetChild(2).transform;
        }
    }

}
