// Stand-in for DOTween's DG.Tweening.Tweener: a tween that moves one value from its start to its end value.
namespace DG.Tweening
{
    public abstract partial class Tweener : Tween
    {
        /// <summary>Uses the given value instead of the target's current one as the start value.</summary>
        public abstract Tweener ChangeStartValue(object newStartValue);
    }
}
