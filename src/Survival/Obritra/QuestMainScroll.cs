/*
 * Shows the quest list in a recycling scroll view built on the frame8 ScrollRectItemsAdapter8.
 * Awake creates the adapter, and Start delays its Init by a main-thread timer and then asks
 * QuestPanel to refresh the list. UpdateQuests swaps in a new list of QuestModel entries and
 * resizes the adapter, which builds or reuses item views and copies each model into the item's
 * QuestBox. Drag-begin and drag-end events set ObritraChecker.InDrag while the list is being
 * dragged.
 */
using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;

namespace Survival.Obritra
{
    public class QuestMainScroll : MonoBehaviour
    {
        #region QuestModel
        /// <summary>
        /// Per-row data that InitOrUpdateItemViewHolder copies into the reactive fields of a
        /// QuestBox.
        /// </summary>
        public class QuestModel
        {
            public string Name;
            public string ImagePath;
            public string Caption;
            public int Index;
            public List<string> RewardImages;
            public float Progress;
            public Obritra Obritra;
            public QuestIndicatorState IndicatorState;
        }
        #endregion
        #region MyScrollRectAdapter
        /// <summary>
        /// Serializable so prefab, data and the base scroll settings can be set in the inspector
        /// and passed to the adapter's Init.
        /// </summary>
        [Serializable]
        public class MyParams : BaseParams
        {
            public RectTransform prefab; // The UI representation of each item (item == cell == view holder)
            public List<QuestModel> data = new List<QuestModel>();
        }

        public Text countText;

        public List<QuestBox> QuestBoxesList = new List<QuestBox>();

        // The params of the items (setup from the inspector). Alternatively you can setup those values in the Init method and even change them dinamically at runtime. 
        public MyParams adapterParams;

        MyScrollRectAdapter _Adapter;
        public PanelQuest QuestPanel;

        private ObservableEndDragTrigger _endDragTrigger;
        private ObservableDragTrigger _dragTrigger;

        #region ViewHolder
        /// <summary>
        /// Caches the QuestBox on the item's root, so binding does not need a component lookup each
        /// time.
        /// </summary>
        public class QuestViewsHolder : BaseItemViewsHolder
        {
            public QuestBox QuestPrefab;

            public override void CollectViews()
            {
                base.CollectViews();
                QuestPrefab = root.GetComponent<QuestBox>();
            }
        }
        #endregion
        public class MyScrollRectAdapter : ScrollRectItemsAdapter8<MyParams, QuestViewsHolder>
        {
            public QuestMainScroll Scroll;

            #region ScrollRectItemsAdapter implementation
            /// <summary>
            /// One size per item; every entry is the prefab's width or height, depending on scroll
            /// direction.
            /// </summary>
            private float[] sizes;

            protected override float GetItemHeight(int index)
            {
                return sizes[index];
            }

            protected override float GetItemWidth(int index)
            {
                return sizes[index];
            }

            /// <summary>
            /// Resizes the size table before the base class lays items out, because the base class
            /// reads sizes through GetItemHeight and GetItemWidth.
            /// </summary>
            public override void ChangeItemCountTo(int itemsCount)
            {
                if (sizes == null || sizes.Length != itemsCount)
                {

                    sizes = new float[itemsCount];
                }
                // Before Init has set _Params, only the array is resized and the base count change
                // is skipped.
                if (_Params == null)
                {
                    return;
                }
                if (_Params.scrollRect.horizontal)
                {
                    for (int i = 0; i < itemsCount; i++)
                    {
                        sizes[i] = _Params.prefab.rect.width;
                    }
                }
                else
                {
                    for (int i = 0; i < itemsCount; i++)
                    {
                        sizes[i] = _Params.prefab.rect.height;
                    }
                }

                base.ChangeItemCountTo(itemsCount);
            }

            protected override void InitOrUpdateItemViewHolder(QuestViewsHolder newOrRecycled)
            {
                // A view holder with no root is new, so the prefab is instantiated once; recycled
                // holders keep their root and are only rebound.
                if (newOrRecycled.root == null)
                {
                    newOrRecycled.root = (RectTransform)UnityEngine.Object.Instantiate(_Params.prefab.gameObject).transform;
                    newOrRecycled.root.gameObject.SetActive(true);
                    newOrRecycled.CollectViews();
                }

                var model = _Params.data[newOrRecycled.itemIndex];

                newOrRecycled.root.name = "[" + model.Name + "]";
                newOrRecycled.QuestPrefab.ImagePath.Value = model.ImagePath;
                newOrRecycled.QuestPrefab.Name.Value = model.Caption;
                newOrRecycled.QuestPrefab.Index = model.Index;
                newOrRecycled.QuestPrefab.Scroll = Scroll;
                newOrRecycled.QuestPrefab.Progress.Value = model.Progress;
                newOrRecycled.QuestPrefab.Obritra = model.Obritra;

                if (newOrRecycled.QuestPrefab.IndicatorState == null)
                {
                    newOrRecycled.QuestPrefab.IndicatorState = new ReactiveProperty<QuestIndicatorState>();
                }

                // SetValueAndForceNotify notifies subscribers even when a recycled view already
                // had the same state, so the indicator is redrawn for the new row.
                newOrRecycled.QuestPrefab.IndicatorState.SetValueAndForceNotify(model.IndicatorState);

                // Slots beyond the model's reward list are set to an empty path, so a recycled
                // view shows none of the previous row's rewards.
                for (int i = 0; i < newOrRecycled.QuestPrefab.RewardImagePaths.Length; i++)
                {
                    if (i < model.RewardImages.Count)
                    {
                        newOrRecycled.QuestPrefab.RewardImagePaths[i].Value = model.RewardImages[i];
                    }
                    else
                    {
                        newOrRecycled.QuestPrefab.RewardImagePaths[i].Value = string.Empty;
                    }
                }
            }
            #endregion
        }
        #endregion

        void Awake()
        {
            _endDragTrigger = GetComponent<ObservableEndDragTrigger>();
            _dragTrigger = GetComponent<ObservableDragTrigger>();

            _Adapter = new MyScrollRectAdapter();
            _Adapter.Scroll = this;
        }

        void Start()
        {
            // Three ticks is 0.3 microseconds, so this mostly defers init to a later main-thread
            // callback after Start has finished.
            Observable.Timer(TimeSpan.FromTicks(3), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
            {
                DelayedInit();
            });

            // InDrag tells ObritraChecker that the user is dragging the list; drag end clears it.
            this.GetComponent<ObservableBeginDragTrigger>().OnBeginDragAsObservable().Subscribe(x =>
            {
                QuestPanel.ObritraChecker.InDrag = true;
            });

            this.GetComponent<ObservableEndDragTrigger>().OnEndDragAsObservable().Subscribe(x =>
            {
                QuestPanel.ObritraChecker.InDrag = false;
            });
        }

        public void ScrollTo(int num, float duration, Action onComplete = null)
        {
            // num counts from 1 and the adapter counts from 0. The duration and onComplete
            // arguments are not passed on.
            _Adapter.ScrollTo(num - 1);
        }

        void OnDestroy()
        {
            if (_Adapter != null)
            {
                _Adapter.Dispose();
            }
        }

        void DelayedInit()
        {
            // The adapter is initialized before QuestPanel refreshes the list, so the data it
            // supplies has somewhere to go.
            _Adapter.Init(adapterParams);
            QuestPanel.UpdateQuestScroll();
        }

        /// <summary>
        /// Keeps a reference to the caller's list as the adapter's data and resets the item count,
        /// which rebuilds sizes and rebinds the visible views.
        /// </summary>
        public void UpdateQuests(List<QuestModel> data)
        {
            adapterParams.data.Clear();
            adapterParams.data = data;
            _Adapter.ChangeItemCountTo(data.Count);
        }

        public void test()
        {
            _Adapter.SmoothScrollTo(122345);
        }

        public void test2()
        {
            _Adapter.NotifyScrollViewSizeChanged();
        }
    }
}
