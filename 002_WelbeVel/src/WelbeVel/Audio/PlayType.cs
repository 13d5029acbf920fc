/*
 * Playback order: InOrder (0, the default) or Random.
 */
using System;

namespace WelbeVel.Audio
{
	public enum PlayType
	{
		InOrder,
		Random
	}
}
