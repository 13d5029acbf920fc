namespace WelbeVel.UI
{
    /// <summary>
    /// Escape priorities used through (int) casts. The EscapeHandler calls the lowest number
    /// first, so a dialogue closes before the menus below it (MenuManager registers 20).
    /// </summary>
    public enum ESCAPE_PRIORITY
    {
        DIALOGUE = 5
    }
}
