// Stand-in for the Google Analytics plug-in's GoogleAnalyticsV4: a component whose hits are written to the log.
using UnityEngine;

/// <summary>The live component is reachable through instance from its Awake until it is destroyed.</summary>
public partial class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
    {
        Debug.Log("GoogleAnalytics transaction: " + transID + " (" + affiliation + ") revenue " + revenue + " tax " + tax + " shipping " + shipping + " " + currencyCode);
    }
}
