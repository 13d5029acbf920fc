using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DaldeRio.Networking;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace WelbeVel.Tests
{
    public class J33_Multiplayer_Tests : GameTest
    {
        private static NetworkGameHandler Handler()
        {
            Social.localUser.Authenticate(ok => { });
            var go = new GameObject("NetworkGameHandler");
            go.SetActive(false);
            var handler = go.AddComponent<NetworkGameHandler>();
            handler.transportType = NetworkGameHandler.TransportType.UNet;
            go.SetActive(true);
            FrameLoop.Step();
            return handler;
        }

        [Fact]
        public void QuickMatchOpensASessionWithOnlyThePlayerAndCancelLeavesIt()
        {
            var handler = Handler();
            var menu = new GameObject("Menu").AddComponent<NetworkMenuHandler>();
            FrameLoop.Step();
            Assert.Same(handler, NetworkGameHandler.Instance);

            NetworkPlayer found = null;
            int allLeft = 0, left = 0;
            var states = new List<NetworkGameHandler.GameState>();
            Action<NetworkPlayer> onFound = p => found = p;
            Action onAllLeft = () => allLeft++;
            Action onLeft = () => left++;
            Action<NetworkGameHandler.GameState> onState = s => states.Add(s);
            NetworkEvents.OnMatchHasBeenFound += onFound;
            NetworkEvents.OnAllLeft += onAllLeft;
            NetworkEvents.OnPlayerLeftTheMatch += onLeft;
            NetworkGameHandler.OnStateChanged += onState;
            try
            {
                menu.StartMatchMaking(1, 0);
                Assert.Equal(NetworkGameHandler.GameState.SettingUp, handler.gameState);
                Assert.True(NetworkGameHandler.IsConnected);
                Assert.Same(handler.GetSelf(), found);
                Assert.True(found.IsOurself);
                Assert.Equal(0, handler.GetSelfIndex());

                // No opponent is in the session, so any departure leaves the player alone.
                handler.OnPeersDisconnected(new[] { "2" });
                Assert.Equal(1, allLeft);

                menu.CancelMatchMaking();
                Assert.Equal(NetworkGameHandler.GameState.Aborted, handler.gameState);
                Assert.False(NetworkGameHandler.IsConnected);
                Assert.Equal(1, left);
                Assert.Equal(NetworkGameHandler.GameState.Aborted, states[states.Count - 1]);

                // The menu is free again after the abort: a new search starts a new setup.
                menu.StartMatchMaking(1, 0);
                Assert.Equal(NetworkGameHandler.GameState.SettingUp, handler.gameState);
            }
            finally
            {
                NetworkEvents.OnMatchHasBeenFound -= onFound;
                NetworkEvents.OnAllLeft -= onAllLeft;
                NetworkEvents.OnPlayerLeftTheMatch -= onLeft;
                NetworkGameHandler.OnStateChanged -= onState;
            }
        }

        [Fact]
        public void SpawnMessagesAreReadBackAndOnlyKnownParticipantsGetObjects()
        {
            var handler = Handler();
            handler.CreateQuickGame(1, 0);

            var prefab = new GameObject("Cannonball");
            prefab.SetActive(false);
            var objectsGo = new GameObject("NetworkGameObjects");
            objectsGo.SetActive(false);
            var objects = objectsGo.AddComponent<NetworkGameObjects>();
            objects.networkPrefabs = new List<GameObject> { prefab };
            objectsGo.SetActive(true);

            var position = new Vector3(1.5f, -2f, 30f);
            var rotation = Quaternion.Euler(0f, 90f, 0f);

            // From a peer the session does not hold: the copy is refused.
            handler.OnRealTimeMessageReceived(true, "2", new NetworkReader(NetworkGameObjects.GetSpawnMessage(prefab, "2_1", position, rotation)));
            Assert.False(objects.CurrentlySpawnedObejcts.ContainsKey("2_1"));

            // From the player's own peer id: ignored, the player already has its objects.
            handler.OnRealTimeMessageReceived(true, handler.GetSelf().PeerId, new NetworkReader(NetworkGameObjects.GetSpawnMessage(prefab, "1_1", position, rotation)));
            Assert.False(objects.CurrentlySpawnedObejcts.ContainsKey("1_1"));

            // From the session's only participant named by its account id: spawned where the message says.
            string account = handler.GetSelf().GlobalUserId;
            handler.OnRealTimeMessageReceived(true, account, new NetworkReader(NetworkGameObjects.GetSpawnMessage(prefab, "x_9", position, rotation)));
            var spawned = objects.CurrentlySpawnedObejcts["x_9"];
            Assert.Same(handler.GetSelf(), spawned.Owner);
            Assert.Equal(position, spawned.transform.position);
            Assert.Equal(90f, spawned.transform.eulerAngles.y, 3);
            Assert.True(spawned.gameObject.activeSelf);

            // Built-in commands are consumed by the handler; other messages reach the subscribers.
            var received = new List<byte>();
            Action<string, NetworkReader> onMessage = (sender, reader) => received.Add(reader.Data[0]);
            NetworkGameHandler.OnMessageReceived += onMessage;
            handler.OnRealTimeMessageReceived(true, "2", new NetworkReader(new byte[] { MessageConstants.REQUESTSYNC }));
            handler.OnRealTimeMessageReceived(true, "2", new NetworkReader(new byte[] { MessageConstants.SCORESUPDATE }));
            NetworkGameHandler.OnMessageReceived -= onMessage;
            Assert.Equal(new[] { MessageConstants.SCORESUPDATE }, received);

            // Quitting clears the match's objects while the handler is still there.
            handler.Quit();
            FrameLoop.Step();
            Assert.Empty(objects.CurrentlySpawnedObejcts);
        }

        [Fact]
        public void AChatLineSentFromThePanelIsShownWithTheSendersNameAndReplayedOnSignIn()
        {
            var handler = Handler();
            handler.ChangeDisplayName("Anne");
            var go = new GameObject("GlobalChatPanel");
            go.SetActive(false);
            var panel = go.AddComponent<GlobalChatPanel>();
            // Serialized inspector fields; no other way to set them.
            T Field<T>(string name) where T : Component
            {
                var component = go.AddComponent<T>();
                typeof(GlobalChatPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(panel, component);
                return component;
            }
            var text = Field<UnityEngine.UI.Text>("_globalChatText");
            var input = Field<UnityEngine.UI.InputField>("_inputField");
            var send = Field<UnityEngine.UI.Button>("_sendMessageButton");
            go.SetActive(true);

            input.text = "Ahoy";
            send.onClick.Invoke();
            Assert.Equal("Anne: Ahoy\n", text.text);

            // Signing in clears the panel and asks for the last lines, which come back.
            handler.Authorize(true, null);
            Assert.Equal("Anne: Ahoy\n", text.text);
        }

        [Fact]
        public void QuickMatchStartsAndAsksForAnArenaOnlyOnceAnOpponentIsInTheRoom()
        {
            var handler = Handler();
            var maker = new GameObject("MatchMaker").AddComponent<WelbeVel.NetworkHub.MatchMakerUI>();
            FrameLoop.Step();
            int started = 0;
            Action<NetworkPlayer> onStarted = p => started++;
            NetworkEvents.OnMatchStarted += onStarted;
            try
            {
                maker.StartMatchMaking();
                Assert.Equal(NetworkGameHandler.GameState.SettingUp, handler.gameState);
                Assert.Equal(0, started);
                Assert.Empty(SceneManager.Requested);
                maker.CancelMatchMaking();

                LocalSessionTransport.AddPeerToNextRoomForTest("kidd-id", "Kidd");
                maker.StartMatchMaking();
                Assert.Equal(1, started);
                Assert.Equal(NetworkGameHandler.GameState.Spectator, handler.gameState);
                Assert.Equal("Kidd", handler.GetPlayer("2").DisplayName);
                Assert.Contains(SceneManager.Requested[0], new[] { "Multiplayer_Islands", "Multiplayer_Tropical" });
                Assert.Equal(new[] { "NetworkEssentials" }, SceneManager.Requested.Skip(1));
            }
            finally
            {
                NetworkEvents.OnMatchStarted -= onStarted;
            }
        }

        /// <summary>The GameSparks transport, with the first byte of each message sent to all kept.</summary>
        private class SentToAll : GameSparksNetworkTransport, ITransport
        {
            public readonly List<byte> Sent = new List<byte>();
            void ITransport.SendMessageToAll(bool isReliable, byte[] data) { Sent.Add(data[0]); }
        }

        [Fact]
        public void TheArenaLoadedForTheStartedMatchJoinsItAndSpawnsThePlayersShip()
        {
            var handler = Handler();
            var transport = new SentToAll();
            typeof(NetworkGameHandler).GetField("mpc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handler, transport);
            transport.Init(handler);
            var maker = new GameObject("MatchMaker").AddComponent<WelbeVel.NetworkHub.MatchMakerUI>();
            FrameLoop.Step();

            // The arena scene's objects, made as the scenes of the match load.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != "NetworkEssentials") return;
                var prefab = new GameObject("NetworkPlayer");
                prefab.SetActive(false);
                prefab.AddComponent<NetworkHealth>();
                prefab.AddComponent<NetworkPlayerShip>();
                var go = new GameObject("NetworkArena");
                go.SetActive(false);
                go.AddComponent<NetworkGameObjects>().networkPrefabs = new List<GameObject> { prefab };
                typeof(NetworkArena).GetField("_playerPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go.AddComponent<NetworkArena>(), prefab);
                go.SetActive(true);
            };

            LocalSessionTransport.AddPeerToNextRoomForTest("kidd-id", "Kidd");
            maker.StartMatchMaking();
            Assert.True(FrameLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<NetworkPlayerShip>() != null, 100));
            FrameLoop.Step();

            Assert.Equal(1, transport.Sent.Count(b => b == MessageConstants.CONNECTEDTOGAME));
            var ship = UnityEngine.Object.FindObjectOfType<NetworkPlayerShip>();
            Assert.True(ship.IsMaster);
            Assert.Equal(handler.GetSelf().GlobalUserId, ship.GetPlayerID);
            Assert.Equal(43f, ship.ShipSize.z);
        }

        [Theory]
        [InlineData(1500, new[] { 1900 }, new[] { 1f }, 1529)]
        [InlineData(1500, new[] { 1500, 1500, 1500 }, new[] { 1f, 1f, 1f }, 1515)]
        public void EloMovesByTheSurpriseOfTheResult(int player, int[] enemies, float[] positions, int expected)
        {
            var result = new Elo.MatchResult { PlayerElo = player, EnemyEloes = enemies, RelativePositionsToEnemies = positions };
            Assert.Equal(expected, Elo.GetNewElo(result));
        }
    }
}
