namespace WelbeVel.Tools
{
	/// <summary>
	/// Specifies the type of currency
	/// </summary>
	public enum Currency
	{
		/// <summary>
		/// No type of currency selected.
		/// </summary>
		None,

		/// <summary>
		/// The type of currency to use is Gold.
		/// </summary>
		Gold,
        
        /// <summary>
        /// The type of currency to use is Gems.
        /// </summary>
        Gem,

        /// <summary>
        /// The type of currency to use is IAP.
        /// </summary>
        IAP
	}
}
