namespace WelbeVel.Hub
{
	/// <summary>
	/// Numbering matches WelbeVel.Endless.PayWith member for member, but it is a separate type.
	/// </summary>
	public enum PayWith
	{
		Money,
		Ad,
		Gems,
		FirstBorn
	}
}
