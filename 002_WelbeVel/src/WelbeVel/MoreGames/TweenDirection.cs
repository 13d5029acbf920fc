namespace WelbeVel.MoreGames
{
	/// <summary>
	/// Types of directions fot type Tween.
	/// </summary>
	public enum TweenDirection
	{
		/// <summary>
		/// Values are powers of two, so directions combine as bit flags: Left | Up is 5.
		/// </summary>
		None = 0,
		Left = 1,
		Right = 2,
		Up = 4,
		Down = 8
	}
}
