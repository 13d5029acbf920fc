// Stand-in for DOTween's tween manager: keeps the running tweens and steps them each frame from a hidden DontDestroyOnLoad component.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static partial class TweenManager
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static DOTweenComponent _component;

        internal static T Add<T>(T tween) where T : Tween
        {
            EnsureComponent();
            Tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            Tweens.Remove(tween);
        }

        /// <summary>Creates the hidden object whose Update steps the tweens, once (again after it is destroyed).</summary>
        internal static void EnsureComponent()
        {
            if (_component == null)
            {
                GameObject go = new GameObject("[DOTween]");
                _component = go.AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(go);
            }
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in Tweens.ToArray())
            {
                if (tween.active && tween.sequenceParent == null)
                {
                    tween.Step(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
            Tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }

        /// <summary>Kills the tweens whose target is the given object (all when it is null); returns how many.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in Tweens.ToArray())
            {
                if (tween.active && (target == null || Equals(tween.target, target)))
                {
                    if (complete)
                    {
                        tween.DoComplete();
                    }
                    tween.DoKill();
                    count++;
                }
            }
            Tweens.RemoveAll(t => !t.active);
            return count;
        }

        /// <summary>The component went with its object (e.g. the frame loop's reset): its tweens stop without callbacks.</summary>
        internal static void Detach(DOTweenComponent component)
        {
            if (_component != component)
            {
                return;
            }
            _component = null;
            foreach (Tween tween in Tweens)
            {
                tween.active = false;
            }
            Tweens.Clear();
        }
    }

    /// <summary>The hidden component that drives the tweens on the frame loop.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            TweenManager.Detach(this);
        }
    }
}
