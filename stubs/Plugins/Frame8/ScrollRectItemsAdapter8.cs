// Stand-in for the frame8 ScrollRectItemsAdapter core (a recycling scroll list for Unity UI), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    [Serializable]
    public class BaseParams
    {
        public enum UpdateMode { ON_SCROLL_THEN_MONOBEHAVIOUR_UPDATE, ON_SCROLL, MONOBEHAVIOUR_UPDATE }

        public ScrollRect scrollRect;
        public RectTransform viewport;
        public RectTransform content;
        public float contentPadding;
        public float contentSpacing;
        /// <summary>
        /// The stub never reads updateMode, because every item gets its holder as soon as the count
        /// changes. In the library, this setting picks when visible items are refreshed: on scroll
        /// events, in Update, or both.
        /// </summary>
        public UpdateMode updateMode = UpdateMode.ON_SCROLL_THEN_MONOBEHAVIOUR_UPDATE;

        // Takes the ScrollRect's own content and viewport when they are not given; else Unity's layout ScrollRect > Viewport > Content.
        public virtual void InitIfNeeded()
        {
            if (scrollRect == null) return;
            if (viewport == null) viewport = scrollRect.viewport;
            if (content == null) content = scrollRect.content;
            var sr = scrollRect.transform;
            if (viewport == null) viewport = (sr.childCount > 0 ? sr.GetChild(0) : sr) as RectTransform;
            if (content == null && viewport != null) content = (viewport.childCount > 0 ? viewport.GetChild(0) : viewport) as RectTransform;
        }

        internal bool Horizontal => scrollRect != null && scrollRect.horizontal;
    }

    // Holds one views holder per item (the game's lists are short), laid out one after the other along the scroll axis.
    public abstract class ScrollRectItemsAdapter8<TParams, TItemViewsHolder>
        where TParams : BaseParams
        where TItemViewsHolder : BaseItemViewsHolder, new()
    {
        protected TParams _Params;
        protected readonly List<TItemViewsHolder> _VisibleItems = new List<TItemViewsHolder>();
        float[] _sizes = new float[0];
        Action _smoothScroll;

        public int VisibleItemsCount => _VisibleItems.Count;

        protected virtual float GetItemHeight(int index) => 0f;
        protected virtual float GetItemWidth(int index) => 0f;
        protected abstract void InitOrUpdateItemViewHolder(TItemViewsHolder newOrRecycled);

        public virtual void Init(TParams parms)
        {
            if (parms == null) throw new ArgumentNullException(nameof(parms));
            ClearViews();
            _Params = parms;
            _Params.InitIfNeeded();
            _sizes = new float[0];
        }

        public virtual void ChangeItemCountTo(int itemsCount)
        {
            if (_Params == null) throw new InvalidOperationException("ScrollRectItemsAdapter8: Init() was not called");
            if (itemsCount < 0) itemsCount = 0;
            while (_VisibleItems.Count > itemsCount)
            {
                var last = _VisibleItems[_VisibleItems.Count - 1];
                _VisibleItems.RemoveAt(_VisibleItems.Count - 1);
                if (last.root != null) UnityEngine.Object.Destroy(last.root.gameObject);
            }
            bool horizontal = _Params.Horizontal;
            _sizes = new float[itemsCount];
            for (int i = 0; i < itemsCount; i++) _sizes[i] = horizontal ? GetItemWidth(i) : GetItemHeight(i);
            for (int i = 0; i < itemsCount; i++)
            {
                TItemViewsHolder vh;
                if (i < _VisibleItems.Count) vh = _VisibleItems[i];
                else { vh = new TItemViewsHolder(); _VisibleItems.Add(vh); }
                vh.itemIndex = i;
                InitOrUpdateItemViewHolder(vh);
                if (vh.root != null && _Params.content != null && vh.root.parent != _Params.content)
                    vh.root.SetParent(_Params.content, false);
            }
            Relayout();
        }

        /// <summary>
        /// Every item in range has a holder in this stub, so this finds one for any index from 0 to
        /// the count minus one. The recycling library instead gives null for items scrolled out of
        /// view.
        /// </summary>
        public TItemViewsHolder GetItemViewsHolderIfVisible(int withItemIndex)
        {
            foreach (var vh in _VisibleItems) if (vh.itemIndex == withItemIndex) return vh;
            return null;
        }

        public TItemViewsHolder GetItemViewsHolderIfVisible(RectTransform withRoot)
        {
            if (withRoot == null) return null;
            foreach (var vh in _VisibleItems) if (vh.root == withRoot) return vh;
            return null;
        }

        // Returns the size given to the item, or -1 when the holder is not one of this adapter's.
        public float RequestChangeItemSizeAndUpdateLayout(TItemViewsHolder withVH, float requestedSize)
        {
            if (_Params == null || withVH == null || !_VisibleItems.Contains(withVH)) return -1f;
            if (requestedSize < 0f) requestedSize = 0f;
            _sizes[withVH.itemIndex] = requestedSize;
            Relayout();
            return requestedSize;
        }

        public void NotifyScrollViewSizeChanged()
        {
            if (_Params != null) Relayout();
        }

        public void ScrollTo(int itemIndex)
        {
            StopSmoothScroll();
            if (_Params == null || _sizes.Length == 0) return;
            SetContentOffset(TargetOffset(itemIndex));
        }

        // Scrolls over `duration` seconds of frames; onProgress gets 0..1 (exactly 1 at the end) and may return false to stop.
        public void SmoothScrollTo(int itemIndex, float duration = .75f, Func<float, bool> onProgress = null)
        {
            StopSmoothScroll();
            if (_Params == null || _sizes.Length == 0) return;
            float from = ContentOffset(), to = TargetOffset(itemIndex), elapsed = 0f;
            if (duration <= 0f)
            {
                SetContentOffset(to);
                onProgress?.Invoke(1f);
                return;
            }
            Action step = null;
            step = () =>
            {
                if (_Params == null || _Params.content == null) { StopSmoothScroll(); return; }
                elapsed += EngineHost.FrameStep;
                float t = elapsed >= duration ? 1f : elapsed / duration;
                SetContentOffset(from + (to - from) * t);
                bool keep = onProgress == null || onProgress(t);
                if ((t >= 1f || !keep) && _smoothScroll == step) StopSmoothScroll();
            };
            _smoothScroll = step;
            EngineHost.OnUpdate += step;
        }

        public virtual void Dispose()
        {
            StopSmoothScroll();
            ClearViews();
        }

        void ClearViews()
        {
            foreach (var vh in _VisibleItems)
                if (vh.root != null) UnityEngine.Object.Destroy(vh.root.gameObject);
            _VisibleItems.Clear();
        }

        void StopSmoothScroll()
        {
            if (_smoothScroll != null) EngineHost.OnUpdate -= _smoothScroll;
            _smoothScroll = null;
        }

        float ItemOffset(int index)
        {
            float o = _Params.contentPadding;
            for (int i = 0; i < index && i < _sizes.Length; i++) o += _sizes[i] + _Params.contentSpacing;
            return o;
        }

        float ContentSize()
        {
            float s = 2f * _Params.contentPadding;
            for (int i = 0; i < _sizes.Length; i++) s += _sizes[i] + (i > 0 ? _Params.contentSpacing : 0f);
            return s;
        }

        float TargetOffset(int itemIndex)
        {
            itemIndex = Math.Clamp(itemIndex, 0, _sizes.Length - 1);
            float offset = ItemOffset(itemIndex), max = ContentSize();
            if (_Params.viewport != null) max -= _Params.Horizontal ? _Params.viewport.rect.width : _Params.viewport.rect.height;
            return Math.Clamp(offset, 0f, Math.Max(0f, max));
        }

        float ContentOffset()
        {
            var c = _Params.content;
            if (c == null) return 0f;
            return _Params.Horizontal ? -c.anchoredPosition.x : c.anchoredPosition.y;
        }

        void SetContentOffset(float offset)
        {
            var c = _Params.content;
            if (c == null) return;
            var p = c.anchoredPosition;
            c.anchoredPosition = _Params.Horizontal ? new Vector2(-offset, p.y) : new Vector2(p.x, offset);
        }

        // Places each item after the previous one and sizes the content to hold them all.
        void Relayout()
        {
            bool horizontal = _Params.Horizontal;
            float offset = _Params.contentPadding;
            for (int i = 0; i < _VisibleItems.Count && i < _sizes.Length; i++)
            {
                var vh = _VisibleItems[i];
                vh.cachedSize = _sizes[i];
                var rt = vh.root;
                if (rt != null)
                {
                    var pos = rt.anchoredPosition;
                    var size = rt.sizeDelta;
                    rt.anchoredPosition = horizontal ? new Vector2(offset, pos.y) : new Vector2(pos.x, -offset);
                    rt.sizeDelta = horizontal ? new Vector2(_sizes[i], size.y) : new Vector2(size.x, _sizes[i]);
                }
                offset += _sizes[i] + _Params.contentSpacing;
            }
            var c = _Params.content;
            if (c != null)
            {
                var s = c.sizeDelta;
                float total = ContentSize();
                c.sizeDelta = horizontal ? new Vector2(total, s.y) : new Vector2(s.x, total);
            }
        }
    }
}
