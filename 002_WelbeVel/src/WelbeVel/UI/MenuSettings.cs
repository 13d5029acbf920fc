namespace WelbeVel.UI
{
    /// <summary>
    /// How MenuManager.OpenMenu opens a menu. The defaults match OpenMenu's own defaults, so
    /// new MenuSettings() opens like OpenMenu(id).
    /// </summary>
    [System.Serializable]
    public class MenuSettings
    {
        public bool closeParent = true;
        public bool saveInHistory = true;
    }
}
