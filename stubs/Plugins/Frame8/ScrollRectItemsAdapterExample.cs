// Stand-in for the frame8 ScrollRectItemsAdapter core (its demo list component), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectItemsAdapterExample : MonoBehaviour
{
    public class ItemModel
    {
        public string title;
        public bool expanded;
    }

    [Serializable]
    public class MyParams : BaseParams
    {
        public RectTransform itemPrefab;
        public List<ItemModel> data = new List<ItemModel>();
    }

    public class MyItemViewsHolder : BaseItemViewsHolder
    {
        public Text titleText;
        public ExpandCollapseOnClick expandOnCollapseComponent;

        public override void CollectViews()
        {
            base.CollectViews();
            titleText = root.GetComponentInChildren<Text>();
            expandOnCollapseComponent = root.GetComponent<ExpandCollapseOnClick>();
        }
    }

    public class MyScrollRectAdapter : ScrollRectItemsAdapter8<MyParams, MyItemViewsHolder>, ExpandCollapseOnClick.ISizeChangesHandler
    {
        float[] _sizes = new float[0];

        protected override float GetItemHeight(int index) => _sizes[index];
        protected override float GetItemWidth(int index) => _sizes[index];

        public override void ChangeItemCountTo(int itemsCount)
        {
            _sizes = new float[itemsCount];
            var prefab = _Params.itemPrefab;
            for (int i = 0; i < itemsCount; i++)
                _sizes[i] = prefab == null ? 0f : _Params.scrollRect != null && _Params.scrollRect.horizontal ? prefab.rect.width : prefab.rect.height;
            base.ChangeItemCountTo(itemsCount);
        }

        protected override void InitOrUpdateItemViewHolder(MyItemViewsHolder vh)
        {
            if (vh.root == null)
            {
                if (_Params.itemPrefab == null) return;
                vh.root = (RectTransform)UnityEngine.Object.Instantiate(_Params.itemPrefab.gameObject).transform;
                vh.root.gameObject.SetActive(true);
                vh.CollectViews();
            }
            var model = _Params.data[vh.itemIndex];
            vh.root.name = "[" + vh.itemIndex + "]";
            if (vh.titleText != null) vh.titleText.text = model.title;
            if (vh.expandOnCollapseComponent != null)
            {
                vh.expandOnCollapseComponent.sizeChangesHandler = this;
                vh.expandOnCollapseComponent.expanded = model.expanded;
                if (!model.expanded) vh.expandOnCollapseComponent.nonExpandedSize = _sizes[vh.itemIndex];
            }
        }

        bool ExpandCollapseOnClick.ISizeChangesHandler.HandleSizeChangeRequest(RectTransform rt, float newSize)
        {
            var vh = GetItemViewsHolderIfVisible(rt);
            if (vh == null || RequestChangeItemSizeAndUpdateLayout(vh, newSize) == -1f) return false;
            _sizes[vh.itemIndex] = newSize;
            return true;
        }

        public void OnExpandedStateChanged(RectTransform rt, bool expanded)
        {
            var vh = GetItemViewsHolderIfVisible(rt);
            if (vh != null) _Params.data[vh.itemIndex].expanded = expanded;
        }
    }

    public MyParams parameters = new MyParams();

    public MyParams Params => parameters;
    public List<ItemModel> Data => parameters?.data;
    public MyScrollRectAdapter Adapter { get; private set; }

    void Start()
    {
        Adapter = new MyScrollRectAdapter();
        if (parameters == null) return;
        Adapter.Init(parameters);
        Adapter.ChangeItemCountTo(parameters.data.Count);
    }

    void OnDestroy()
    {
        if (Adapter != null) Adapter.Dispose();
    }
}
