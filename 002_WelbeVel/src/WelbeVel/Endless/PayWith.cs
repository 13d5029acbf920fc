namespace WelbeVel.Endless
{
	/// <summary>
	/// Money is 0. The members and their order match WelbeVel.Hub.PayWith, but it is a separate
	/// type.
	/// </summary>
	public enum PayWith
	{
		Money,
		Ad,
		Gems,
		FirstBorn
	}
}
