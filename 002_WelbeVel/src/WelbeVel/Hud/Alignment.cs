/*
 * Edge alignments; None comes last, so Left is 0 and so the default.
 */
namespace WelbeVel.Hud
{
    public enum Alignment
    {
        Left, Right, Top, Bottem, None
    }
}
