// Stand-in for DOTween's DG.Tweening.Tween: a timed change (delay, duration, loops, ease, callbacks) stepped by the hidden tween manager on the frame loop.
using System;

namespace DG.Tweening
{
    public abstract partial class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal UnityEngine.AnimationCurve easeCurve;
        internal bool isIndependentUpdate;
        internal bool isSpeedBased;
        internal bool autoKill = true;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool isComplete;
        internal bool startupDone;
        internal bool startCallbackDone;
        internal float elapsedDelay;
        /// <summary>Time played, loops included and delay excluded.</summary>
        internal float position;
        internal int completedLoops;
        internal Sequence sequenceParent;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal TweenCallback onStepComplete;

        /// <summary>Length of all loops together; infinite for endless loops.</summary>
        internal float FullDuration
        {
            get { return duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Reads start values; runs once, the first time the tween is reached.</summary>
        protected virtual void Startup()
        {
        }

        /// <summary>Puts the target where it is at loopTime within the given loop.</summary>
        internal abstract void ApplyAt(int loop, float loopTime, bool callbacks);

        /// <summary>One frame of dt seconds (the manager picks scaled or unscaled time).</summary>
        internal void Step(float dt)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (!isBackwards && elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            GotoPosition(position + (isBackwards ? -dt : dt), true);
        }

        /// <summary>Moves to a time on the tween's timeline, raising the callbacks passed on the way.</summary>
        internal void GotoPosition(float to, bool callbacks)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (callbacks && !startCallbackDone)
            {
                startCallbackDone = true;
                if (onStart != null)
                {
                    onStart();
                }
                if (!active)
                {
                    return;
                }
            }
            float full = FullDuration;
            position = Math.Max(0f, Math.Min(to, full));
            bool atEnd = position >= full;
            int loop = atEnd ? Math.Max(loops, 1) - 1 : (int)(position / duration);
            ApplyAt(loop, atEnd ? duration : position - loop * duration, callbacks);
            if (callbacks && onUpdate != null)
            {
                onUpdate();
            }
            if (!active)
            {
                return;
            }
            int done = atEnd ? Math.Max(loops, 1) : (int)(position / duration);
            int before = completedLoops;
            completedLoops = done;
            if (callbacks && !isBackwards && onStepComplete != null)
            {
                for (int i = before; i < done && active; i++)
                {
                    onStepComplete();
                }
            }
            if (!active)
            {
                return;
            }
            if (atEnd && !isBackwards)
            {
                if (!isComplete)
                {
                    isComplete = true;
                    isPlaying = false;
                    if (callbacks && onComplete != null)
                    {
                        onComplete();
                    }
                    if (autoKill && sequenceParent == null)
                    {
                        DoKill();
                    }
                }
            }
            else
            {
                isComplete = false;
                if (isBackwards && position <= 0f)
                {
                    isPlaying = false;
                }
            }
        }

        /// <summary>Jumps to the end and raises OnComplete (endless loops have no end).</summary>
        internal void DoComplete()
        {
            if (!active || isComplete || float.IsInfinity(FullDuration))
            {
                return;
            }
            elapsedDelay = delay;
            isBackwards = false;
            GotoPosition(FullDuration, true);
        }

        /// <summary>Back to the start values, paused.</summary>
        internal void DoRewind()
        {
            if (!active)
            {
                return;
            }
            if (startupDone)
            {
                position = 0f;
                ApplyAt(0, 0f, false);
            }
            position = 0f;
            completedLoops = 0;
            elapsedDelay = 0f;
            isComplete = false;
            isPlaying = false;
        }

        /// <summary>Stops the tween for good and raises OnKill.</summary>
        internal virtual void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            if (onKill != null)
            {
                onKill();
            }
        }
    }
}
