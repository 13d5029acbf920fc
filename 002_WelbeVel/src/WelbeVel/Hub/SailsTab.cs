namespace WelbeVel.Hub
{
    /// <summary>
    /// Marks the levels at which sail customising is available.
    /// </summary>
    public class SailsTab : MenuTab
    {
    }
}
