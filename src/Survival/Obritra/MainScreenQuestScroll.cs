/*
 * Shows quests as a recycled list inside a ScrollRect, with ScrollRectItemsAdapter8 creating only
 * the item views it needs. Each QuestModel in adapterParams.data is copied into a
 * MainScreenQuestBox on a new or reused prefab instance. The boxes add themselves to
 * QuestBoxesList, which FindQuestBoxTransforn searches by quest name. Awake creates the adapter,
 * Start runs Init through a coroutine and then asks QuestPanel to refresh, and UpdateQuests swaps
 * in a new model list and resizes.
 */
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Obritra
{
	public class MainScreenQuestScroll : MonoBehaviour {
		#region Serializable class
		[Serializable]
		public class MyParams : BaseParams {
			public RectTransform prefab;
			public List<QuestModel> data = new List<QuestModel>();
		}
		#endregion

		#region ItemsSource
		/// <summary>
		/// InitOrUpdateItemViewHolder copies every field except Name into the box; Name only sets
		/// the view's object name.
		/// </summary>
		public class QuestModel {
			public string Name;
			public string ImagePath;
			public int Index;
			public bool Selected;
			public Obritra Obritra;
			public QuestIndicatorState IndicatorState;
		}
		#endregion

		#region ViewsHolder
		public class QuestViewsHolder : BaseItemViewsHolder {
			public MainScreenQuestBox QuestPrefab;


			public override void CollectViews() {
				base.CollectViews();

				QuestPrefab = root.GetComponent<MainScreenQuestBox>();
			}
		}
		#endregion

		#region ScrollRectAdapter
		public class MyScrollRectAdapter : ScrollRectItemsAdapter8<MyParams, QuestViewsHolder> {
			public MainScreenQuestScroll Scroll;
			/// <summary>
			/// One size per item along the scroll axis, read by both GetItemHeight and
			/// GetItemWidth.
			/// </summary>
			private float[] sizes;

			protected override float GetItemHeight(int index) {
				return sizes[index];
			}

			protected override float GetItemWidth(int index) {
				return sizes[index];
			}

			public override void ChangeItemCountTo(int itemsCount) {
				// Reallocated only when the count changes, then refilled: five items with a
				// 200-wide prefab in a horizontal scroll give five sizes of 200.
				if (sizes == null || sizes.Length != itemsCount) {
					sizes = new float[itemsCount];
				}


				// Before Init there are no params, so sizes stay at zero and the base class is not
				// told of the new count.
				if (_Params == null)
					return;

				if (_Params.scrollRect.horizontal) {
					for (int i = 0; i < itemsCount; i++)
						sizes[i] = _Params.prefab.rect.width;
				} else {
					for (int i = 0; i < itemsCount; i++)
						sizes[i] = _Params.prefab.rect.height;
				}

				base.ChangeItemCountTo(itemsCount);
			}

			/// <summary>
			/// A null root means a fresh holder: instantiate the prefab, activate it and collect
			/// its MainScreenQuestBox; otherwise the holder is being reused for another index and
			/// only its data is overwritten.
			/// </summary>
			protected override void InitOrUpdateItemViewHolder(QuestViewsHolder newOrRecycled) {
				if (newOrRecycled.root == null) {
					newOrRecycled.root = Instantiate(_Params.prefab.gameObject).transform as RectTransform;
					newOrRecycled.root.gameObject.SetActive(true);
                    newOrRecycled.CollectViews();
                }


				var d = _Params.data[newOrRecycled.itemIndex];
				newOrRecycled.root.name = "[" + d.Name + "]";
				newOrRecycled.QuestPrefab.ImagePath.Value = d.ImagePath;
				newOrRecycled.QuestPrefab.Index = d.Index;
				newOrRecycled.QuestPrefab.Scroll = Scroll;
				newOrRecycled.QuestPrefab.Selected.Value = d.Selected;
				newOrRecycled.QuestPrefab.Obritra = d.Obritra;

				// A freshly instantiated box has not run Start yet, so the property may still be
				// null; creating it here lets the value be set now, and Start then subscribes to
				// this same instance.
				if (newOrRecycled.QuestPrefab.IndicatorState == null)
					newOrRecycled.QuestPrefab.IndicatorState = new ReactiveProperty<QuestIndicatorState>();

				newOrRecycled.QuestPrefab.IndicatorState.Value = d.IndicatorState;
			}
		}
		#endregion

		#region Unity
		public MyParams adapterParams;
		MyScrollRectAdapter _Adapter;
		public Text countText;
        public MenuQuestContainer QuestPanel;

        public List<MainScreenQuestBox> QuestBoxesList = new List<MainScreenQuestBox>();
		
		ObservableEndDragTrigger _endDragTrigger;
		ObservableDragTrigger _dragTrigger;

		[HideInInspector]
		public Transform AppleQuestBoxTransfom;

		void Awake() {

			_endDragTrigger = GetComponent<ObservableEndDragTrigger>();
			_dragTrigger = GetComponent<ObservableDragTrigger>();

			_Adapter = new MyScrollRectAdapter();
			_Adapter.Scroll = this;
		}
		
		void Start() {
			StartCoroutine(DelayedInit());
		}

		public void ScrollTo(int num, float duration) {
			// num counts from 1: ScrollTo(1, …) goes to item 0.
			_Adapter.ScrollTo(num - 1);
		}

		void OnDestroy() {
			if (_Adapter != null)
				_Adapter.Dispose();
		}

		private IEnumerator DelayedInit() {
			// The coroutine yields nothing before these calls, so Init and UpdateQuestScroll run
			// inside the StartCoroutine call in Start.
			_Adapter.Init(adapterParams);

			QuestPanel.UpdateQuestScroll();

			yield break;
		}

		#endregion

		#region UI callbacks

		public void UpdateQuests(List<QuestModel> data) {
			adapterParams.data.Clear();

			// The passed list itself becomes the data source, and its Count sets the new item
			// count.
			adapterParams.data = data;
			_Adapter.ChangeItemCountTo(data.Count);
		}

		public void test() {
			_Adapter.SmoothScrollTo(122345, 1f);
		}

		public void test2() {
			_Adapter.NotifyScrollViewSizeChanged();
		}

		public Transform FindQuestBoxTransforn(string questName) {
			// Only boxes that have run Start and are not yet destroyed are listed, so a quest
			// without an instantiated view gives null; if names repeat, the first match wins.
			var mainScreenQuestBox = QuestBoxesList.FirstOrDefault(box => box.Obritra.Name == questName);

			UnityEngine.Debug.Log("mainScreenQuestBox:" + mainScreenQuestBox);

			if (mainScreenQuestBox != null) {
				return mainScreenQuestBox.transform;
			}


			return null;
		}
		#endregion
	}
}
