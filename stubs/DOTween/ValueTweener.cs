// Stand-in for DOTween's value tweeners (TweenerCore and its plug-ins): reads a value through a getter and writes the eased value through a setter.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    internal sealed partial class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        /// <summary>start + (end - start) * f, unclamped (eases may overshoot, incremental loops extend it).</summary>
        private readonly Func<T, T, float, T> _lerp;
        internal T startValue;
        internal T endValue;
        internal bool startFixed;
        /// <summary>When set, the end value is worked out from the start value at startup.</summary>
        internal Func<T, T> endFromStart;
        /// <summary>When set, the value at eased fraction f (punch, shake, path); used instead of the lerp.</summary>
        internal Func<T, float, T> shape;
        /// <summary>When set, the distance a speed-based tween covers.</summary>
        internal Func<T, T, float> distance;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _lerp = lerp;
            this.endValue = endValue;
            this.duration = duration;
        }

        public override Tweener ChangeStartValue(object newStartValue)
        {
            startValue = newStartValue is T value ? value : (T)Convert.ChangeType(newStartValue, typeof(T));
            startFixed = true;
            return this;
        }

        protected override void Startup()
        {
            if (!startFixed)
            {
                startValue = _getter();
            }
            if (endFromStart != null)
            {
                endValue = endFromStart(startValue);
            }
            if (isSpeedBased && distance != null)
            {
                // the duration given was a speed (units per second)
                duration = duration > 0f ? distance(startValue, endValue) / duration : 0f;
            }
        }

        internal override void ApplyAt(int loop, float loopTime, bool callbacks)
        {
            float t = duration > 0f ? loopTime / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            float f = EaseManager.Evaluate(easeType, easeCurve, t);
            if (shape != null)
            {
                _setter(shape(startValue, f));
                return;
            }
            int steps = loopType == LoopType.Incremental ? loop : 0;
            _setter(_lerp(startValue, endValue, f + steps));
        }
    }
}
