using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.IAP.Products;
using WelbeVel.Serialize;

/// <summary>
/// Keeps track of the behaviour of the player (when to show him !Special Offers).
/// The bahviour "types" has to match the index sequence you are using in the backend.
/// </summary>
public class FullScreenOfferHandler : Singleton<FullScreenOfferHandler>
{
    /// <summary>
    /// Only IsActive is read from this object; LogBehaviour counts nothing while it is active.
    /// </summary>
    public WelbeVel.RemoteConfig.RemoteConfigObject FullScreenOfferState;
    public WelbeVel.RemoteConfig.RemoteConfigObject FullScreenOfferCooldown;


    /// <summary>
    /// The array order must match BehaviourType, since (int)type indexes it directly.
    /// </summary>
    [Header("BehaviourType is used as the index")]
    public WelbeVel.RemoteConfig.RemoteConfigObject[] ConfigObjects;

    [Header("The Remote Config value is used as the index")]
    public GameObject[] Offers;

    [Header("The offer to present when the current fixed offer is purchased/unavailable")]
    public GameObject DefaultOffer;

    // Keeps track of the different behaviours
    private Dictionary<BehaviourType, int> PlayerBehaviour;

    private bool sessionStarted = false;

    /// <summary>
    /// Stores the last time an offer was shown.
    /// Set to -1 at init, so it will be able to show an offer on the first furthr action.
    /// </summary>
    private float lastShownTime = -1;
    /// <summary>
    /// Cooldown in seconds. It applies until the FullScreenOfferCooldown value arrives in Start and
    /// replaces it.
    /// </summary>
    private int adCooldown = 600;

    // Index of the current shown offer 
    private int currentOffer = -1;

    // Used when the config is 0 (offer indices shown in rotation)
    private int[] randomOrder = { 15, 10, 9, 8, 6, 5, 7, 4 };

    // Checks if a huboffer is active
    private bool offerActive = false;

    private System.Action SessionStart;

    private bool tutorialIsActive = false;

    // Called each time a full screen ad gets show
    public static void UpdateOfferCooldown()
    {
        // realtimeSinceStartup keeps running while the game is paused or timeScale is 0, so the
        // cooldown does too.
        Instance.lastShownTime = Time.realtimeSinceStartup;
    }

    // Returns true if no full screen offer was shown lastly or the cooldowntime is expired
    public static bool CanShowOffer()
    {
        // For example, with an offer shown at 100 s and a cooldown of 600, the next offer may show
        // after 700 s.
        return Instance.lastShownTime == -1 || Time.realtimeSinceStartup - Instance.lastShownTime > Instance.adCooldown;
    }

    protected override void Ini()
    {
        EventManager.OnTutorialBecameActive += EventManager_OnTutorialBecameActive;

        SessionStart = delegate
        {
            LogBehaviour(BehaviourType.SessionStart);
        };

        EventManager.OnMissionWon += delegate
        {
            LogBehaviour(BehaviourType.BattleWon);
        };

        EventManager.OnMissionLost += delegate
        {
            LogBehaviour(BehaviourType.BattleLost);
        };

        EventManager.OnSessionStart += delegate
        {
            LogBehaviour(BehaviourType.SessionStart);
        };

        EventManager.OnReturnToHub += delegate
        {
            LogBehaviour(BehaviourType.ReturnToHub);
        };

        // Hook up the default offer and close callbacks on all offers
        if (DefaultOffer != null)
        {
            // Callbacks are hooked up only when DefaultOffer is assigned, and null offers or
            // offers without the button component are skipped.
            int i = Offers.Length;
            for (int j = 0; j < i; j++)
            {
                GameObject offer = Offers[j];
                if (offer != null)
                {
                    WelbeVel.IAP.SpecialOffers.UI.IAPButtonFullScreenOffer iapButton = offer.GetComponent<WelbeVel.IAP.SpecialOffers.UI.IAPButtonFullScreenOffer>();
                    if (iapButton != null)
                    {
                        iapButton.OnAlreadyPurchasedOrUnavailable = ShowDefaultOffer;
                        iapButton.OnClose = OfferClosed;
                    }
                }
            }
        }

        Load();
    }

    private void Start()
    {
        int i = ConfigObjects.Length;

        FullScreenOfferState.OnValidate(null, null);

        FullScreenOfferCooldown.OnValidate((value) =>
        {
            // The value arrives boxed as a long, so it is unboxed to long before narrowing; a
            // direct (int) unbox would throw InvalidCastException.
            adCooldown = (int)(long)value;
        },
        null);


        for (int j = 0; j < i; j++)
        {
            ConfigObjects[j].OnValidate(null, null);
        }

    }

    public void LogBehaviour(BehaviourType type)
    {
        // if fullscreenoffers must behave different from other behaviours don't use this method: implement logic here
        if (FullScreenOfferState.IsActive) return;

        // The dictionary must hold every BehaviourType, or this lookup throws; EmptyDictionary
        // fills all of them.
        int count = PlayerBehaviour[type];
        count++;

        PlayerBehaviour[type]++;

        // Reset before the query, so the check below sees true only if OnTutorialIsActive runs
        // before IsAnyTutorialActive returns.
        tutorialIsActive = false;
        EventManager.IsAnyTutorialActive(OnTutorialIsActive);

        // While a tutorial is active the count keeps rising without triggering, and the next
        // untutored event fires at once.
        if (tutorialIsActive == false)
        {
            // #behaviour: if a new behaviour was added, perform a check here, if you want to execute custom code (if it doesn't fit to the offer rule)
            if (count >= 3)
            {
                ShowFullScreenOffer((int)type);
                // The counter resets even when ShowFullScreenOffer shows nothing because of an
                // active offer or the cooldown.
                PlayerBehaviour[type] = 0;
            }
        }

        Save();
    }


    /// <summary>
    /// This listener is invoked whenever a tutorial hint becomes active.
    /// </summary>
    void EventManager_OnTutorialBecameActive()
    {
        // -1 means no offer has been shown yet.
        if (currentOffer != -1)
        {
            Offers[currentOffer].SetActive(false);
            offerActive = false;
        }
    }

    private void OnTutorialIsActive()
    {
        tutorialIsActive = true;
    }

    void ShowDefaultOffer()
    {
        DefaultOffer.SetActive(true);
        offerActive = true;
    }

    void OfferClosed()
    {
        offerActive = false;
    }


    #region private Methods

    private void ShowFullScreenOffer(int index)
    {
        // Only one offer at a time. offerActive is cleared only by OfferClosed through the OnClose
        // hook.
        if (offerActive)
            return;

        if (CanShowOffer())
        {
            WelbeVel.RemoteConfig.RemoteConfigObject configObject = ConfigObjects[index];

            long value = 0;
            int offerIndex = 0;

            if (configObject.ConfigValue != null)
            {
                // the value in the backend: 0==preset Offer; >0 == Offer should be used, order starts at 1
                value = (long)configObject.ConfigValue;
                // the real index to use for the offer
                offerIndex = (int)value - 1;
            }

            // 0 == Use a preset offer;
            if (value == 0)
            {
                // take the next offer of the preset order, wrapping around at its end
                int i = PlayerPrefs.GetInt("FullScreenOfferRandomIndex", 0);
                // Stores the next position before using the current one. With 8 entries, position
                // 7 shows randomOrder[7] = 4 and stores 0.
                PlayerPrefs.SetInt("FullScreenOfferRandomIndex", (i + 1) < randomOrder.Length ? (i + 1) : 0);
                offerIndex = randomOrder[i];
            }

            // The preset order reaches index 15, so Offers needs at least 16 entries or the error
            // below is logged.
            if (Offers.Length > offerIndex && Offers[offerIndex] != null)
            {
                WelbeVel.IAP.SpecialOffers.UI.IAPButtonSpecialOffer iapButton = Offers[offerIndex].GetComponent<WelbeVel.IAP.SpecialOffers.UI.IAPButtonSpecialOffer>();
                if(iapButton != null)
                {
                    iapButton.RegisterForEscape = true;
                }
                Offers[offerIndex].SetActive(true);
                currentOffer = offerIndex;
                offerActive = true;
            }
            else
            {
                Debug.LogError("Backend wants to show Fullscreen offer: " + offerIndex + ", but no offer has been set up");
            }
            // Cooldown will also start if no offer is shown (more secure in case of future offer settings alterations with remote config)
            UpdateOfferCooldown();
        }
    }

    private void Save()
    {
        SecurePlayerPrefs.SetString("PlayerBehaviour", WelbeVel.Serialize.SerializeToString.XmlSerializeToString(PlayerBehaviour));
    }

    private void Load()
    {
        // When nothing is saved or the text does not deserialize to a dictionary, all counters
        // start at 0.
        PlayerBehaviour = WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<Dictionary<BehaviourType, int>>(SecurePlayerPrefs.GetString("PlayerBehaviour", string.Empty)) ?? EmptyDictionary();
    }

    // Returns a fresh dictionary with all behaviours set to 0
    private Dictionary<BehaviourType, int> EmptyDictionary()
    {
        Dictionary<BehaviourType, int> dict = new Dictionary<BehaviourType, int>();
        // NumberOfTypes doubles as the count of real behaviours.
        int amount = (int)BehaviourType.NumberOfTypes;
        for (int i = 0; i < amount; i++)
        {
            dict.Add((BehaviourType)i, 0);
        }

        return dict;
    }

    #endregion

    /// <summary>
    /// #behaviour If a new behaviour gets added, add it here.
    /// </summary>
    public enum BehaviourType
    {
        BattleWon,
        BattleLost,
        SessionStart,
        ReturnToHub,

        /// <summary>
        /// Must stay last: it is the count, not a behaviour. The values before it index
        /// ConfigObjects and the backend order.
        /// </summary>
        NumberOfTypes
    }
}
