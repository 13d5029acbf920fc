namespace WelbeVel.InfoScreens.Api
{
    /// <summary>
    /// A single Prev step; INext is its counterpart.
    /// </summary>
    public interface IPrev
    {
        void Prev();
    }
}
