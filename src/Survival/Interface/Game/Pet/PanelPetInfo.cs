/*
 * Fills a creature's info card from localization keys built from its name, and sizes the card so
 * the description text fits below the fixed upper block.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
	public class PanelPetInfo : MonoBehaviour 
	{
		public RectTransform rectContent;
		public RectTransform rectContentUp;
		public RectTransform rectContentDown;

		public Text textName;
		public Text textTimeExistence;
		public Text textLenght;
		public Text textHeight;
		public Text textWeight;
		public Text textInfo;

		bool isUpdate;

		public void Show(NPCTemplate npc)
		{
			gameObject.SetActive(true);
			textName.text = npc.GetNameLocalization();
			textTimeExistence.text = DinoBase.GetText("#" + npc.name + "TimeExistence");
			textLenght.text = DinoBase.GetText("#" + npc.name + "Length");
			textHeight.text = DinoBase.GetText("#" + npc.name + "Height");
			textWeight.text = DinoBase.GetText("#" + npc.name + "Weight");
			textInfo.text = DinoBase.GetText("#" + npc.name + "Info");
			// Clearing the flag makes Update recompute the sizes once more on the next frame.
			isUpdate = false;
			UpdateSize();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		void Update()
		{
			if (isUpdate)
			{
				return;
			}
			isUpdate = true;

			UpdateSize();
		}

		void UpdateSize()
		{
			float textHeightSize = textInfo.preferredHeight;
			float tempX = rectContentDown.sizeDelta.x;
			rectContentDown.sizeDelta = new Vector2(tempX, textHeightSize);
			// Centres the lower block under the upper one: with an upper height of 100 and a text
			// height of 40, y is -120.
			rectContentDown.anchoredPosition = new Vector2(rectContentDown.anchoredPosition.x, -rectContentUp.sizeDelta.y -rectContentDown.sizeDelta.y/2);

			// Total height adds one font size of extra space, e.g. 100 + 40 + 20 = 160, and the
			// content is then pinned back to its top.
			rectContent.sizeDelta = new Vector2(tempX, rectContentUp.sizeDelta.y + rectContentDown.sizeDelta.y + textInfo.fontSize);
			rectContent.anchoredPosition = new Vector2(rectContent.anchoredPosition.x, 0);
		}
	}
}
