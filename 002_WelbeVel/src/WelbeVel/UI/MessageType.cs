/*
 * Message box kinds, Default at 0, with spare Custom1 and Custom2 entries.
 */
namespace WelbeVel.UI
{
    public enum MessageType
    {
        Default,
        Error,
        Warning,
        RateMe,
        Okay,
        ConfirmPurchase,
        YesNo,
        Custom1,
        Custom2,
        AchievementCompleted
    }
}
