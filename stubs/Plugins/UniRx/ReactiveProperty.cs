// Stand-in for UniRx (reactive extensions for Unity), written from the calls src/ makes: reactive properties and collections.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UniRx.InternalUtil;
using UnityEngine;

namespace UniRx
{
    // A value that notifies its subscribers when it changes; a new subscriber gets the current value at once.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        [SerializeField] T value;
        [NonSerialized] Subject<T> publisher;
        [NonSerialized] bool isDisposed;

        public ReactiveProperty() : this(default(T)) { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set { if (!EqualityComparer<T>.Default.Equals(this.value, value)) SetValueAndForceNotify(value); }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            if (!isDisposed) publisher?.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            if (isDisposed) { observer.OnCompleted(); return EmptyDisposable.Instance; }
            observer.OnNext(value);
            return (publisher ??= new Subject<T>()).Subscribe(observer);
        }

        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            var p = publisher; publisher = null;
            p?.OnCompleted();
        }

        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int initialValue) : base(initialValue) { } }
    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool initialValue) : base(initialValue) { } }
    [Serializable] public class StringReactiveProperty : ReactiveProperty<string> { public StringReactiveProperty() { } public StringReactiveProperty(string initialValue) : base(initialValue) { } }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { } public FloatReactiveProperty(float initialValue) : base(initialValue) { } }

    public static class ReactivePropertyExtensions
    {
        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            var property = new ReactiveProperty<T>();
            // The subscription handle is dropped, so disposing the property does not detach it
            // from source; UniRx's property keeps that subscription and disposes it with itself.
            // With no error handler, an error from source is rethrown to whoever raised it.
            source.Subscribe(new AnonymousObserver<T>(v => property.Value = v, null, null));
            return property;
        }
    }

    public struct CollectionAddEvent<T>
    {
        public int Index { get; private set; }
        public T Value { get; private set; }
        public CollectionAddEvent(int index, T value) { Index = index; Value = value; }
    }

    public struct CollectionRemoveEvent<T>
    {
        public int Index { get; private set; }
        public T Value { get; private set; }
        public CollectionRemoveEvent(int index, T value) { Index = index; Value = value; }
    }

    // A list that reports additions and removals.
    [Serializable]
    public class ReactiveCollection<T> : Collection<T>
    {
        /// <summary>
        /// Only insertions (Add, Insert) and removals (Remove, RemoveAt) are reported. Clear and
        /// setting an item by index raise no event here, while UniRx's ReactiveCollection reports
        /// them as a reset and a replace.
        /// </summary>
        [NonSerialized] Subject<CollectionAddEvent<T>> collectionAdd;
        [NonSerialized] Subject<CollectionRemoveEvent<T>> collectionRemove;

        public ReactiveCollection() { }
        public ReactiveCollection(IEnumerable<T> collection)
        {
            if (collection == null) throw new ArgumentNullException(nameof(collection));
            foreach (var item in collection) Items.Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            collectionAdd?.OnNext(new CollectionAddEvent<T>(index, item));
        }

        protected override void RemoveItem(int index)
        {
            T old = this[index];
            base.RemoveItem(index);
            collectionRemove?.OnNext(new CollectionRemoveEvent<T>(index, old));
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd() => collectionAdd ??= new Subject<CollectionAddEvent<T>>();
        public IObservable<CollectionRemoveEvent<T>> ObserveRemove() => collectionRemove ??= new Subject<CollectionRemoveEvent<T>>();
    }

    public static class ReactiveCollectionExtensions
    {
        public static ReactiveCollection<T> ToReactiveCollection<T>(this IEnumerable<T> source) => new ReactiveCollection<T>(source);
    }
}
