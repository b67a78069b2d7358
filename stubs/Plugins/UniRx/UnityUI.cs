// Stand-in for UniRx (reactive extensions for Unity), written from the calls src/ makes: uGUI and UnityEvent bridges.
using System;
using UniRx.InternalUtil;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IDisposable SubscribeToText(this IObservable<string> source, Text text) =>
            source.Subscribe(new AnonymousObserver<string>(x => text.text = x, null, null));

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) =>
            source.Subscribe(new AnonymousObserver<T>(x => text.text = x == null ? null : x.ToString(), null, null));

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text, Func<T, string> selector) =>
            source.Subscribe(new AnonymousObserver<T>(x => text.text = selector(x), null, null));

        // Starts with the toggle's current isOn, then follows onValueChanged.
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => Obs.Create<bool>(o =>
        {
            o.OnNext(toggle.isOn);
            UnityAction<bool> handler = o.OnNext;
            toggle.onValueChanged.AddListener(handler);
            return new ActionDisposable(() => toggle.onValueChanged.RemoveListener(handler));
        });
    }

    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) => Obs.Create<Unit>(o =>
        {
            UnityAction handler = () => o.OnNext(Unit.Default);
            unityEvent.AddListener(handler);
            return new ActionDisposable(() => unityEvent.RemoveListener(handler));
        });
    }
}
