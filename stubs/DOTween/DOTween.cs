// Stand-in for DOTween's DG.Tweening.DOTween: the static entry (Init, To, Sequence, KillAll).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class DOTween
    {
        /// <summary>Sets up the tween manager ahead of the first tween.</summary>
        public static void Init()
        {
            // Takes no options and returns nothing here, unlike DOTween's Init, which accepts
            // recycling, safe-mode and logging settings and returns an object for more settings.
            TweenManager.EnsureComponent();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(Values.Float(getter, setter, endValue, duration));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<int>(getter, setter, endValue, duration,
                (a, b, f) => (int)System.Math.Round(a + (b - a) * (double)f)) { distance = (a, b) => System.Math.Abs(b - a) });
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Add(Values.Color(getter, setter, endValue, duration));
        }

        /// <summary>A new empty sequence, playing.</summary>
        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }

        /// <summary>Kills every running tween (completing each first when asked); returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            return TweenManager.Kill(null, complete);
        }
    }

    /// <summary>Value tweeners for the value kinds the shortcuts use.</summary>
    internal static class Values
    {
        internal static ValueTweener<float> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f)
            {
                distance = (a, b) => System.Math.Abs(b - a)
            };
        }

        internal static ValueTweener<Vector3> Vector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f)
            {
                distance = (a, b) => (b - a).magnitude
            };
        }

        internal static ValueTweener<Vector2> Vector2(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f)
            {
                distance = (a, b) => (b - a).magnitude
            };
        }

        internal static ValueTweener<Color> Color(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new ValueTweener<Color>(getter, setter, endValue, duration,
                (a, b, f) => new UnityEngine.Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f));
        }
    }
}
