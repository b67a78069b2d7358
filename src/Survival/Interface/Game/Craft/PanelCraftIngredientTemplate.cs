/*
 * One ingredient row of the craft panel. It shows the ingredient's icon, localized name and a
 * needed/owned count, and enables buying when the shop stocks that item. SetIngredient activates
 * the row, looks up the item template and then updates the count. ClickItem asks the craft panel
 * to find a recipe for this ingredient, and ClickBuyItem requests one unit from the buy panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
	public class PanelCraftIngredientTemplate : MonoBehaviour 
	{
		public PanelCraft panelCraft;
		public PanelCraftBuyItem panelBuyItem;

		public Image imgIcon;
		public Text textName;
		public Text textCount;
		public Button BtnBuy;

		Ingredients ingredient;
		ItemTemplate itemTemplate;
		ShopTemplate shopTemplate;

		short multiply;

		public void SetIngredient (Ingredients ingredient, short multiply)
		{
			gameObject.SetActive (true);
			this.ingredient = ingredient;
			UpdateTemplate ();
			UpdateCount ( multiply);
		}

		public void Hide ()
		{
			imgIcon.sprite = null;
			gameObject.SetActive (false);
		}

		void UpdateTemplate ()
		{
			// If no template matches, the name and icon keep their previous values, but the buy
			// button is still updated.
			itemTemplate = ParseObjects.instance.items.GetTemplate (ingredient.item_name);
                
			if (itemTemplate != null) 
			{
				textName.text = itemTemplate.GetNameLocalization ();
				imgIcon.sprite = itemTemplate.GetIcon ();
			}

			BtnBuy.interactable = ParseObjects.instance.shop.HasItem(ingredient.item_name);
		}

		/// <summary>
		/// Recomputes the count using the last stored multiplier.
		/// </summary>
		void UpdateCount ()
		{
			UpdateCount (multiply);
		}

		void UpdateCount (short multiply)
		{
			this.multiply = multiply;			

			int findCount = MyPlayer.instance.items.GetItemCountByTemplateId (ingredient.item_name);
			// Need is the amount per craft times the batch count: 3 per craft at multiply 2 with 5
			// owned shows "6/5" in red.
			int needCount = ingredient.item_count * multiply;
			string count = needCount + "/" + findCount;
			
			textCount.color = findCount < needCount ? Color.red : Color.white;
			textCount.text = count;
		}

		public void ClickItem ()
		{
			if (panelCraft != null && itemTemplate != null)
			{
				panelCraft.FindRecipe (itemTemplate);	
			}
		}

		public void ClickBuyItem ()
		{
			panelBuyItem.ClickItem (ingredient.item_name, 1);
		}
	}
}
