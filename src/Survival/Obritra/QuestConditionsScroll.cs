/*
 * A virtualized scroll list of quest condition rows: the nested adapter reuses ConditionBox views
 * and fills each one from the ConditionModel at its index in adapterParams.data. Awake builds the
 * adapter and links it back to this scroll. Start waits three frames, initializes the adapter, and
 * then asks the QuestInfoPanel to push data, which arrives through UpdateQuests. ChangeItemCountTo
 * gives every row the prefab's width or height, depending on the scroll direction.
 * InitOrUpdateItemViewHolder instantiates the prefab the first time a holder is used and copies
 * each model field into the row's reactive properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using System;
using System.Linq;
using DG.Tweening;
using Survival.Interface.Game.Tutorial;

namespace Survival.Obritra {
	public class QuestConditionsScroll : MonoBehaviour {

		[SerializeField]
		public MyParams adapterParams;

		public Text countText;

		private MyScrollRectAdapter _Adapter;

		public List<ConditionBox> ConditionBoxesList = new List<ConditionBox> ();

		public QuestInfoPanel QuestPanel;

		ObservableEndDragTrigger _endDragTrigger;
		ObservableDragTrigger _dragTrigger;

		void Awake ()
		{
			_endDragTrigger = GetComponent<ObservableEndDragTrigger> ();
			_dragTrigger = GetComponent<ObservableDragTrigger> ();
			_Adapter = new MyScrollRectAdapter ();
			_Adapter.Scroll = this;
		}

		void Start ()
		{
			StartCoroutine (DelayedInit ());
		}

		/// <summary>
		/// num counts from 1, and the adapter counts from 0.
		/// </summary>
		public void ScrollTo(int num, float duration){
			_Adapter.ScrollTo (num - 1);
		}

		void OnDestroy ()
		{
			if (_Adapter != null)
				_Adapter.Dispose ();
		}
		
		IEnumerator DelayedInit ()
		{	
			// Init runs after three frames, and the condition list is requested only after Init,
			// so data pushed by that request finds the adapter initialized.
			yield return null;
			yield return null;
			yield return null;
			_Adapter.Init (adapterParams);
			QuestPanel.UpdateConditionScroll ();
		}

		/// <summary>
		/// The adapter then reads the caller's list by index, and the item count follows
		/// data.Count.
		/// </summary>
		public void UpdateQuests (List<ConditionModel> data)
		{	
			adapterParams.data.Clear ();
			adapterParams.data = data;
			_Adapter.ChangeItemCountTo (data.Count);
		}

		public void test(){
			_Adapter.SmoothScrollTo (122345, 1);
		}

		public void test2(){
			_Adapter.NotifyScrollViewSizeChanged ();
		}

		public class ConditionModel
		{
			public string ImagePath;
			public int Index;
			public CheckConditionVisualState CheckState;
			public string MainText;
			public string ConditionCount;
			public Currency Currency;
			public Action Action;

			public int Cost;
		}

		[Serializable]
		public class MyParams : BaseParams
		{
			public RectTransform prefab;
			public List<ConditionModel> data = new List<ConditionModel> ();
		}

		public class QuestViewsHolder : BaseItemViewsHolder
		{
			public ConditionBox ConditionPrefab;

			public override void CollectViews()
			{
				base.CollectViews();
				ConditionPrefab = root.GetComponent<ConditionBox>();
			}
		}

		public class MyScrollRectAdapter : ScrollRectItemsAdapter8<MyParams, QuestViewsHolder>
		{
			public QuestConditionsScroll Scroll;
			/// <summary>
			/// One size per item, used both as height and as width.
			/// </summary>
			float[] sizes;

			protected override float GetItemHeight(int index)
			{
				return sizes[index];
			}

			protected override float GetItemWidth(int index)
			{
				return sizes[index];
			}

			public override void ChangeItemCountTo(int itemsCount)
			{
				// The array is reallocated only when the item count changes; otherwise its entries
				// are overwritten.
				if (sizes == null || sizes.Length != itemsCount)
				{
					sizes = new float[itemsCount];
				}

				// Before Init there are no params, so the method returns after sizing without
				// notifying the base class.
				if (_Params == null)
				{
					return;
				}
					

				if (_Params.scrollRect.horizontal)
				{
					for (int i = 0; i < itemsCount; ++i)
						sizes[i] = _Params.prefab.rect.width;
				}
				else
				{
					for (int i = 0; i < itemsCount; ++i)
						sizes[i] = _Params.prefab.rect.height;
				}

				base.ChangeItemCountTo(itemsCount);
			}

			protected override void InitOrUpdateItemViewHolder(QuestViewsHolder newOrRecycled)
			{	
				// A holder with no root is new. Recycled holders keep their instantiated root and
				// the views already collected.
				if (newOrRecycled.root == null)
				{
					newOrRecycled.root = UnityEngine.Object.Instantiate(_Params.prefab.gameObject).transform as RectTransform;
					newOrRecycled.root.gameObject.SetActive(true);
					newOrRecycled.CollectViews();
				}

				// itemIndex indexes data directly, so data must hold at least as many entries as
				// the item count.
				ConditionModel model = _Params.data[newOrRecycled.itemIndex];
				newOrRecycled.root.name = "[" + model.MainText + "]";
				// Each bind gives the row a fresh Currency property instead of reusing the
				// recycled row's one.
				newOrRecycled.ConditionPrefab.Currency = new ReactiveProperty<Currency>();
				newOrRecycled.ConditionPrefab.Currency.Value = model.Currency;
				newOrRecycled.ConditionPrefab.ImagePath.Value = model.ImagePath;
				newOrRecycled.ConditionPrefab.Index = model.Index;
				newOrRecycled.ConditionPrefab.Scroll = Scroll;
				newOrRecycled.ConditionPrefab.Action = model.Action;
				newOrRecycled.ConditionPrefab.CheckState.Value = model.CheckState;
				newOrRecycled.ConditionPrefab.ConditionCount.Value = model.ConditionCount;
				newOrRecycled.ConditionPrefab.Cost.Value = model.Cost;
				newOrRecycled.ConditionPrefab.MainText.Value = model.MainText;
			}
		}

	}
}
