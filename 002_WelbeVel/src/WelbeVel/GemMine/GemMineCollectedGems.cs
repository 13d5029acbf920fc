namespace WelbeVel.GemMine
{
    /// <summary>
    /// Running total of the gems collected from the mine, kept in the secure prefs.
    /// </summary>
    public static class GemMineCollectedGems
    {
        private const string SaveKey = "GemMineCollectedGems";

        public static void AddCollectedGem(int amount)
        {
            if (amount <= 0)
                return;

            SecurePlayerPrefs.SetInt(SaveKey, SecurePlayerPrefs.GetInt(SaveKey, 0) + amount);
            SecurePlayerPrefs.Save();
        }
    }
}
