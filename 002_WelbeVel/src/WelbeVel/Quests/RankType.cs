namespace WelbeVel.Quests
{
    /// <summary>
    /// The current rank for the player.
    /// </summary>
    public enum RankType
    {
        /// <summary>
        /// At war, if you do business in this area your faction will FIRE on you.
        /// </summary>
        War,

        /// <summary>
        /// Hostile, if you do business in this area the faction guard will see you as an enemy and they will fire on you.
        /// </summary>
        Hostile,

        /// <summary>
        /// Neutral, normal level of trading and quest handling, merchants will not confront you.
        /// </summary>
        Neutral,

        /// <summary>
        /// Buccaneer, you can trade with all merchants on current map in a priority manner, no faction fee.
        /// </summary>
        Buccaneer,

        /// <summary>
        /// Privateer, you are given letters of marque which is essentially saying to follow this faction's ways but we will pay you for it.
        /// </summary>
        Privateer
    }
}
