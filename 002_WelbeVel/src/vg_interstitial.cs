using System;
using UnityEngine;

/// <summary>
/// The start-up house-ad interstitial (vg_interstitialingame is the in-game one). It also holds the
/// device's advertising identifier, which the cloud save, analytics and feedback use as the device
/// id. The first instance survives scene loads; later duplicates destroy themselves.
/// No house-ad server is asked, so there is never a house ad to show: ShowInterstitial reports the
/// ad closed at once.
/// </summary>
public class vg_interstitial : MonoBehaviour
{
    public static vg_interstitial instance;

    /// <summary>
    /// The advertising identifier. Empty until Application.RequestAdvertisingIdentifierAsync
    /// answers; OnUniqueIdentifierSet is raised when it is set.
    /// </summary>
    public static string UniqueIdentifier { get; private set; } = string.Empty;

    public static event Action OnUniqueIdentifierSet;

    /// <summary>
    /// The bundle id of this game, as the store and the house-ad server know it.
    /// </summary>
    public static string GBundleId
    {
        get { return Application.identifier; }
    }

    /// <summary>
    /// Raised when the interstitial closes, or at once when there is none to show.
    /// </summary>
    public event Action OnClose;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        if (string.IsNullOrEmpty(UniqueIdentifier))
        {
            Application.RequestAdvertisingIdentifierAsync(OnAdvertisingIdentifier);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// An empty answer leaves the identifier unset, so those waiting on OnUniqueIdentifierSet keep
    /// waiting.
    /// </summary>
    void OnAdvertisingIdentifier(string advertisingId, bool trackingEnabled, string errorMsg)
    {
        if (string.IsNullOrEmpty(advertisingId))
        {
            Debug.Log("Advertising identifier not available: " + errorMsg);
            return;
        }

        UniqueIdentifier = advertisingId;
        Debug.Log("Advertising identifier set: " + UniqueIdentifier);

        if (OnUniqueIdentifierSet != null)
        {
            OnUniqueIdentifierSet();
        }
    }

    public void ShowInterstitial()
    {
        Debug.Log("No house ad to show, closing the interstitial");

        if (OnClose != null)
        {
            OnClose();
        }
    }
}
