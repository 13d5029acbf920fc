// Stand-in for DOTween's DG.Tweening.TweenExtensions: control and queries on a tween; a null or killed tween is ignored.
namespace DG.Tweening
{
    public static partial class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it first jumps to the end and raises OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete();
            }
            t.DoKill();
            TweenManager.Remove(t);
        }

        public static void Rewind(this Tween t)
        {
            if (t != null)
            {
                t.DoRewind();
            }
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }
    }
}
