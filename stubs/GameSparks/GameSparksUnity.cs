// Stand-in for the GameSparks SDK's global GameSparksUnity and GameSparksSettings: configuration holders; there is no server to connect to.
using UnityEngine;

/// <summary>The component that would connect to the GameSparks service with its settings.</summary>
public partial class GameSparksUnity : MonoBehaviour
{
    public GameSparksSettings settings;

    /// <summary>The id the server would know this device by: the device's advertising id.</summary>
    public string DeviceID
    {
        get
        {
            string id = string.Empty;
            Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) => id = advertisingId);
            return id;
        }
    }
}

/// <summary>The project's GameSparks settings asset; this stand-in holds none.</summary>
public partial class GameSparksSettings : ScriptableObject
{
    private static GameSparksSettings instance;

    public static GameSparksSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObject.CreateInstance<GameSparksSettings>();
            }
            return instance;
        }
    }
}
