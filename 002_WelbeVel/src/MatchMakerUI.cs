/*
 * Drives a Unity menu from network game events: each game state change opens the matching named
 * screen, and a successful authentication copies the local user's name into the display-name
 * field. OnEnable subscribes to authentication, network-ready and account-change events, and
 * OnDisable removes the same handlers. Start, and every later network-ready event, asks the
 * NetworkGameHandler singleton to authorize. The remaining public methods are UI entry points that
 * forward to that singleton, to the GameSparks request API, or to the scene loader.
 */
using DaldeRio.Networking;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using WelbeVel;
using WelbeVel.UI;

public class MatchMakerUI : NetworkMenuHandler
{
    /// <summary>
    /// Each screen field holds a menu name for MenuManager. A null or empty name makes OpenMenu do
    /// nothing, so the current menu stays open.
    /// </summary>
    [MenuName]
    public string NoneScreen;
    [MenuName]
    public string SettingUpScreen;
    [MenuName]
    public string LoadingGameScreen;
    [MenuName]
    public string PlayingScreen;
    [MenuName]
    public string FinishedScreen;
    [MenuName]
    public string SetupFailedScreen;

    public UnityEngine.UI.InputField DisplayName;

    [Header("PlayerStats")]
    public UnityEngine.UI.Dropdown SelectedShip;

    public NetworkGameHandler NetworkGameManager;

    [Header("Elo Test")]
    public int PlayerElo;
    public int[] EnemyEloes;
    public float[] RelativePositionsToEnemies;

    protected override void OnEnable()
    {
        base.OnEnable();
        NetworkEvents.OnAuthenticated += NetworkEvents_OnAuthenticated;
        // If the local user is already authenticated on enable, the handler runs at once with
        // Register and true, so the name field is filled without waiting for an event.
        if (Social.Active.localUser.authenticated)
        {
            NetworkEvents_OnAuthenticated(AuthType.Register, true);
        }

        DaldeRio.Networking.NetworkEvents.OnNetworkReady += OnNetworkReady;

        // Start calls OnNetworkReady, which dereferences Singleton<NetworkGameHandler>.Instance.
        // The prefab is therefore instantiated here whenever no instance exists yet.
        if (Singleton<DaldeRio.Networking.NetworkGameHandler>.Instance == null)
        {
            Instantiate<NetworkGameHandler>(NetworkGameManager);
        }

        Account.Instance.OnChanged += OnAccountLoaded;
        OnAccountLoaded();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        NetworkEvents.OnAuthenticated -= NetworkEvents_OnAuthenticated;
        NetworkEvents.OnNetworkReady -= OnNetworkReady;

        Account.Instance.OnChanged -= OnAccountLoaded;
        OnAccountLoaded();
    }

    // Start is called before the first frame update
    void Start()
    {
        OnNetworkReady();
    }

    void OnNetworkReady()
    {
        // Requests Register-type authorization with an empty string argument and a callback that
        // ignores the result.
        Singleton<NetworkGameHandler>.Instance.Authorize(true, (result) => {}, string.Empty, AuthType.Register);
    }

    private void NetworkEvents_OnAuthenticated(AuthType type, bool isSuccess)
    {
        Debug.Log("MatchMakerUI: Authenticated: " + isSuccess);
        // The name is copied only on success, and only when a field is assigned.
        if (DisplayName != null && isSuccess)
        {
            DisplayName.text = Social.Active.localUser.userName;
        }
    }

    protected override void OnNetworkGameStateChanged(NetworkGameHandler.GameState state)
    {
        base.OnNetworkGameStateChanged(state);

        // Aborted reuses NoneScreen. Any state not listed opens no menu.
        switch (state)
        {
            case NetworkGameHandler.GameState.None:
                OpenMenu(NoneScreen);
                break;
            case NetworkGameHandler.GameState.SettingUp:
                OpenMenu(SettingUpScreen);
                break;
            case NetworkGameHandler.GameState.LoadingGame:
                OpenMenu(LoadingGameScreen);
                break;
            case NetworkGameHandler.GameState.Playing:
                OpenMenu(PlayingScreen);
                break;
            case NetworkGameHandler.GameState.Finished:
                OpenMenu(FinishedScreen);
                break;
            case NetworkGameHandler.GameState.SetupFailed:
                OpenMenu(SetupFailedScreen);
                break;
            case NetworkGameHandler.GameState.Aborted:
                OpenMenu(NoneScreen);
                break;
        }
    }

    protected override bool Login()
    {
        // Reports login success unconditionally.
        return true;
    }

    protected override void OnStatusUpdated(string status)
    {
        base.OnStatusUpdated(status);
    }

    private void OpenMenu(string id, bool closeParent = true)
    {
        if (!string.IsNullOrEmpty(id))
        {
            // The third argument is always true. Only closeParent varies, and it defaults to true.
            MenuManager.Instance.OpenMenu(id, closeParent, true);
        }
    }

    public void StartMatchMaking(int variant = 0)
    {
        // The first two arguments are fixed at 4 and 0. The cast to uint wraps negatives, so a
        // variant of -1 becomes 4294967295.
        StartMatchMaking(4, 0, (uint)variant);
    }

    public void StartMatchMaking(string match)
    {
        StartMatchMaking(match, 0);
    }

    public void OnChangeDisplayName(string name)
    {
        Singleton<NetworkGameHandler>.Instance.ChangeDisplayName(name);
    }

    public void Authenticate()
    {
        Singleton<NetworkGameHandler>.Instance.Authorize(true, null, string.Empty, AuthType.Register);
    }

    public void Save()
    {
        // Stores the fixed value 2 under "SavedShip", the key that Query reads back and logs.
        GameSparksDatabase.SaveValue("SavedShip", 2);
    }
    public void Query()
    {
        GameSparksDatabase.LoadIntValue("SavedShip", (value) => 
        {
            Debug.Log($"Saved ship is: {value}");
        });
    }

    public void Test_Set()
    {
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("MEMORYGAME_START")
            .SetEventAttribute("MEMORY_TIER", 3)
            .Send((response) =>
            {
            });
    }

    public void Test_Load()
    {
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("MEMORYGAME_UPDATE")
            .SetEventAttribute("MEMORY_MESSAGE", "flip")
            .SetEventAttribute("MEMORY_VALUE", 1)
            .Send((response) =>
            {
            });
    }

    public void Query(string path)
    {
    }

    public void Load()
    {
    }

    public void EquipShip(int index)
    {
        // Index 0 sends nothing. Any other index is sent one lower, so index 3 sends SHIP_INDEX 2.
        if (index == 0)
        {
            return;
        }

        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("PLAYER_EQUIPSHIP")
            .SetEventAttribute("SHIP_INDEX", index - 1)
            .Send((response) =>
            {
                // The callback only logs the outcome and changes no local state.
                if (response.HasErrors)
                {
                    Debug.Log("Error loading Player Data: " + response.Errors.JSON);
                }
                else
                {
                    Debug.Log("Saved Player ship");
                }
            });
    }

    private void OnAccountLoaded()
    {
    }

    public void BackToMenu()
    {
        // Scene loading is delegated to the LoadInScenes singleton.
        Singleton<LoadInScenes>.Instance.LoadMenu();
    }

    public void EloTest(int placement)
    {
        // Fetches account details and logs only whether the request returned errors.
        new GameSparks.Api.Requests.AccountDetailsRequest().Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Account Details Found...");
            }
            else
            {
                Debug.Log("Error Retrieving Account Details...");
            }
        });
    }
}
