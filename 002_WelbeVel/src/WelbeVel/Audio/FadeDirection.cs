/*
 * The direction of an audio fade: FadeUp (0) or FadeDown.
 */
namespace WelbeVel.Audio
{
	public enum FadeDirection
	{
		FadeUp,
		FadeDown
	}
}
