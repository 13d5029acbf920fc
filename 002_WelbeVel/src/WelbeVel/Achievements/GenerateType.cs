/*
 * Generation modes: None (0), Random, or XpLevel-based.
 */
using System;

namespace WelbeVel.Achievements
{
	public enum GenerateType
	{
		None,
		Random,
		XpLevel
	}
}
