namespace WelbeVel.Hub
{
    /// <summary>
    /// Marks the levels at which skin customising is available.
    /// </summary>
    public class SkinsTab : MenuTab
    {
    }
}
