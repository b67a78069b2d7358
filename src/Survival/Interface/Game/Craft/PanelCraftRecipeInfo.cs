/*
 * Detail panel for a recipe's product item. It shows the name, then stats plus durability for
 * equipable items or the description otherwise, along with the icon, an owned-count badge and a
 * buy button enabled only when the shop stocks the item. The info buttons forward the selected
 * item to PanelCraftInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
	public class PanelCraftRecipeInfo : MonoBehaviour 
	{
		public PanelCraftBuyItem panelBuyItem;
		public PanelCraftInfo craftInfo;
		public Text textName;
        public Text textInfo;
        public Image imgIcon;
        public Image imgCount;
		public Text textCount;
		public Button BtnBuy;

		ItemTemplate selectItem;

		public void OnDisable ()
		{			
			imgIcon.sprite = null;
		}
		
		public void Show(RecipeTemplate recipe)
		{
			// The recipe name is used as the item template name.
			ItemTemplate item = ParseObjects.instance.items.GetTemplate (recipe.recipe_name);
			Show(item);
		}

		public void Show(ItemTemplate item)
		{		
			// The buy button is disabled for a missing item before returning, and the other fields
			// keep the previous item.
			BtnBuy.interactable = item != null ? ParseObjects.instance.shop.HasItem(item.itemName) : false;

			if (item == null)
				return;

			selectItem = item;
			textName.text = item.GetNameLocalization ();

			if (item.is_for_equip)
				textInfo.text = item.GetStatsLocalization () + item.GetDurabilityLocalization ();
			else
				textInfo.text = item.GetDescriptionLocalization ();

			imgIcon.sprite = item.GetIcon ();

			UpdateCount ();
		}

		public void UpdateCount()
		{			
			// Needs an earlier Show with a non-null item. A count of 0 hides the badge.
			int count = MyPlayer.instance.items.GetItemCountByTemplateId(selectItem.itemName);

			if (count > 0)
			{
				imgCount.gameObject.SetActive (true);
				textCount.text = count.ToString ();
			}

			else
				imgCount.gameObject.SetActive (false);
		}

		public void ShowInfo()
		{
			craftInfo.Show(selectItem);
		}

		public void ShowNeedType()
		{
			craftInfo.ShowNeedType(selectItem);
		}

		public void HideInfo()
		{
			craftInfo.Hide();
		}

		public void ClickBuyItem ()
		{
			// Requests a single unit of the shown item.
			panelBuyItem.ClickItem (selectItem.itemName, 1);
		}
	}
}
