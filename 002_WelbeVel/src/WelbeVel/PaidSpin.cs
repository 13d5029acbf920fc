using WelbeVel.SpinTheWheel;

namespace WelbeVel
{
    /// <summary>
    /// The premium prize wheel: the same counter as the daily wheel, kept under its own key
    /// (paid spins bought or granted).
    /// </summary>
    public class PaidSpin : DailySpin
    {
        protected override string SaveKey
        {
            get { return "SpinTheWheel_IAPSpins"; }
        }
    }
}
