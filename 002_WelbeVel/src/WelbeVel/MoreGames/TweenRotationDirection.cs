namespace WelbeVel.MoreGames
{
	/// <summary>
	/// Types of tween rotation directions.
	/// </summary>
	public enum TweenRotationDirection
	{
		/// <summary>
		/// Clockwise is 0, which is the default.
		/// </summary>
		Clockwise,
		CounterClockwise
	}
}
