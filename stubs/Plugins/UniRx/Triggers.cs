// Stand-in for UniRx (reactive extensions for Unity), written from the calls src/ makes: UniRx.Triggers components.
using System;
using UniRx.InternalUtil;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected virtual void OnDestroy() { RaiseOnCompletedOnDestroy(); }
        protected abstract void RaiseOnCompletedOnDestroy();
    }

    // Raised when its game object is destroyed; used by TakeUntilDestroy.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] Subject<Unit> onDestroy;
        [NonSerialized] bool calledDestroy;

        internal static ObservableDestroyTrigger GetOrAdd(GameObject gameObject)
        {
            var t = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (t == null) t = gameObject.AddComponent<ObservableDestroyTrigger>();
            return t;
        }

        protected virtual void OnDestroy()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            onDestroy?.OnNext(Unit.Default);
            onDestroy?.OnCompleted();
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (calledDestroy || this == null) return Obs.Create<Unit>(o => { o.OnNext(Unit.Default); o.OnCompleted(); return null; });
            return onDestroy ??= new Subject<Unit>();
        }
    }

    public class ObservablePointerClickTrigger : ObservableTriggerBase, IEventSystemHandler, IPointerClickHandler
    {
        [NonSerialized] Subject<PointerEventData> onPointerClick;
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { onPointerClick?.OnNext(eventData); }
        public IObservable<PointerEventData> OnPointerClickAsObservable() => onPointerClick ??= new Subject<PointerEventData>();
        protected override void RaiseOnCompletedOnDestroy() { onPointerClick?.OnCompleted(); }
    }

    public class ObservableBeginDragTrigger : ObservableTriggerBase, IEventSystemHandler, IBeginDragHandler
    {
        [NonSerialized] Subject<PointerEventData> onBeginDrag;
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) { onBeginDrag?.OnNext(eventData); }
        public IObservable<PointerEventData> OnBeginDragAsObservable() => onBeginDrag ??= new Subject<PointerEventData>();
        protected override void RaiseOnCompletedOnDestroy() { onBeginDrag?.OnCompleted(); }
    }

    public class ObservableDragTrigger : ObservableTriggerBase, IEventSystemHandler, IDragHandler
    {
        [NonSerialized] Subject<PointerEventData> onDrag;
        void IDragHandler.OnDrag(PointerEventData eventData) { onDrag?.OnNext(eventData); }
        public IObservable<PointerEventData> OnDragAsObservable() => onDrag ??= new Subject<PointerEventData>();
        protected override void RaiseOnCompletedOnDestroy() { onDrag?.OnCompleted(); }
    }

    public class ObservableEndDragTrigger : ObservableTriggerBase, IEventSystemHandler, IEndDragHandler
    {
        [NonSerialized] Subject<PointerEventData> onEndDrag;
        void IEndDragHandler.OnEndDrag(PointerEventData eventData) { onEndDrag?.OnNext(eventData); }
        public IObservable<PointerEventData> OnEndDragAsObservable() => onEndDrag ??= new Subject<PointerEventData>();
        protected override void RaiseOnCompletedOnDestroy() { onEndDrag?.OnCompleted(); }
    }
}
