// Stand-in for DOTween's enums Ease, LoopType, PathType, PathMode and RotateMode (namespace DG.Tweening).
namespace DG.Tweening
{
    /// <summary>Easing curves; the order follows DOTween's so serialized values keep their meaning.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    /// <summary>What a tween does at the end of each loop.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>How DOPath joins its waypoints.</summary>
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>The space a path is followed in.</summary>
    public enum PathMode
    {
        Full3D
    }

    /// <summary>How DORotate reaches its end angles: the short way, or every degree given.</summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
