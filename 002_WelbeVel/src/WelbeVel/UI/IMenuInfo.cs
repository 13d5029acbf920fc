namespace WelbeVel.UI
{
    /// <summary>
    /// Setter for MenuInfo.
    /// </summary>
    public interface IMenuInfo
    {
        /// <summary>
        /// Gets and Sets the MenuInfo.
        /// </summary>
        MenuInfo MenuInfo { set; }
    }
}
