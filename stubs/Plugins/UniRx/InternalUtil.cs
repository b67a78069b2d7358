// Stand-in for UniRx (reactive extensions for Unity), written from the calls src/ makes: the plumbing (observers, subjects, player-loop ticks).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace UniRx.InternalUtil
{
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer) ?? EmptyDisposable.Instance;
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext; readonly Action<Exception> onError; readonly Action onCompleted;
        bool stopped;
        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted) { this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted; }
        public void OnNext(T value) { if (!stopped) onNext?.Invoke(value); }
        public void OnError(Exception error) { if (stopped) return; stopped = true; if (onError != null) onError(error); else ExceptionDispatchInfo.Capture(error).Throw(); }
        public void OnCompleted() { if (stopped) return; stopped = true; onCompleted?.Invoke(); }
    }

    internal sealed class EmptyDisposable : IDisposable
    {
        public static readonly EmptyDisposable Instance = new EmptyDisposable();
        public void Dispose() { }
    }

    internal sealed class ActionDisposable : IDisposable
    {
        Action action;
        public ActionDisposable(Action action) { this.action = action; }
        public void Dispose() { var a = action; action = null; a?.Invoke(); }
    }

    // Holds the disposables of one subscription; anything added after Dispose is disposed at once
    // (a source may finish synchronously, before its own subscription handle is returned).
    internal sealed class Sink : IDisposable
    {
        List<IDisposable> items;
        public bool IsDisposed { get; private set; }
        public void Add(IDisposable d)
        {
            if (d == null) return;
            if (IsDisposed) { d.Dispose(); return; }
            (items ??= new List<IDisposable>()).Add(d);
        }
        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            var list = items; items = null;
            if (list != null) foreach (var d in list) d.Dispose();
        }
    }

    internal sealed class Subject<T> : IObservable<T>, IObserver<T>
    {
        /// <summary>
        /// No lock guards this list or the completed state, unlike UniRx's Subject, which locks
        /// around changes to its observers.
        /// </summary>
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool completed; Exception error;
        public bool HasObservers => observers.Count > 0;

        public void OnNext(T value) { if (completed) return; foreach (var o in observers.ToArray()) o.OnNext(value); }
        public void OnError(Exception e) { if (completed) return; completed = true; error = e; var a = observers.ToArray(); observers.Clear(); foreach (var o in a) o.OnError(e); }
        public void OnCompleted() { if (completed) return; completed = true; var a = observers.ToArray(); observers.Clear(); foreach (var o in a) o.OnCompleted(); }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            if (completed) { if (error != null) observer.OnError(error); else observer.OnCompleted(); return EmptyDisposable.Instance; }
            observers.Add(observer);
            return new ActionDisposable(() => observers.Remove(observer));
        }
    }

    internal static class Obs
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

        // An operator: the sink is disposed when the result completes, errs, or is disposed.
        public static IObservable<R> Op<T, R>(IObservable<T> source, Func<IObserver<R>, Sink, Action<T>> onNext)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            return Create<R>(o =>
            {
                var sink = new Sink();
                var next = onNext(o, sink);
                sink.Add(source.Subscribe(new AnonymousObserver<T>(
                    v => { if (!sink.IsDisposed) next(v); },
                    e => { if (sink.IsDisposed) return; sink.Dispose(); o.OnError(e); },
                    () => { if (sink.IsDisposed) return; sink.Dispose(); o.OnCompleted(); })));
                return sink;
            });
        }
    }

    // The player loop as UniRx's MainThreadDispatcher sees it: ticks run on the main thread from the
    // host's OnUpdate / OnLateUpdate / OnFixedUpdate, never in the frame the tick was added.
    internal static class PlayerLoop
    {
        public const int Update = 0, LateUpdate = 1, FixedUpdate = 2;

        sealed class Entry : IDisposable
        {
            public Func<bool> Tick; public int Frame; public bool Removed;
            public void Dispose() { Removed = true; Tick = null; }
        }

        static readonly List<Entry>[] lists = { new List<Entry>(), new List<Entry>(), new List<Entry>() };

        static PlayerLoop()
        {
            EngineHost.OnUpdate += () => Run(Update);
            EngineHost.OnLateUpdate += () => Run(LateUpdate);
            EngineHost.OnFixedUpdate += () => Run(FixedUpdate);
            EngineHost.OnReset += () => { foreach (var l in lists) { foreach (var e in l) e.Dispose(); l.Clear(); } };
        }

        // tick returns false to stop; disposing the result stops it too.
        public static IDisposable Add(int phase, Func<bool> tick)
        {
            var e = new Entry { Tick = tick, Frame = Time.frameCount };
            lists[phase].Add(e);
            return e;
        }

        static void Run(int phase)
        {
            var list = lists[phase];
            if (list.Count == 0) return;
            foreach (var e in list.ToArray())
            {
                if (e.Removed || e.Frame >= Time.frameCount) continue;
                bool keep;
                try { keep = e.Tick(); }
                catch (Exception ex) { Debug.LogException(ex); keep = false; }
                if (!keep) e.Dispose();
            }
            list.RemoveAll(e => e.Removed);
        }
    }
}
