// Stand-in for DOTween's DG.Tweening.Sequence: child tweens, intervals and callbacks laid out on one timeline.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed partial class Sequence : Tween
    {
        private sealed class Item
        {
            internal float time;
            internal Tween tween;
            internal TweenCallback callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastTime = -1f;
        private int _lastLoop;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddTween(Tween tween)
        {
            TweenManager.Remove(tween);
            tween.sequenceParent = this;
            tween.isPlaying = true;
            _items.Add(new Item { time = duration, tween = tween });
            float length = tween.FullDuration;
            // A child with endless loops takes only one loop's length on this timeline and is
            // otherwise added as it is; DOTween does not allow endless loops on a tween nested in
            // a Sequence.
            duration += tween.delay + (float.IsInfinity(length) ? tween.duration : length);
        }

        internal void AddInterval(float interval)
        {
            duration += interval;
        }

        internal void AddCallback(TweenCallback callback)
        {
            _items.Add(new Item { time = duration, callback = callback });
        }

        internal override void ApplyAt(int loop, float loopTime, bool callbacks)
        {
            float t = EaseManager.Evaluate(easeType, easeCurve, duration > 0f ? loopTime / duration : 1f) * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = duration - t;
            }
            bool newLoop = loop != _lastLoop;
            float previous = newLoop ? -1f : _lastTime;
            bool forward = t >= previous;
            // items starting later (all of them in a new loop) go back to their start, the latest first
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                Item item = _items[i];
                if ((newLoop || item.time > t) && item.tween != null && item.tween.active && item.tween.startupDone)
                {
                    item.tween.GotoPosition(0f, false);
                }
            }
            for (int i = 0; i < _items.Count && active; i++)
            {
                Item item = _items[i];
                if (item.time > t)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    if (callbacks && forward && item.time > previous)
                    {
                        item.callback();
                    }
                    continue;
                }
                Tween tween = item.tween;
                if (!tween.active)
                {
                    continue;
                }
                float local = t - item.time - tween.delay;
                if (forward && tween.isComplete && local >= tween.FullDuration)
                {
                    continue;
                }
                if (local >= 0f)
                {
                    tween.GotoPosition(local, callbacks && forward);
                }
                else if (tween.startupDone)
                {
                    tween.GotoPosition(0f, false);
                }
            }
            _lastTime = t;
            _lastLoop = loop;
        }

        internal override void DoKill()
        {
            if (!active)
            {
                return;
            }
            base.DoKill();
            foreach (Item item in _items)
            {
                if (item.tween != null)
                {
                    item.tween.DoKill();
                }
            }
        }
    }
}
