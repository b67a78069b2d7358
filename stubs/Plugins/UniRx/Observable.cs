// Stand-in for UniRx (reactive extensions for Unity), written from the calls src/ makes: sources, operators, schedulers, disposables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UniRx.InternalUtil;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Unlike UniRx's Unit, which prints as "()", this stub overrides no ToString, so a Unit prints
    /// as its type name.
    /// </summary>
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
    }

    public enum FrameCountType { Update, FixedUpdate, EndOfFrame }

    /// <summary>
    /// Empty in this stub: UniRx's IScheduler also carries Now and Schedule methods, so no work can
    /// be handed to a scheduler here; a scheduler only picks which clock the timed sources below
    /// read.
    /// </summary>
    public interface IScheduler { }

    public static class Scheduler
    {
        internal sealed class MainThreadScheduler : IScheduler
        {
            public readonly bool IgnoreTimeScale;
            public MainThreadScheduler(bool ignoreTimeScale) { IgnoreTimeScale = ignoreTimeScale; }
        }

        static readonly IScheduler mainThread = new MainThreadScheduler(false);
        static readonly IScheduler mainThreadIgnoreTimeScale = new MainThreadScheduler(true);

        // Timed sources on MainThread follow scaled game time; on MainThreadIgnoreTimeScale, unscaled time.
        public static IScheduler MainThread => mainThread;
        public static IScheduler MainThreadIgnoreTimeScale => mainThreadIgnoreTimeScale;
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly List<IDisposable> disposables = new List<IDisposable>();
        bool isDisposed;

        public int Count => disposables.Count;
        public bool IsReadOnly => false;

        public void Add(IDisposable item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (isDisposed) item.Dispose(); else disposables.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            if (item == null || !disposables.Remove(item)) return false;
            item.Dispose();
            return true;
        }

        // Disposes everything held and stays usable.
        public void Clear()
        {
            var items = disposables.ToArray();
            disposables.Clear();
            foreach (var d in items) d.Dispose();
        }

        // Disposes everything held; anything added later is disposed at once.
        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            Clear();
        }

        public bool Contains(IDisposable item) => disposables.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => disposables.CopyTo(array, arrayIndex);
        public IEnumerator<IDisposable> GetEnumerator() => ((IEnumerable<IDisposable>)disposables.ToArray()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // Holds one disposable at a time: setting another disposes the one held before.
    public sealed class SerialDisposable : IDisposable
    {
        IDisposable current;
        bool isDisposed;

        public IDisposable Disposable
        {
            set
            {
                var old = current;
                current = value;
                old?.Dispose();
                if (isDisposed) value?.Dispose();
            }
        }

        public void Dispose()
        {
            isDisposed = true;
            Disposable = null;
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (container == null) throw new ArgumentNullException(nameof(container));
            container.Add(disposable);
            return disposable;
        }

        // Disposes it when the component's game object is destroyed.
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            ObservableDestroyTrigger.GetOrAdd(gameObjectComponent.gameObject).OnDestroyAsObservable().Subscribe(_ => disposable.Dispose());
            return disposable;
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            return source.Subscribe(new AnonymousObserver<T>(onNext, e => ExceptionDispatchInfo.Capture(e).Throw(), null));
        }
    }

    public static partial class Observable
    {
        // ---- timed sources (main thread, player loop) ----

        public static IObservable<long> EveryUpdate() => EveryCycle(PlayerLoop.Update);
        public static IObservable<long> EveryLateUpdate() => EveryCycle(PlayerLoop.LateUpdate);

        static IObservable<long> EveryCycle(int phase) => Obs.Create<long>(o =>
        {
            long count = 0;
            return PlayerLoop.Add(phase, () => { o.OnNext(count++); return true; });
        });

        public static IObservable<long> Timer(TimeSpan dueTime) => TimerCore(dueTime, null, Scheduler.MainThread);
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) => TimerCore(dueTime, null, scheduler);
        public static IObservable<long> Interval(TimeSpan period) => TimerCore(period, period, Scheduler.MainThread);
        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler) => TimerCore(period, period, scheduler);

        static IObservable<long> TimerCore(TimeSpan dueTime, TimeSpan? period, IScheduler scheduler)
        {
            // Only MainThreadIgnoreTimeScale switches to unscaled time; any other scheduler still
            // ticks on scaled Update frames in this stub, whereas UniRx's thread-pool and
            // current-thread schedulers count real time outside the player loop.
            bool unscaled = scheduler is Scheduler.MainThreadScheduler m && m.IgnoreTimeScale;
            return Obs.Create<long>(o =>
            {
                double elapsed = 0, next = Math.Max(0, dueTime.TotalSeconds);
                double step = period.HasValue ? Math.Max(0, period.Value.TotalSeconds) : 0;
                long count = 0;
                return PlayerLoop.Add(PlayerLoop.Update, () =>
                {
                    elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (elapsed + 1e-5 < next) return true;
                    if (!period.HasValue)
                    {
                        o.OnNext(0L);
                        o.OnCompleted();
                        return false;
                    }
                    next += step; // at most one tick a frame; a late one keeps the schedule
                    o.OnNext(count++);
                    return true;
                });
            });
        }

        // ---- operators ----

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Obs.Op<T, T>(source, (o, sink) => v => { if (predicate(v)) o.OnNext(v); });

        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) =>
            Obs.Op<T, R>(source, (o, sink) => v => o.OnNext(selector(v)));

        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            return Obs.Create<T>(o =>
            {
                var sink = new Sink();
                bool done = false;
                sink.Add(source.Subscribe(new AnonymousObserver<T>(
                    v => { if (done) return; done = true; sink.Dispose(); o.OnNext(v); o.OnCompleted(); },
                    e => { if (done) return; done = true; sink.Dispose(); o.OnError(e); },
                    () => { if (done) return; done = true; sink.Dispose(); o.OnError(new InvalidOperationException("sequence is empty")); })));
                return sink;
            });
        }

        // Every frameCount frames of the given kind, passes on the latest value seen since the last sample.
        public static IObservable<T> SampleFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (frameCount < 0) throw new ArgumentOutOfRangeException(nameof(frameCount));
            int phase = frameCountType == FrameCountType.FixedUpdate ? PlayerLoop.FixedUpdate
                : frameCountType == FrameCountType.EndOfFrame ? PlayerLoop.LateUpdate : PlayerLoop.Update;
            return Obs.Create<T>(o =>
            {
                var sink = new Sink();
                T latest = default; bool updated = false, completed = false; int frames = 0;
                sink.Add(source.Subscribe(new AnonymousObserver<T>(
                    v => { latest = v; updated = true; },
                    e => { if (sink.IsDisposed) return; sink.Dispose(); o.OnError(e); },
                    () => completed = true)));
                sink.Add(PlayerLoop.Add(phase, () =>
                {
                    if (sink.IsDisposed) return false;
                    if (++frames < Math.Max(1, frameCount)) return true;
                    frames = 0;
                    if (updated) { var v = latest; updated = false; latest = default; o.OnNext(v); }
                    if (completed && !sink.IsDisposed) { sink.Dispose(); o.OnCompleted(); return false; }
                    return !sink.IsDisposed;
                }));
                return sink;
            });
        }

        // Completes when the target's game object is destroyed.
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            return Obs.Create<T>(o =>
            {
                if (target == null) { o.OnCompleted(); return EmptyDisposable.Instance; }
                var sink = new Sink();
                var trigger = ObservableDestroyTrigger.GetOrAdd(target.gameObject);
                sink.Add(trigger.OnDestroyAsObservable().Subscribe(new AnonymousObserver<Unit>(
                    _ => { if (sink.IsDisposed) return; sink.Dispose(); o.OnCompleted(); }, null, null)));
                if (sink.IsDisposed) return sink;
                sink.Add(source.Subscribe(new AnonymousObserver<T>(
                    v => { if (!sink.IsDisposed) o.OnNext(v); },
                    e => { if (sink.IsDisposed) return; sink.Dispose(); o.OnError(e); },
                    () => { if (sink.IsDisposed) return; sink.Dispose(); o.OnCompleted(); })));
                return sink;
            });
        }
    }
}
