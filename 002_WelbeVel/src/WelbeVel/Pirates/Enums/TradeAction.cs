namespace WelbeVel.Pirates.Enums
{
    /// <summary>
    /// Specifies what action should be taken.
    /// </summary>
    public enum TradeAction
    {
        /// <summary>
        /// The buy action, will buy the amount.
        /// </summary>
        Buy,

        /// <summary>
        /// The sell action, will sell the amount.
        /// </summary>
        Sell
    }
}
