/*
 * A single Next step; IPrev is its counterpart.
 */
namespace WelbeVel.InfoScreens.Api
{
    public interface INext
    {
        void Next();
    }
}
