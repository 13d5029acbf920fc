// Stand-in for DOTween's DG.Tweening.DOVirtual: tweens with no target (a delayed call, a float handed to a callback).
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static partial class DOVirtual
    {
        /// <summary>Calls callback after delay seconds (unscaled time unless ignoreTimeScale is false).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AddInterval(delay);
            sequence.onStepComplete = callback;
            sequence.isIndependentUpdate = ignoreTimeScale;
            sequence.target = callback;
            return sequence;
        }

        /// <summary>Tweens a float from one value to another, handing each value to onVirtualUpdate.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            ValueTweener<float> tweener = Values.Float(() => value, v =>
            {
                value = v;
                onVirtualUpdate(v);
            }, to, duration);
            tweener.ChangeStartValue(from);
            tweener.target = onVirtualUpdate;
            return TweenManager.Add(tweener);
        }
    }
}
