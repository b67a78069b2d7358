/*
 * Shows roulette awards, money first and then items, with each row appearing on its own delay, and
 * plays a fanfare once all have appeared. Rows are cloned lazily from a template and reused
 * between shows.
 */
using UnityEngine;

namespace Survival.Interface.Game.Roulette
{
	public class PanelRouletteTake: MonoBehaviour 
	{
		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;

		private System.Collections.Generic.List<PanelRouletteTakeTemplate> childObject = new System.Collections.Generic.List<PanelRouletteTakeTemplate>();
		private PanelRouletteEgg egg;

		public void Show(PanelRouletteEgg egg, RouletteAwards awards)
		{
			this.egg = egg;
			int count1 = awards.moneys.Count;
			int count2 = awards.items.Count;
			int count = count1 + count2;
			for (int i = 0; i < count1; i++)
			{
				// A row's delay equals its index in seconds: with 2 money and 3 item awards, rows
				// appear at 0 to 4 seconds and the fanfare is scheduled at 5.
				GetChild(i).Set(awards.moneys[i], i);
			}
			for (int i = 0; i < count2; i++)
			{
				GetChild(i + count1).Set(awards.items[i], i + count1);
			}

			// Rows left over from a larger earlier show are hidden.
			for (int i = count, childCount = childObject.Count; i < childCount; i++)
			{
				GetChild(i).Hide();
			}
			gameObject.SetActive(true);
			Invoke("AnimationEnd", count);
		}

		public void Hide()
		{
			for (int i = 0, childCount = childObject.Count; i < childCount; i++)
			{
				GetChild(i).Hide();
			}
			if(egg != null)
			{
				// Hiding also calls Take on the egg passed to Show, if there is one.
				egg.Take();
			}
			gameObject.SetActive(false);
		}

		void AnimationEnd()
		{
			MenuSound.instance.FanfaraEndPlay();
		}

		PanelRouletteTakeTemplate GetChild(int i)
		{
			while (i >= childObject.Count)
			{
				GameObject newObj = Instantiate(panelTemplateRectTransform.gameObject);
				RectTransform rect = newObj.GetComponent<RectTransform>();
				newObj.SetActive(true);
				newObj.name = "Item_" + i;
				rect.SetParent(panelContentRectTransform);
				newObj.transform.localScale = Vector3.one;
				PanelRouletteTakeTemplate itm = newObj.GetComponent<PanelRouletteTakeTemplate>();
				childObject.Add(itm);
			}
			return childObject[i];
		}
	}
}
