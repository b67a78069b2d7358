// Stand-in for DOTween (DG.Tweening tween engine), written from the calls src/ makes: shortcut, settings and control extensions.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To<T>(Plugin<T> p, DOGetter<T> g, DOSetter<T> s, T end, float duration, object target) => TweenManager.Create(p, g, s, end, duration, target);
        static Tweener ToF(DOGetter<float> g, DOSetter<float> s, float end, float duration, object target) => To(ValuePlugins.FloatP, g, s, end, duration, target);

        // Transform
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(ValuePlugins.Vector3P, () => target.position, v => target.position = v, endValue, duration, target);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            ToF(() => target.position.x, v => { var p = target.position; p.x = v; target.position = p; }, endValue, duration, target);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            ToF(() => target.position.y, v => { var p = target.position; p.y = v; target.position = p; }, endValue, duration, target);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(ValuePlugins.Vector3P, () => target.localScale, v => target.localScale = v, endValue, duration, target);
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            ToF(() => target.localScale.x, v => { var s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration, target);
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            ToF(() => target.localScale.y, v => { var s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration, target);
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(new RotatePlugin(mode), () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, target);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(new RotatePlugin(mode), () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, target);
        /// <summary>
        /// The look direction is taken from the position at this call; DOTween works it out when
        /// the tween starts, after any delay, so a target that moves in between ends up facing
        /// another way.
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            Vector3 dir = towards - target.position;
            Vector3 end = dir.sqrMagnitude > 1e-10f ? Quaternion.LookRotation(dir).eulerAngles : target.eulerAngles;
            return target.DORotate(end, duration);
        }
        /// <summary>
        /// elasticity is ignored here, unlike DOTween, where it sets how far (0 to 1) the punch
        /// swings back past the starting rotation.
        /// </summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            To(new PunchPlugin(vibrato), () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), punch, duration, target);
        /// <summary>
        /// Each segment between waypoints gets an equal share of the time whatever its length,
        /// unlike DOTween, which by default keeps a constant speed along the path; pathType is the
        /// only path option taken.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear) =>
            To(new PathPlugin(path, pathType, target), () => target.position, v => target.position = v, Vector3.zero, duration, target);

        // Moves by an amount, adding only its own change, so several can run on one transform.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return To(ValuePlugins.Vector3P, () => applied, v => { target.position += v - applied; applied = v; }, byValue, duration, target);
        }
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return To(ValuePlugins.Vector3P, () => applied, v => { target.localPosition += v - applied; applied = v; }, byValue, duration, target);
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            To(ValuePlugins.Vector2P, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target);
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            ToF(() => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue, duration, target);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            ToF(() => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration, target);
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            To(ValuePlugins.Vector2P, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, target);

        // UI
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            ToF(() => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, target);
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            To(ValuePlugins.ColorP, () => target.color, v => target.color = v, endValue, duration, target);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            ToF(() => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, target);
        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            ToF(() => target.value, v => target.value = v, endValue, duration, target);

        // Material and audio
        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            ToF(() => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, target);
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            ToF(() => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, target);
        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration) =>
            To(ValuePlugins.Vector2P, () => target.mainTextureOffset, v => target.mainTextureOffset = v, endValue, duration, target);
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            ToF(() => target.volume, v => target.volume = v, Mathf.Clamp01(endValue), duration, target);

        // Control of the tweens that have the object as target; each returns how many it touched.
        public static int DOKill(this Component target, bool complete = false) => TweenManager.ForTarget(target, t => TweenManager.Kill(t, complete));
        public static int DOKill(this Material target, bool complete = false) => TweenManager.ForTarget(target, t => TweenManager.Kill(t, complete));
        public static int DORestart(this Component target, bool includeDelay = true) => TweenManager.ForTarget(target, t => t.DoRestart(includeDelay));
        public static int DORestart(this Material target, bool includeDelay = true) => TweenManager.ForTarget(target, t => t.DoRestart(includeDelay));
        public static int DOPause(this Component target) => TweenManager.ForTarget(target, t => t.isPlaying = false);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) { t.easeType = ease; t.easeCurve = null; t.easeOvershootOrAmplitude = 1.70158f; t.easePeriod = 0f; }
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null && t.active) { t.easeType = ease; t.easeCurve = null; t.easeOvershootOrAmplitude = amplitude; t.easePeriod = period; }
            return t;
        }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null && t.active) t.easeCurve = animCurve;
            return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.startupDone && t.sequenceParent == null) t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.startupDone && t.sequenceParent == null) { t.SetLoops(loops); t.loopType = loopType; }
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null && !t.startupDone)
            {
                t.delay = Math.Max(0f, delay); t.elapsedDelay = 0f; t.delayComplete = t.delay <= 0f;
            }
            return t;
        }
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.startupDone) t.isRelative = true;
            return t;
        }
        /// <summary>
        /// Does nothing here and hands t back unchanged; in DOTween it decides whether the tween is
        /// pooled for reuse once it is killed.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween => t;
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && t.active) t.SetFrom(false);
            return t;
        }
        // For path tweens: faces the point lookAhead further along the path.
        public static T SetLookAt<T>(this T t, float lookAhead) where T : Tweener
        {
            if (t is TweenerCore<Vector3> core && core.plugin is PathPlugin path) path.lookAhead = lookAhead;
            return t;
        }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStart = action;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { if (s != null && s.active && !s.startupDone) s.DoAppend(t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { if (s != null && s.active && !s.startupDone) s.DoJoin(t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { if (s != null && s.active && !s.startupDone) s.DoInsert(atPosition, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (s != null && s.active && !s.startupDone) s.DoAppendInterval(interval); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { if (s != null && s.active && !s.startupDone) s.DoInsertCallback(atPosition, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null && !t.isComplete) t.isPlaying = true;
            return t;
        }
        public static void Kill(this Tween t, bool complete = false) { if (t != null) TweenManager.Kill(t, complete); }
        public static void Restart(this Tween t, bool includeDelay = true) { if (t != null && t.sequenceParent == null) t.DoRestart(includeDelay); }
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }
    }
}
