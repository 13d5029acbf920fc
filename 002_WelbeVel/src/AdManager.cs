using UnityEngine;

/// <summary>
/// Data for an in-house ad banner.
/// </summary>
public struct AdBannerData
{
    public string BundleID;
    public string Name;
    public string MarketLink;
    public string IconURL;
    public string ImageURL;
    public int AdID;
    public bool IsFeatured;
    public string InstallMessage;
    public Color ButtonColor;
    public Color ButtonTextColor;
    public string UpdateMessage;
}

// Types of ad
public enum AdType
{
    AdMob,
    UnityAds,
    InHouse,
    FaceBook,
    PageAd,
    None,
    Hezap,
}
/// <summary>
/// Shared contract for ad providers. Callers rely on the close callback to resume the app.
/// </summary>
public interface IShowAd
{
    // Display ad
    void Show();

    // Invoke the close manually.
    // For example, if device not connected to internet, we invoke the callback that it is closed so application will resumes.
    void InvokeClose();

    // Preload ad with no return value
    void Preload();

    // Called when fail to get ad
    event System.Action OnFailCallBack;

    // Called when close ad
    event System.Action OnCloseCallBack;

    // Clear Fail callback. Kind of dispose.
    void ClearFailCallBack();

    // Clear Close callback. Kind of dispose.
    void ClearCloseCallBack();
}
