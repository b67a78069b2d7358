/*
 * Shows tame creatures as rows in a scroll list and keeps one selected, handing its creature to
 * the taming panel. Rows are cloned from a template on the first UpdateAll and reused after that.
 * Each UpdateAll refreshes the rows, reapplies the selection and loads their images, which
 * OnDisable hides again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
	public class PanelPet : MonoBehaviour
	{
		private const float TemplateHight = 60;

		public PanelPetTame panelPetTame;

		public RectTransform panelContentRectTransform;
		public RectTransform panelTemplateRectTransform;

		bool isInit;
		List<PanelPetTemplate> childObject = new List<PanelPetTemplate>();
		int selectSlot;

		void OnEnable()
		{
			// The selection resets to the first row on enable unless the tutorial quest flag is
			// set.
			if (!MyPlayer.instance.tutorial.tutorialQuest)
			{
				selectSlot = 0;
			}
			UpdateAll();
		}

		public void UpdateAll()
		{
			SetChild();
			UpdateChild();
			LoadImage();
		}

		void OnDisable()
		{
			HideImage();
		}

		void SetChild()
		{
			if (isInit)
			{
				return;
			}
			isInit = true;

			List<NPCTemplate> list = ParseObjects.instance.npcs.GetTame();
			// One entry named WhistleCrab is dropped before counting; if there is none, Remove
			// gets null and nothing is removed.
			list.Remove(list.FirstOrDefault(pet => pet.name == "WhistleCrab"));
			int listCount = list.Count;
			// Content height is 60 per row, so 7 pets give 420.
			panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * listCount);

			for (int i = 0; i < listCount; i++)
			{
				GetChild(i).Set(i, list[i]);
			}
		}
			
		public void UpdateChild()
		{
			for (int i = 0, childCount = childObject.Count; i < childCount; i++)
			{
				GetChild(i).UpdateData();
			}

			SelectSlot(selectSlot);
		}

		public void SelectSlot(int id)
		{
			selectSlot = id;
			for (int i = 0, childCount = childObject.Count; i < childCount; i++)
			{
				PanelPetTemplate temp = GetChild(i);
				temp.Select(temp.id == id);
			}
			// Reads the row by list position, so id must be a valid index.
			panelPetTame.Set(childObject[id].npc);
		}

		void LoadImage()
		{
			for (int i = 0, childCount = childObject.Count; i < childCount; i++)
			{
				GetChild(i).LoadImage();
			}
		}

		void HideImage()
		{
			for (int i = 0, childCount = childObject.Count; i < childCount; i++)
			{
				GetChild(i).HideImage();
			}
		}

		public Transform GetDinoTransform(string dinoName)
		{
			// Throws if no row carries that creature name, since Find then returns null.
			return childObject.Find(itm => itm.npc.name == dinoName).transform;
		}

		PanelPetTemplate GetChild(int i)
		{
			while (i >= childObject.Count)
			{
				GameObject newObj = Instantiate(panelTemplateRectTransform.gameObject);
				RectTransform rect = newObj.GetComponent<RectTransform>();
				newObj.SetActive(true);
				newObj.name = "Item_" + i;
				rect.SetParent(panelContentRectTransform);
				newObj.transform.localScale = Vector3.one;
				PanelPetTemplate itm = newObj.GetComponent<PanelPetTemplate>();
				childObject.Add(itm);
			}
			return childObject[i];
		}
	}
}
