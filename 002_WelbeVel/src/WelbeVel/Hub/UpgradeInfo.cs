namespace WelbeVel.Hub
{
    /// <summary>
    /// The upgrade info menu, which a hub button opens with its building's data on a force touch.
    /// </summary>
    public static class UpgradeInfo
    {
        public const string UPGRADE_INFO_MENU_ID = "UpgradeInfo";
    }
}
