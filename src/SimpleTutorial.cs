using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;

public class SimpleTutorial : MonoBehaviour
{
	public class ExampleItemModel
	{
		public string title;
		public int icon1Index;
		public int icon2Index;
		public int icon3Index;
		public bool expanded;
	}

	[Serializable]
	public class MyParams : BaseParams
	{
		public Texture2D[] availableIcons;
		public RectTransform prefab;

		public List<ExampleItemModel> data = new List<ExampleItemModel>();
	}

	public class MyItemViewsHolder : BaseItemViewsHolder
	{
		public Text titleText;
		public RawImage icon1Image, icon2Image, icon3Image;

		internal ExpandCollapseOnClick expandOnCollapseComponent;

		public void CollectViews()
		{
			base.CollectViews();

			titleText = root.Find("TitlePanel/TitleText").GetComponent<Text>();
			icon1Image = root.Find("Icon1Image").GetComponent<RawImage>();
			icon2Image = root.Find("Icon2Image").GetComponent<RawImage>();
			icon3Image = root.Find("TitlePanel/Icon3Image").GetComponent<RawImage>();

			// See explanations in 'ScrollRectItemsAdapterExample8'
			expandOnCollapseComponent = root.GetComponent<ExpandCollapseOnClick>();
		}
	}

	public class MyScrollRectAdapter :
		ScrollRectItemsAdapter8<MyParams, MyItemViewsHolder>,
		ExpandCollapseOnClick.ISizeChangesHandler
	{
		/// <summary>
		/// One size per item index. Its length always matches the last count passed to
		/// ChangeItemCountTo.
		/// </summary>
		float[] _Sizes;

		// Here, we're requiring ItemViews to all have the same width (or height, for vertical scrolling)
		// For a sample that allows multiple cells per row, see "ScrollRectItemsAdapterExample7Advanced" (in exampleScene "sim-advanced")
		protected override float GetItemHeight(int index) { return _Sizes[index]; }
		protected override float GetItemWidth(int index) { return _Sizes[index]; }

		public override void ChangeItemCountTo(int itemsCount)
		{
			// The array is reused when the count is unchanged, but every entry is then
			// overwritten. Any size stored after an expand goes back to the prefab size.
			if (_Sizes == null || _Sizes.Length != itemsCount)
				_Sizes = new float[itemsCount];

			// Here, we have a sample data model that only includes the size of the item, for simplicity.
			// In a real app, each item would have arbitrary data, but only the logic for the width/height has to be implemented 
			// and no dict "index->size" has to maintained by the user - all this being a great performance gain (being O(1)) 
			// and memory saver.
			if (_Params.scrollRect.horizontal)
			{
				for (int i = 0; i < itemsCount; i++)
					_Sizes[i] = _Params.prefab.rect.width;
			}
			else
			{
				for (int i = 0; i < itemsCount; i++)
					_Sizes[i] = _Params.prefab.rect.height;
			}

			// Calling this initializes internal data and prepares the adapter to handle item count changes
			base.ChangeItemCountTo(itemsCount);
		}

		// This is called anytime a previously invisible item become visible, or after it's created,
		// or when anything that requires a refresh happens
		// Here, we're just setting the texts and tint colors that's all
		// Refer to 'ListItem8UpdateExample' for a more detailed explanation
		protected override void InitOrUpdateItemViewHolder(MyItemViewsHolder newOrRecycled)
		{
			// A null root means a new holder rather than a recycled one. Only then is the prefab
			// instantiated and the handler wired.
			if (newOrRecycled.root == null)
			{
				// Create from prefab
				newOrRecycled.root = (GameObject.Instantiate(_Params.prefab.gameObject)).transform as RectTransform;

				// Always make sure to activate the root view object
				newOrRecycled.root.gameObject.SetActive(true);

				// This makes sure the views are collected from the new game object
				newOrRecycled.CollectViews();

				newOrRecycled.root.GetComponent<ExpandCollapseOnClick>().sizeChangesHandler = this;
			}

			// Now modifying the views based on the model
			var model = _Params.data[newOrRecycled.itemIndex];

			// Here, we're just appending the index to the name. 
			newOrRecycled.root.name = "[" + newOrRecycled.itemIndex + "]";

			newOrRecycled.titleText.text = model.title;

			// Icon indices must lie in availableIcons. FetchItemModelsFromServer draws them from
			// that range.
			newOrRecycled.icon1Image.texture = _Params.availableIcons[model.icon1Index];
			newOrRecycled.icon2Image.texture = _Params.availableIcons[model.icon2Index];
			newOrRecycled.icon3Image.texture = _Params.availableIcons[model.icon3Index];

			// See explanations in 'ScrollRectItemsAdapterExample8'
			// This is where we set the size offset of the item when the expand state changes.
			// That's all you need to do, logically. Visually, you have to decide on proper layout and 
			// add animations.
			if (newOrRecycled.expandOnCollapseComponent)
			{
				// Registering to events (state changed). This has to be done after each CollectView():
				//	as newly created views (when a previously non-visible item becomes visible) are reset.
				newOrRecycled.expandOnCollapseComponent.sizeChangesHandler = this;

				// Reflecting the current state:
				newOrRecycled.expandOnCollapseComponent.expanded = model.expanded;
				// Setting the non-expanded size
				if (!model.expanded)
					newOrRecycled.expandOnCollapseComponent.nonExpandedSize = _Sizes[newOrRecycled.itemIndex];
			}
		}

		// This is called when the size changed because of the expand/collapse action of the item itself, and what we do here is notify the adapter about the size change
		bool ExpandCollapseOnClick.ISizeChangesHandler.HandleSizeChangeRequest(RectTransform rt, float newSize)
		{
			var vh = GetItemViewsHolderIfVisible(rt);
			if (vh != null)
			{
				// A result of -1 means the adapter refused the size. _Sizes is updated only on
				// success, so GetItemHeight/GetItemWidth agree with the layout.
				float t = RequestChangeItemSizeAndUpdateLayout(vh, newSize);
				if (t != -1f)
				{
					_Sizes[vh.itemIndex] = newSize;
					return true;
				}
			}

			return false;
		}

		// Called right after the change in isExpanded state
		public void OnExpandedStateChanged(RectTransform rt, bool expanded)
		{
			// Items scrolled out of view return null, so their expanded state is not saved.
			var vh = GetItemViewsHolderIfVisible(rt);
			if (vh != null)
			{
				_Params.data[vh.itemIndex].expanded = expanded;
			}
		}
	} // ScrollRectItemsAdapter8

	public MyParams adapterParams;
	public Text countText;

	MyScrollRectAdapter _Adapter;

	void Start()
	{
		// Initializing the adapter right in Start() would be too early in the RectTransform lifecycle,
		// so it's delayed by a few frames.
		_Adapter = new MyScrollRectAdapter();
		StartCoroutine(DelayedInit());
	}

	void OnDestroy()
	{
		// _Adapter is null if the object is destroyed before Start.
		if (_Adapter != null)
			_Adapter.Dispose();
	}

	private IEnumerator DelayedInit()
	{
		// Three yields delay Init by three frames.
		yield return null;
		yield return null;
		yield return null;

		_Adapter.Init(adapterParams);
	}

	public void UpdateItems()
	{
		int count;
		// Text that fails to parse leaves count at 0, which clears the list.
		int.TryParse(countText.text, out count);

		StartCoroutine(FetchItemModelsFromServer(count, (ExampleItemModel[] results) =>
		{
			OnReceivedNewModels(results);
		}));
	}

	public void ScrollToItemWithIndex10()
	{
		// Index 10 exists only when Count is above 10.
		if(adapterParams.data == null || adapterParams.data.Count > 10)
			_Adapter.SmoothScrollTo(10, 1f);
	}

	void OnReceivedNewModels(ExampleItemModel[] models)
	{
		// All we need to do here is update the src data arr and notify the adapter about the data change
		adapterParams.data.Clear();
		// The new models must be in data before ChangeItemCountTo, which rebinds visible views
		// from data.
		adapterParams.data.AddRange(models);
		_Adapter.ChangeItemCountTo(models.Length);
	}

	IEnumerator FetchItemModelsFromServer(int count, Action<ExampleItemModel[]> onDone)
	{
		// This is not part of the adapter-specific code, obviously. You would GET via WWW or something instead
		yield return new WaitForSeconds(0.1f);

		var newModels = new ExampleItemModel[count];
		for (int i = 0; i < count; i++)
		{
			newModels[i] = new ExampleItemModel();
			newModels[i].title = "Item " +  i;

			// The icons within an item are assigned different random textures
			newModels[i].icon1Index = UnityEngine.Random.Range(0, adapterParams.availableIcons.Length);
			newModels[i].icon2Index = UnityEngine.Random.Range(0, adapterParams.availableIcons.Length);
			newModels[i].icon3Index = UnityEngine.Random.Range(0, adapterParams.availableIcons.Length);
		}

		onDone(newModels);
	}

	public void test()
	{
		_Adapter.SmoothScrollTo(122345, 1f);
	}

	public void test2()
	{
		_Adapter.NotifyScrollViewSizeChanged();
	}
}
