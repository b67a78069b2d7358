/*
 * One notification cell. Each Set method fills the icon and count for an item change, a deletion
 * or a currency change, then calls Show. Show moves the cell to the top of the sibling order,
 * places it one CELL_HEIGHT above the previous newest cell, and tweens it down to END_POS. When
 * the tween completes, the cell is deactivated so the pool can hand it out again.
 */
using System.Xml.Serialization;
using DG.Tweening;
using System.Timers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Interface.Game.NewItem {
	public class PanelNewItemSlotTemplate : SlotTemplate {
		private const float DELAY_TIME = 0.2f;
		private const float ONE_POS_SPEED = 0.35f;

		public PanelNewItem panelNewItem;
		public GameObject imgDelete;

		private RectTransform _rect;

		public void SetUpdateCount(PlayerItemsTemplate item, int delta) {
			if (item == null || item.itemInfo == null)
				return;

			SetSprite(item.itemInfo.GetIcon());
			SetCount(delta);
			imgDelete.SetActive(false);
			Show();
		}

		public void SetDelete(PlayerItemsTemplate item) {
			if (item == null || item.itemInfo == null)
				return;

			SetSprite(item.itemInfo.GetIcon());
			SetCount(false);
			imgDelete.SetActive(true);
			Show();
		}

		public void SetCurrency(Currency currency, int delta) {
			SetSprite(MyLoad.GetIcon(currency));
			// SetCount receives the negated delta; a balance delta of -50 is passed as 50.
			SetCount(-delta);
			imgDelete.SetActive(false);
			Show();
		}

		public override void Show() {
			panelNewItem.showingItem++;
			transform.SetAsFirstSibling();
			gameObject.SetActive(true);

			// After SetAsFirstSibling this cell is child 0, so child 1 is the previously newest
			// cell. Otherwise the start height is END_POS + CELL_HEIGHT × showingItem; for the
			// first cell that is -316 + 48 = -268.
			if (panelNewItem.transform.childCount > 2) {
				var v = panelNewItem.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y;
				_rect.anchoredPosition = new Vector2(30, v + PanelNewItem.CELL_HEIGHT);
			} else {
				_rect.anchoredPosition = new Vector2(30, PanelNewItem.END_POS + PanelNewItem.CELL_HEIGHT * panelNewItem.showingItem);
			}

			var seq = DOTween.Sequence();
			seq.AppendInterval(DELAY_TIME);
			// Travel time grows with the sibling count: with 4 children it is 3 × 0.35 = 1.05 s,
			// after the 0.2 s delay.
			seq.Append(_rect.DOAnchorPosY(PanelNewItem.END_POS, (transform.parent.childCount - 1) * ONE_POS_SPEED)).OnComplete(() => {
				gameObject.SetActive(false);
				panelNewItem.showingItem--;
			});
		}

		void Awake() {
			_rect = GetComponent<RectTransform>();
		}

		void HideInvoke() {
		}

		public override void Hide() {
		}
	}
}
