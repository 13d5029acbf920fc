/*
 * Audio categories: Music (0), FX, UI and Voice.
 */
namespace WelbeVel.Audio
{
	public enum SoundType
	{
		Music,
		FX,
		UI,
		Voice
	}
}
