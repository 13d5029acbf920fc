namespace WelbeVel.Hub
{
    /// <summary>
    /// Strength of a 3D Touch press.
    /// </summary>
    public enum EiOSTouchType
    {
        Light,
        Hard
    }
}
