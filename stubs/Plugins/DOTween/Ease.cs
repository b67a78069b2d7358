// Stand-in for DOTween (DG.Tweening tween engine), written from the calls src/ makes: ease types and their curves.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only eleven of DOTween's eases, in another order: DOTween's enum starts with Unset and lists
    /// many more, so the int value of an ease here differs from DOTween's.
    /// </summary>
    public enum Ease { Linear, OutSine, InOutSine, InQuad, OutQuad, InCubic, OutExpo, InOutExpo, OutElastic, OutBack, InOutBounce }
}

namespace DG.Tweening.Core
{
    // Eased progress for t in [0, 1] (Robert Penner's curves); the elastic period is in seconds, as DOTween takes it.
    internal static class EaseCurves
    {
        const double HalfPi = Math.PI / 2, TwoPi = Math.PI * 2;

        public static float Evaluate(Ease ease, float t, float duration, float overshootOrAmplitude, float period)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(x * HalfPi);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * x) - 1));
                case Ease.InQuad: return (float)(x * x);
                case Ease.InCubic: return (float)(x * x * x);
                case Ease.OutExpo: return x >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * x));
                case Ease.InOutExpo:
                    if (x <= 0) return 0f;
                    if (x >= 1) return 1f;
                    return (float)(x < 0.5 ? 0.5 * Math.Pow(2, 20 * x - 10) : 1 - 0.5 * Math.Pow(2, -20 * x + 10));
                case Ease.OutBack: { double s = overshootOrAmplitude, y = x - 1; return (float)(y * y * ((s + 1) * y + s) + 1); }
                case Ease.OutElastic: return Elastic(x, duration, overshootOrAmplitude, period);
                case Ease.InOutBounce: return x < 0.5 ? 0.5f * (1f - Bounce(1 - 2 * x)) : 0.5f * Bounce(2 * x - 1) + 0.5f;
                default: return (float)(-x * (x - 2)); // OutQuad, DOTween's default
            }
        }

        static float Elastic(double x, float duration, float amplitude, float period)
        {
            if (x <= 0) return 0f;
            if (x >= 1) return 1f;
            double p = period > 0 ? period / (duration > 0 ? duration : 1) : 0.3;
            double a = amplitude, s;
            if (a < 1) { a = 1; s = p / 4; }
            else s = p / TwoPi * Math.Asin(1 / a);
            return (float)(a * Math.Pow(2, -10 * x) * Math.Sin((x - s) * TwoPi / p) + 1);
        }

        static float Bounce(double x)
        {
            if (x < 1 / 2.75) return (float)(7.5625 * x * x);
            if (x < 2 / 2.75) { x -= 1.5 / 2.75; return (float)(7.5625 * x * x + 0.75); }
            if (x < 2.5 / 2.75) { x -= 2.25 / 2.75; return (float)(7.5625 * x * x + 0.9375); }
            x -= 2.625 / 2.75; return (float)(7.5625 * x * x + 0.984375);
        }
    }
}
