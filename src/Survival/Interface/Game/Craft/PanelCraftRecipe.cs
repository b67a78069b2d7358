/*
 * Splits the recipes for a craft place and type into pages of 20. A PanelCraftPage is instantiated
 * the first time each page is requested and cached under a concatenated key. ShowItems records the
 * current key and activates only that page. SelectOnPage and UpdatePage act on the current page,
 * so ShowItems must run before them. FindOnPage can build a page without showing it, just to check
 * whether a recipe is on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.Craft
{
	public class PanelCraftRecipe : MonoBehaviour
    {
        const byte ITEM_ON_PAGE = 20;

        public RectTransform panelCraftPageTemplate;

        Dictionary<string, PanelCraftPage> dict = new Dictionary<string, PanelCraftPage>();

        string craft_place = string.Empty;

		public bool isFirst;
		public bool isLast;

		string selectType;
		byte page;
		string key;

        public void ShowItems(string craft_place, string selectType, byte page)
        {
            this.craft_place = craft_place;

			this.selectType = selectType;
			this.page = page;
			// Plain concatenation, e.g. "Forge" + "Tools" + 2 gives "ForgeTools2".
			key = this.craft_place + selectType + page;
	
			if (!dict.ContainsKey(key))
			{				
				CreateNewPage(this.craft_place, this.selectType, this.page, key);				
			}

			ShowPage ();
        }

		void ShowPage ()
		{
			foreach(string i in dict.Keys)
			{
				bool active = i.CompareTo(key) == 0;
				dict[i].SetActive(active);
			}
			
			// The current page's edge flags are copied here for paging controls.
			isFirst = dict[key].isFirst;
			isLast = dict[key].isLast;
		}

		public bool FindOnPage (string craft_place, string selectType, byte page, string recipe_name)
		{
			// This key includes craft_place, so it matches the key ShowItems builds for
			// the same page.
			string key = craft_place + selectType + page;

			if (!dict.ContainsKey(key))
			{				
				CreateNewPage(craft_place, selectType, page, key);	
			}
	
			return dict[key].FindOnPage (recipe_name);
		}

		public void SelectOnPage (string recipe_name)
		{
			dict[key].SelectOnPage (recipe_name);
		}
		
		void CreateNewPage (string craft_place, string selectType, byte page, string key)
		{
			List<RecipeTemplate> toShow = new List<RecipeTemplate>();
			List<RecipeTemplate> find = ParseObjects.instance.recipes.GetRecipeTemplate (craft_place, selectType);
			// With 45 recipes, page 1 takes items 20 to 39 (min(40,45) minus 20 gives 20 items),
			// and page 2 takes 45 minus 40 gives 5 items.
			int start = page * ITEM_ON_PAGE;
			int count = Mathf.Min (start + ITEM_ON_PAGE, find.Count);
			count -= start;

			for (int i = 0; i < count; i++)
			{
				toShow.Add(find[start + i]);
			}

			// The clone sits beside the template under the same parent and copies its scale, size
			// and position.
			GameObject obj = GameObject.Instantiate (panelCraftPageTemplate.gameObject) as GameObject;
			obj.name = key;
			RectTransform objTr = obj.GetComponent<RectTransform>();
			objTr.SetParent(panelCraftPageTemplate.transform.parent);
			objTr.localScale = panelCraftPageTemplate.localScale;
			objTr.sizeDelta = panelCraftPageTemplate.sizeDelta;	
			objTr.anchoredPosition = panelCraftPageTemplate.anchoredPosition;	
			PanelCraftPage craftPage = obj.GetComponent<PanelCraftPage>();

			bool first = page == 0;
			// The last page is the one that reaches the end: 45 recipes make page 2 last, and
			// exactly 20 make page 0 last.
			bool last = find.Count <= start + ITEM_ON_PAGE;

			craftPage.SetSelectItem(toShow, first, last);

			dict.Add(key, craftPage);
		}

		public void UpdatePage ()
		{
			dict[key].UpdateItem ();
		}
	}
}
