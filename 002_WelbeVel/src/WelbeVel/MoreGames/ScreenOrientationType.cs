namespace WelbeVel.MoreGames
{
	/// <summary>
	/// Types of orientation for HostAppClient.
	/// </summary>
	public enum ScreenOrientationType
	{
		/// <summary>
		/// Landscape is 0, which is the default for a field left unset.
		/// </summary>
		Landscape,
		Portrait
	}
}
