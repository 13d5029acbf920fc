using WelbeVel.Analytics;

/// <summary>
/// Shared context for the analytics events: IAPLocation names the screen the player is buying
/// from (set by the hub and the mission map), and LogPurchase records a completed purchase there.
/// </summary>
public static class AnalyticsFacilitator
{
    public static string IAPLocation = string.Empty;

    public static void LogPurchase(string productId)
    {
        AnalyticsManager.CreateEvent("Purchases", IAPLocation + ": Purchased " + productId);
    }
}
