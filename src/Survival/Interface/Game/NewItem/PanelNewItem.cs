/*
 * Shows a short-lived column of notification cells for item count changes, item deletions and
 * balance changes, reusing pooled cells. Listeners are added in OnEnable and removed in OnDisable.
 * Once showingItem reaches MAX_ITEM, new events are dropped, though the balance sound still plays.
 * The cells themselves raise and lower showingItem as they start and finish.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.NewItem {
	public class PanelNewItem : MonoBehaviour {

        private const byte MAX_ITEM = 5;

		public GameObject template;

		public const float END_POS = -316;
		public const float CELL_HEIGHT = 48;
		public const float CELL_WIDTH = 60;

		/// <summary>
		/// Number of cells currently animating. PanelNewItemSlotTemplate.Show increments it and its
		/// tween completion decrements it.
		/// </summary>
		public byte showingItem;

		List<PanelNewItemSlotTemplate> pullList = new List<PanelNewItemSlotTemplate>();

		void OnEnable () {
			Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);
			Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
			Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
		}

		void OnDisable () {
			Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
			Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
			Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
		}

		void ActionItemUpdateCount (EventItemUpdateCount arg) {
			if (showingItem >= MAX_ITEM)
				return;

			GetTemplate().SetUpdateCount(arg.item, arg.delta);
		}

		void ActionItemDelete (EventItemDelete arg) {
			if (showingItem >= MAX_ITEM)
				return;

			GetTemplate().SetDelete(arg.item);
		}
		
		void UpdateBalanceListener (EventUpdateBalance arg) {
			PlayerSound.BuyItem();
			if (showingItem >= MAX_ITEM)
				return;

			GetTemplate().SetCurrency(arg.currency, arg.delta);
		}

		/// <summary>
		/// Returns the first inactive pooled cell. If none is free, it clones the template under
		/// the same parent and adds the clone to the pool, so the pool only grows.
		/// </summary>
		PanelNewItemSlotTemplate GetTemplate () {
			foreach (var t in pullList) {
				if(!t.gameObject.activeSelf)
					return t;
			}
			var v = Instantiate(template.gameObject);
			v.transform.SetParent(template.transform.parent);
			// SetParent keeps world position by default, which can change local scale, so the
			// template's local scale is copied afterwards.
			v.transform.localScale = template.transform.localScale;
			var r = v.GetComponent<PanelNewItemSlotTemplate>();
			pullList.Add(r);
			return r;
		}
	}
}
