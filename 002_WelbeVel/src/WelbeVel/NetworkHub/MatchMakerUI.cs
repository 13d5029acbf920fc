/*
 * Drives the matchmaking menus by opening the named menu that matches each network game state. It
 * wires authentication, network-ready and match-start events. On enable it spawns the network game
 * handler if none exists, and Start, which Unity runs after OnEnable, then authorizes through it.
 * Equipping a ship starts matchmaking for the arena match, and the remaining public methods send
 * GameSparks test events, saves and analytics.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using DaldeRio.Networking;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.NetworkHub
{
    public class MatchMakerUI : NetworkMenuHandler
    {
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

        public InputField DisplayName;

        [Header("PlayerStats")]
        public Dropdown SelectedShip;

        public NetworkGameHandler NetworkGameManager;

        protected override void OnEnable()
        {
            base.OnEnable();

            NetworkEvents.OnAuthenticated += NetworkEvents_OnAuthenticated;

            // Authentication may have finished before this subscription, so the handler is called
            // directly to fill in the name.
            if(Social.Active.localUser.authenticated)
            {
                NetworkEvents_OnAuthenticated(AuthType.Register, true);
            }

            NetworkEvents.OnNetworkReady += OnNetworkReady;
            NetworkEvents.OnMatchStarted += NetworkEvents_OnMatchStarted;

            // Start relies on NetworkGameHandler.Instance, so the handler prefab is created here
            // when there is none.
            if (NetworkGameHandler.Instance == null)
            {
                Instantiate(NetworkGameManager);
            }

            Shipyard.OnShipEquipped += Shipyard_OnShipEquipped;
            Account.Instance.OnChanged += OnAccountLoaded;

            OnAccountLoaded();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            NetworkEvents.OnAuthenticated -= NetworkEvents_OnAuthenticated;
            NetworkEvents.OnNetworkReady -= OnNetworkReady;
            NetworkEvents.OnMatchStarted -= NetworkEvents_OnMatchStarted;

            Shipyard.OnShipEquipped -= Shipyard_OnShipEquipped;
            Account.Instance.OnChanged -= OnAccountLoaded;

            OnAccountLoaded();
        }

        private void Start()
        {
            // Runs the network-ready path once at startup as well as on the event.
            OnNetworkReady();
        }

        private void OnNetworkReady()
        {
            NetworkGameHandler.Instance.Authorize(true, (result) => 
            {
            });
        }

        private void NetworkEvents_OnAuthenticated(AuthType type, bool isSuccess)
        {
            Debug.Log("MatchMakerUI: Authenticated: " + isSuccess);
            if (DisplayName != null && isSuccess)
            {
                DisplayName.text = Social.Active.localUser.userName;
            }
        }

        private void NetworkEvents_OnMatchStarted(NetworkPlayer self)
        {
            // The int overload excludes its upper bound, so this passes 0 or 1.
            LoadInScenes.Instance.LoadMatch(Random.Range(0, 2));
        }

        protected override void OnNetworkGameStateChanged(NetworkGameHandler.GameState state)
        {
            base.OnNetworkGameStateChanged(state);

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
                // An aborted game goes back to the same screen as the None state.
                case NetworkGameHandler.GameState.Aborted:
                    OpenMenu(NoneScreen);
                    break;
            }
        }

        protected override bool Login()
        {
            return true;
        }

        protected override void OnStatusUpdated(string status)
        {
            base.OnStatusUpdated(status);
        }

        private void OpenMenu(string id, bool closeParent = true)
        {
            // Menu names left empty are skipped, so that state opens nothing.
            if (!string.IsNullOrEmpty(id))
            {
                WelbeVel.UI.MenuManager.Instance.OpenMenu(id, closeParent, true);
            }
        }

        public void StartMatchMaking(int variant = 0)
        {
            // Forwards to the base overload with fixed arguments 4 and 0. A negative variant wraps
            // to a large value when cast to uint.
            StartMatchMaking(4, 0, (uint)variant);
        }

        public void StartMatchMaking(string match)
        {
            StartMatchMaking(match, 0);
        }

        public void OnChangeDisplayName(string name)
        {
            NetworkGameHandler.Instance.ChangeDisplayName(name);
        }

        public void Authenticate()
        {
            NetworkGameHandler.Instance.Authorize(true, null);
        }

        public void Save()
        {
            // Saves the value 2 under the key "SavedShip".
            GameSparksDatabase.SaveValue("SavedShip", 2);
        }

        public void Query()
        {
            GameSparksDatabase.LoadIntValue("SavedShip", (value) => 
            {
                Debug.Log("Saved ship is: " + value);
            });
        }

        public void Test_Set()
        {
            // The response is ignored, because the callback is empty.
            new LogEventRequest()
                .SetEventKey("MEMORYGAME_START")
                .SetEventAttribute("MEMORY_TIER", 3)
                .Send((response) =>
                {
                });
        }

        public void Test_Load()
        {
            new LogEventRequest()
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

        private void Shipyard_OnShipEquipped()
        {
            // Equipping a ship queues the player for the arena match.
            StartMatchMaking("ARENA_MATCH");
        }

        private void OnAccountLoaded()
        {

        }

        public void BackToMenu()
        {
            LoadInScenes.Instance.LoadMenu();
        }

        public void AnalyticsBuyShipTest(string value)
        {
            AnalyticsTest("BuyShip", "ShipID", value);
        }

        public void AnalyticsTest(string key, string id, string value)
        {
            // The payload holds a single string field, named by id, that carries value. The
            // request is marked durable, and its result is only logged.
            GSRequestData _data = new GSRequestData();
            _data.AddString(id, value);
            new AnalyticsRequest().SetDurable(true).SetKey(key).SetData(_data).Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.Log("Error with Analytics: " + response.Errors.JSON);
                }
                else
                {
                    Debug.Log("Received Analytics confirmation");
                }
            });
        }
    }
}
