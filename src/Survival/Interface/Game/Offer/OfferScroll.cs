/*
 * Drives a recycling scroll list of offers built on the frame8 ScrollRectItemsAdapter8. Awake
 * creates the adapter and links it back to this component. Start initializes the adapter with
 * adapterParams and then asks OfferPanel to refill the list, which reaches UpdateOffers. The
 * adapter then creates or recycles OfferBox views and copies each OfferModel into them. Drag
 * events, sampled every 5 frames, switch the flashing of the panel's next and previous buttons
 * according to drag direction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UniRx;
using UniRx.Triggers;

namespace Survival.Interface.Game.Offer
{
	public class OfferScroll : MonoBehaviour
	{
		/// <summary>
		/// Plain row data, copied field by field into an OfferBox each time a row is bound.
		/// </summary>
		public class OfferModel {
			public string ImagePath;
			public bool Looked;
			public string Name;
			public bool Selected;
			public int Index;
		}
		
		public MyParams adapterParams;
		public Text countText;
		
		private MyScrollRectAdapter _Adapter;
		public List<OfferBox> OfferBoxesList=new List<OfferBox>();
		
		public PanelOfferBuy OfferPanel;
		
		private ObservableEndDragTrigger _endDragTrigger;
		private ObservableDragTrigger _dragTrigger;

		void Awake()
		{
			_endDragTrigger=GetComponent<ObservableEndDragTrigger>();
			_dragTrigger=GetComponent<ObservableDragTrigger>();
			_Adapter = new MyScrollRectAdapter();
			_Adapter.Scroll=this;
		}
		
		void Start() {
			StartCoroutine(DelayedInit());
			
			_endDragTrigger.OnEndDragAsObservable().SampleFrame(1).Subscribe(x => {
			});
			
			_dragTrigger.OnDragAsObservable().SampleFrame(5).Subscribe(x => {
				
				// A finished drag stops both buttons. A positive delta.y flashes Next, and any
				// other delta flashes Prev.
				if(!x.dragging) {
					OfferPanel.ScrollNextButtonStopFlash();
					OfferPanel.ScrollPrevButtonStopFlash();
				} else if(x.delta.y>0) {
					OfferPanel.ScrollNextButtonFlashing();
					OfferPanel.ScrollPrevButtonStopFlash();
				} else {
					OfferPanel.ScrollPrevButtonFlashing();
					OfferPanel.ScrollNextButtonStopFlash();
				}
			});
		}
		
		/// <summary>
		/// num is 1-based, so ScrollTo(1) scrolls to adapter index 0.
		/// </summary>
		public void ScrollTo(int num,float duration) {
			if (_Adapter != null)
				_Adapter.ScrollTo(num-1);
		}
		
		void OnDestroy()
		{
			if (_Adapter != null)
				_Adapter.Dispose();
		}

		/// <summary>
		/// Has no yield before its end, so it runs completely inside the StartCoroutine call. Init
		/// must come before UpdateOfferScroll, or the null _Params check in ChangeItemCountTo drops
		/// the count change.
		/// </summary>
		IEnumerator DelayedInit()
		{
			_Adapter.Init(adapterParams);
			
			OfferPanel.UpdateOfferScroll();
            yield break;
		}

		#region public API
        /// <summary>
        /// Rows are rebound by index from the new list, so data must stay in step with the count
        /// passed here.
        /// </summary>
        public void UpdateOffers(List<OfferModel> data) {
        	adapterParams.data.Clear();
        	adapterParams.data=data;
        	
            _Adapter.ChangeItemCountTo(data.Count);
        }
        
        public void test() {
			_Adapter.SmoothScrollTo(122345,1f);
        }
        
        public void test2() {
        	_Adapter.NotifyScrollViewSizeChanged();
        }
		#endregion

		#region data
		[System.Serializable]
		public class MyParams : BaseParams
		{
			public RectTransform prefab;
			public List<OfferModel> data = new List<OfferModel>();
		}

		/// <summary>
		/// A class that stores the views references and avoids using Find* and GetComponent* unnecessarily.
		/// </summary>
		public class OfferViewsHolder : BaseItemViewsHolder
		{
			public OfferBox OfferPrefab;
			
			public void CollectViews()
			{
				base.CollectViews();
				
				OfferPrefab=root.GetComponent<OfferBox>();
			}
		}
		#endregion

		#region ScrollRectAdapter implementation
		/// <summary>
		/// Gives every item the same size, taken from the prefab along the scroll axis.
		/// </summary>
		public class MyScrollRectAdapter : ScrollRectItemsAdapter8<MyParams, OfferViewsHolder>
		{
			public OfferScroll Scroll;
			
       	    private float[] sizes;
            
			/// <summary>
			/// Height and width both read the same sizes array, which ChangeItemCountTo fills with
			/// the prefab's width or height depending on the scroll axis.
			/// </summary>
			protected override float GetItemHeight(int index) {
				return sizes[index];
			}
            
			protected override float GetItemWidth(int index) {
				return sizes[index];
			}
            
			public override void ChangeItemCountTo(int itemsCount) {
				if (_Params == null) {
					return;
				}
				
                // The array is reallocated only when the count changes. For example, 5 offers with
                // horizontal scrolling and a 200-wide prefab give five entries of 200.
                if (sizes == null || sizes.Length != itemsCount) {
					sizes = new float[itemsCount];
                }
                
				if (_Params.scrollRect.horizontal) {
					for (int i = 0; i < itemsCount; ++i) {
						sizes[i] = _Params.prefab.rect.width;
					}
				} else {
					for (int i = 0; i < itemsCount; ++i) {
						sizes[i] = _Params.prefab.rect.height;
					}
				}
				
				base.ChangeItemCountTo(itemsCount);
			}
			
			/// <summary>
			/// Called for each row that becomes visible. A null root marks a holder that has never
			/// been bound.
			/// </summary>
			protected override void InitOrUpdateItemViewHolder(OfferViewsHolder newOrRecycled)
			{
				// if this is the first time we are calling this for the 'newOrRecycled' object,
				// we see that its 'root' field is still not populated. In this case, we create the view (UnityEngine.GameObject)
				if (newOrRecycled.root == null)
				{
					newOrRecycled.root=(RectTransform)Instantiate(_Params.prefab.gameObject).transform;
                	newOrRecycled.root.gameObject.SetActive(true);
                	
					// get the reference to the script-side counterpart of the the root UnityEngine.GameObject
            		newOrRecycled.CollectViews();
				}
				
                // itemIndex indexes _Params.data directly.
                var offerModel = _Params.data[newOrRecycled.itemIndex];
				
				// Index 3 is renamed "[3]", which tells rows apart in the hierarchy as they are
				// recycled.
				newOrRecycled.root.name = "[" + newOrRecycled.itemIndex + "]";
                
                newOrRecycled.OfferPrefab.ImagePath.Value=offerModel.ImagePath;
                newOrRecycled.OfferPrefab.Looked.Value=offerModel.Looked;
                newOrRecycled.OfferPrefab.Name=offerModel.Name;
                newOrRecycled.OfferPrefab.Index=offerModel.Index;
                // All fields are assigned again because a recycled view still holds the state of
                // its previous row.
                newOrRecycled.OfferPrefab.Scroll=Scroll;
                newOrRecycled.OfferPrefab.Selected.Value=offerModel.Selected;
			}
		}
		#endregion
	}
}
