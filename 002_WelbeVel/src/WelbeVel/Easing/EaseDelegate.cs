using System;

namespace WelbeVel.Easing
{
	/// <summary>
	/// Delegate type of all the Easing functions.
	/// </summary>
	public delegate double EaseDelegate(double t, double b, double c, double d);
}
