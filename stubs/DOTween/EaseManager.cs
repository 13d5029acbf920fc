// Stand-in for DOTween's easing: the standard ease formulas, evaluated for a time fraction 0..1.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        /// <summary>
        /// Fixed Back overshoot; DOTween reads it from the tween's overshoot setting, which
        /// defaults to this value.
        /// </summary>
        private const float Back = 1.70158f;

        /// <summary>Eased fraction for time fraction t; a curve, when given, replaces the named ease.</summary>
        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null)
            {
                return curve.Evaluate(t);
            }
            switch (ease)
            {
                // Unset is always OutQuad here; DOTween uses its settable default ease, initially
                // OutQuad.
                case Ease.Unset:
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InSine: return In(t, 0);
                case Ease.OutSine: return Out(t, 0);
                case Ease.InOutSine: return InOut(t, 0);
                case Ease.InQuad: return In(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return In(t, 6);
                case Ease.OutExpo: return Out(t, 6);
                case Ease.InOutExpo: return InOut(t, 6);
                case Ease.InCirc: return In(t, 7);
                case Ease.OutCirc: return Out(t, 7);
                case Ease.InOutCirc: return InOut(t, 7);
                case Ease.InElastic: return In(t, 8);
                case Ease.OutElastic: return Out(t, 8);
                case Ease.InOutElastic: return InOut(t, 8);
                case Ease.InBack: return In(t, 9);
                case Ease.OutBack: return Out(t, 9);
                // Mirrors InBack with the same overshoot; DOTween's InOutBack multiplies the
                // overshoot by 1.525, so it swings further.
                case Ease.InOutBack: return InOut(t, 9);
                case Ease.InBounce: return In(t, 10);
                case Ease.OutBounce: return Out(t, 10);
                case Ease.InOutBounce: return InOut(t, 10);
                // DOTween's Flash eases blink back and forth, shaped by overshoot and period; here
                // they run linear.
                default: return t; // Linear and the Flash family
            }
        }

        private static float Out(float t, int kind)
        {
            return 1f - In(1f - t, kind);
        }

        private static float InOut(float t, int kind)
        {
            return t < 0.5f ? In(2f * t, kind) / 2f : 1f - In(2f - 2f * t, kind) / 2f;
        }

        /// <summary>The "In" form of each family; Out and InOut are mirrored from it.</summary>
        private static float In(float t, int kind)
        {
            switch (kind)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2.0);
                case 6: return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * t - 10.0);
                case 7: return 1f - (float)Math.Sqrt(Math.Max(0.0, 1.0 - t * t));
                case 8:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return -(float)(Math.Pow(2.0, 10.0 * t - 10.0) * Math.Sin((10.0 * t - 10.75) * (2.0 * Math.PI / 3.0)));
                case 9: return (Back + 1f) * t * t * t - Back * t * t;
                case 10: return 1f - BounceOut(1f - t);
                default: return (float)Math.Pow(t, kind);
            }
        }

        private static float BounceOut(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
