/*
 * Tests the multiplayer layer around NetworkGameHandler: matchmaking through NetworkMenuHandler
 * and MatchMakerUI, the spawn and command messages it reads, the global chat panel, and full arena
 * matches over the GameSparks transport with simulated peers. Peers are queued with
 * LocalSessionTransport.AddPeerToNextRoomForTest before a search starts. ArenaLoadsWithTheMatch
 * hooks sceneLoaded so that NetworkEssentials gets its arena objects as the match loads. Static
 * events are unsubscribed in finally blocks. The last test checks the Elo update for two results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DaldeRio.Networking;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace WelbeVel.Tests
{
    public class J33_Multiplayer_Tests : ShipsGameTest
    {
        private static NetworkGameHandler Handler(NetworkGameHandler.TransportType transport = NetworkGameHandler.TransportType.UNet)
        {
            // The local social user is authenticated first. The handler is then added while its
            // object is inactive, so the transport type is set before activation runs its startup
            // code, and one frame lets that startup finish.
            Social.localUser.Authenticate(ok => { });
            var go = new GameObject("NetworkGameHandler");
            go.SetActive(false);
            var handler = go.AddComponent<NetworkGameHandler>();
            handler.transportType = transport;
            go.SetActive(true);
            FrameLoop.Step();
            handler.OnLeftRoom(); // the game's scores are static: an earlier test's match not left kept its players' there
            return handler;
        }

        [Fact]
        public void QuickMatchOpensASessionWithOnlyThePlayerAndCancelLeavesIt()
        {
            var handler = Handler();
            // The menu is created after the handler, and one frame later the handler must be the
            // static Instance the menu uses.
            var menu = new GameObject("Menu").AddComponent<NetworkMenuHandler>();
            FrameLoop.Step();
            Assert.Same(handler, NetworkGameHandler.Instance);
            // Signed out, the first search only asks for sign-in; once signed in, the search below starts.
            GooglePlayGames.PlayGamesPlatform.Activate();
            WelbeVel.SocialPlatforms.SocialManager.SignOut();
            // This is the first search while signed out. IsConnected is still false after it, so
            // the call opened no session.
            menu.StartMatchMaking(1, 0);
            Assert.False(NetworkGameHandler.IsConnected);
            FrameLoop.Step();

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
                // Signed in now, the search opens a session at once. With no opponent queued, the
                // found player is the player itself at index 0, and the state is SettingUp.
                menu.StartMatchMaking(1, 0);
                Assert.Equal(NetworkGameHandler.GameState.SettingUp, handler.gameState);
                Assert.True(NetworkGameHandler.IsConnected);
                Assert.Same(handler.GetSelf(), found);
                Assert.True(found.IsOurself);
                Assert.Equal(0, handler.GetSelfIndex());

                // No opponent is in the session, so any departure leaves the player alone.
                handler.OnPeersDisconnected(new[] { "2" });
                Assert.Equal(1, allLeft);

                // Cancelling sets Aborted and disconnects. It raises OnPlayerLeftTheMatch once,
                // and Aborted is the last state passed to OnStateChanged.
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
            // A quick game has to exist so that incoming messages can be checked against its
            // participants.
            handler.CreateQuickGame(1, 0);

            var prefab = new GameObject("Cannonball");
            // The prefab is kept inactive, while the spawned copy is expected to be active, so
            // spawning turns the copy on.
            prefab.SetActive(false);
            var objectsGo = new GameObject("NetworkGameObjects");
            objectsGo.SetActive(false);
            // networkPrefabs is filled before activation, so NetworkGameObjects starts up with the
            // prefab in its list.
            var objects = objectsGo.AddComponent<NetworkGameObjects>();
            objects.networkPrefabs = new List<GameObject> { prefab };
            objectsGo.SetActive(true);

            // A position and a 90° yaw that the spawned copy must reproduce exactly.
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
            // Sent under the account id of the only participant, the message is accepted. The
            // owner resolves to that participant, and the copy takes the message's position and
            // yaw.
            handler.OnRealTimeMessageReceived(true, account, new NetworkReader(NetworkGameObjects.GetSpawnMessage(prefab, "x_9", position, rotation)));
            var spawned = objects.CurrentlySpawnedObejcts["x_9"];
            Assert.Same(handler.GetSelf(), spawned.Owner);
            Assert.Equal(position, spawned.transform.position);
            Assert.Equal(90f, spawned.transform.eulerAngles.y, 3);
            Assert.True(spawned.gameObject.activeSelf);

            // Built-in commands are consumed by the handler; other messages reach the subscribers.
            var received = new List<byte>();
            // Records the first byte of each message that reaches the subscribers, which is the
            // message's command byte.
            Action<string, NetworkReader> onMessage = (sender, reader) => received.Add(reader.Data[0]);
            NetworkGameHandler.OnMessageReceived += onMessage;
            // REQUESTSYNC is handled inside the handler and not passed on. SCORESUPDATE is passed
            // on, so the subscribers see only that byte.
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
            // The display name becomes the prefix of each chat line. The expected format is name,
            // colon, space, text, newline.
            handler.ChangeDisplayName("Anne");
            var go = new GameObject("GlobalChatPanel");
            go.SetActive(false);
            var panel = go.AddComponent<GlobalChatPanel>();
            // Serialized inspector fields; no other way to set them.
            T Field<T>(string name) where T : Component
            {
                // Each component is added to the panel's own object and then written into the
                // named private field by reflection.
                var component = go.AddComponent<T>();
                typeof(GlobalChatPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(panel, component);
                return component;
            }
            var text = Field<UnityEngine.UI.Text>("_globalChatText");
            var input = Field<UnityEngine.UI.InputField>("_inputField");
            var send = Field<UnityEngine.UI.Button>("_sendMessageButton");
            // Activation comes after the wiring, so the panel starts up with its text, input and
            // button in place.
            go.SetActive(true);

            input.text = "Ahoy";
            // Invoking the button's click sends the input text, and the line appears at once in
            // the chat text.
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
                // With no peer queued, the room holds only the player. The state is SettingUp, no
                // match start is raised and no scene is requested.
                maker.StartMatchMaking();
                Assert.Equal(NetworkGameHandler.GameState.SettingUp, handler.gameState);
                Assert.Equal(0, started);
                Assert.Empty(SceneManager.Requested);
                maker.CancelMatchMaking();

                // A peer queued for the next room is found by the second search as peer 2, with
                // its display name.
                LocalSessionTransport.AddPeerToNextRoomForTest("kidd-id", "Kidd");
                maker.StartMatchMaking();
                // This time the match starts once and the handler becomes Spectator. The scene
                // requests are one of the two arena scenes followed by NetworkEssentials only.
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
            /// <summary>
            /// Holds the first byte of every message sent to all, in the order sent.
            /// </summary>
            public readonly List<byte> Sent = new List<byte>();
            /// <summary>
            /// The class implements ITransport again, so a call through the interface lands here
            /// instead of in the base's SendMessageToAll.
            /// </summary>
            void ITransport.SendMessageToAll(bool isReliable, byte[] data) { Sent.Add(data[0]); }
        }

        /// <summary>
        /// The arena scene's objects, made as the scenes of the match load: NetworkGameObjects and the
        /// NetworkArena with its player prefab, a network ship with its inspector settings.
        /// </summary>
        private static void ArenaLoadsWithTheMatch()
        {
            // Runs on each scene load but acts only when NetworkEssentials loads.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != "NetworkEssentials") return;
                var prefab = new GameObject("NetworkPlayer");
                // The player prefab stays inactive while its health, rigidbody and ship settings
                // are filled in.
                prefab.SetActive(false);
                prefab.AddComponent<Rigidbody>();
                prefab.AddComponent<NetworkHealth>();
                var ship = prefab.AddComponent<NetworkPlayerShip>();
                ship.FireYell = new AudioClip[1];
                ship.Speed = 20f;
                ship.Acceleration = 10f;
                ship.RotationSpeed = 30f;
                // An empty curve and one empty audio slot fill the ship's inspector fields.
                ship.BankCurve = new AnimationCurve();
                ship.ShipObject = new GameObject("Hull").transform;
                ship.ShipObject.SetParent(prefab.transform);
                var cones = new GameObject("NetworkFiringCone");
                cones.SetActive(false);
                // The firing-cone prefab gets a left and a right trigger. Their objects double as
                // the visible cones.
                var fx = ship.NetworkFiringConePrefab = cones.AddComponent<NetworkFiringCone>();
                fx.ConeMaterial = new Material((Shader)null);
                fx.LeftTrigger = ShipsWorld.Cone(cones, "Left");
                fx.RightTrigger = ShipsWorld.Cone(cones, "Right");
                fx.LeftCone = fx.LeftTrigger.gameObject;
                fx.RightCone = fx.RightTrigger.gameObject;
                var go = new GameObject("NetworkArena");
                go.SetActive(false);
                go.AddComponent<NetworkGameObjects>().networkPrefabs = new List<GameObject> { prefab };
                // The arena's player prefab is a private field, set by reflection on the
                // NetworkArena just added.
                typeof(NetworkArena).GetField("_playerPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go.AddComponent<NetworkArena>(), prefab);
                // Activated last, so NetworkGameObjects and NetworkArena start up with their
                // prefab already assigned.
                go.SetActive(true);
            };
        }

        [Fact]
        public void TheArenaLoadedForTheStartedMatchJoinsItAndSpawnsThePlayersShip()
        {
            var handler = Handler();
            var transport = new SentToAll();
            // The handler's private transport field mpc is replaced with the recording transport,
            // which is then initialized with the handler.
            typeof(NetworkGameHandler).GetField("mpc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handler, transport);
            transport.Init(handler);
            var maker = new GameObject("MatchMaker").AddComponent<WelbeVel.NetworkHub.MatchMakerUI>();
            FrameLoop.Step();

            // The arena hook is installed before the search, so it is in place when the match's
            // scenes load.
            ArenaLoadsWithTheMatch();

            LocalSessionTransport.AddPeerToNextRoomForTest("kidd-id", "Kidd");
            maker.StartMatchMaking();
            // Allows up to 100 frames for the arena to spawn the player's ship, then one more
            // frame for the messages it sends.
            Assert.True(FrameLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<NetworkPlayerShip>() != null, 100));
            FrameLoop.Step();

            // CONNECTEDTOGAME must be sent to all exactly once.
            Assert.Equal(1, transport.Sent.Count(b => b == MessageConstants.CONNECTEDTOGAME));
            var ship = UnityEngine.Object.FindObjectOfType<NetworkPlayerShip>();
            Assert.True(ship.IsMaster);
            // The spawned ship is the player's own: it is the master copy and carries the player's
            // account id.
            Assert.Equal(handler.GetSelf().GlobalUserId, ship.GetPlayerID);
            Assert.Equal(43f, ship.ShipSize.z);
        }

        /// <summary>
        /// Quick Match over the GameSparks session with Kidd and Anne in the room; Kidd's client, joined to the
        /// session as peer 2, hears what the server passes on and who leaves; Anne's joins as peer 3. No frame has run yet.
        /// </summary>
        private static NetworkGameHandler ArenaMatchWithKiddAndAnne(GameSparksRTUnity kidd, List<RTPacket> toKidd, List<int> leftKiddsMatch, GameSparksRTUnity anne)
        {
            // The ship's model, with its ShipInfo on top; a prefab is an asset: it outlives the loads of the match's scenes.
            GameObject model = ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("Sloop")).Ships[0].Prefab;
            UnityEngine.Object.DontDestroyOnLoad(model);
            // ShipInfo gets a renderer and two sail animators on the model itself.
            var info = model.AddComponent<ShipInfo>();
            info.MeshRenderer = model.AddComponent<MeshRenderer>();
            info.SailAnim = new[] { model.AddComponent<Animator>(), model.AddComponent<Animator>() };
            var handler = Handler(NetworkGameHandler.TransportType.GameSparks);
            var maker = new GameObject("MatchMaker").AddComponent<WelbeVel.NetworkHub.MatchMakerUI>();
            FrameLoop.Step();
            ArenaLoadsWithTheMatch();
            // Peer 2's client records every packet the server passes to it and every peer number
            // that leaves its match.
            kidd.Configure(2, "kidd-id", toKidd.Add, leftKiddsMatch.Add);
            kidd.Connect();
            LocalSessionTransport.AddPeerToNextRoomForTest("kidd-id", "Kidd");
            // Peer 3 is configured with no callbacks, so nothing is recorded for it.
            anne.Configure(3, "anne-id", null, null);
            anne.Connect();
            LocalSessionTransport.AddPeerToNextRoomForTest("anne-id", "Anne");
            // The search finds both queued peers, so the match starts as soon as frames run.
            maker.StartMatchMaking();
            return handler;
        }

        /// <summary>
        /// The arena's controls.
        /// </summary>
        private static NetworkInputManager FiringHud()
        {
            var hud = new GameObject("NetworkInput");
            hud.SetActive(false);
            var input = hud.AddComponent<NetworkInputManager>();
            // The HUD has no special buttons and two firing buttons.
            input.SpecialButtons = new CooldownButton[0];
            input.FiringButtons = new[] { hud.AddComponent<CooldownButton>(), hud.AddComponent<CooldownButton>() };
            // Activated after its buttons are set, so the input manager starts up with them.
            hud.SetActive(true);
            return input;
        }

        [Fact]
        public void InTheArenaTheShipSpawnsWhereTheServerSaysAndItsSailingAndFiringAndTheOtherPlayersMessagesAndOurLeavingGoThroughTheSession()
        {
            var kidd = new GameSparksRTUnity();
            var toKidd = new List<RTPacket>();
            var leftKiddsMatch = new List<int>();
            var handler = ArenaMatchWithKiddAndAnne(kidd, toKidd, leftKiddsMatch, new GameSparksRTUnity());
            string self = handler.GetSelf().GlobalUserId;
            RTData spawn = null, kiddFired = null;
            EventManager.GenericDelegate<RTData> onSpawn = d => spawn = d, onKiddFired = d => kiddFired = d;
            // Subscribes to the spawn-position message addressed to the player's id and to fire
            // messages from kidd-id.
            MessageHandler.SubscribeToPlayerMessages(MessageConstants.RECEIVEDPAWNPOSITION, self, onSpawn);
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.FIRE_DIRECTIONAL, "kidd-id", onKiddFired);
            try
            {
                NetworkPlayerShip ship = null;
                // Waits until the ship exists and the spawn message has arrived. Fields 5, 6 and 7
                // of that message then give x, z and yaw, as the next asserts use them.
                FrameLoop.RunUntil(() => (ship = UnityEngine.Object.FindObjectOfType<NetworkPlayerShip>()) != null && spawn != null, 100);
                Assert.Equal(NetworkPlayerShip.PlayerState.Alive, ship.GetPlayerState);
                var spawnAt = new Vector3(spawn.GetFloat(5).Value, 0f, spawn.GetFloat(6).Value);
                Assert.Equal(spawnAt, ship.transform.position);
                Assert.Equal(spawn.GetFloat(7).Value, ship.transform.eulerAngles.y, 3);

                var input = FiringHud();
                // With one sail set and a right turn held for 90 frames, the ship must move more
                // than 10 units from its spawn point and turn more than 5° off its heading.
                input.Sail1Toggle(true);
                input.ToggleRight(true);
                FrameLoop.Run(90);
                Assert.True(Vector3.Distance(spawnAt, ship.transform.position) > 10f);
                Assert.True(Vector3.Angle(Quaternion.Euler(0f, spawn.GetFloat(7).Value, 0f) * Vector3.forward, ship.transform.forward) > 5f); // steered off its spawn heading
                // The last SYNCTRANSFORM passed to peer 2 names the ship's network id in field 1.
                // It gives a pose within 2 units of the ship and the same yaw.
                RTData pose = toKidd.Last(p => p.OpCode == MessageConstants.SYNCTRANSFORM).Data;
                Assert.Equal(ship.GetNetworkID, pose.GetString(1));
                Assert.True(Vector3.Distance(new Vector3(pose.GetFloat(5).Value, 0f, pose.GetFloat(6).Value), ship.transform.position) < 2f);
                Assert.Equal(ship.transform.eulerAngles.y, pose.GetFloat(7).Value, 3);

                // Firing side 1 sends FIRE_DIRECTIONAL with the player's id, the ship's network id
                // and 1 in fields 1 to 3.
                input.PressFire(1);
                FrameLoop.Step();
                RTData fired = toKidd.Last(p => p.OpCode == MessageHandler.MessageType.FIRE_DIRECTIONAL).Data;
                Assert.Equal(new object[] { self, ship.GetNetworkID, 1 }, new object[] { fired.GetString(1), fired.GetString(2), fired.GetInt(3) });

                // Kidd's broadside, as his client sends it, reaches the subscribers to his messages.
                kidd.SendData(MessageHandler.MessageType.FIRE_DIRECTIONAL, GameSparksRT.DeliveryIntent.RELIABLE, new RTData().SetString(1, "2_1").SetInt(2, 3));
                FrameLoop.Step();
                Assert.Equal(new object[] { "kidd-id", "2_1", 3 }, new object[] { kiddFired.GetString(1), kiddFired.GetString(2), kiddFired.GetInt(3) });

                // Our Quit takes our session out of the match, and Kidd is told that we (peer 1) left.
                handler.Quit();
                // Peer 2's leave callback receives 1, the player's peer number, once.
                Assert.Equal(new[] { 1 }, leftKiddsMatch);
            }
            finally
            {
                MessageHandler.UnsubscribeFromPlayerMessages(MessageConstants.RECEIVEDPAWNPOSITION, self, onSpawn);
                MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.FIRE_DIRECTIONAL, "kidd-id", onKiddFired);
            }
        }

        /// <summary>
        /// The server's own message (sender 0), laid out as the game's readers read it.
        /// </summary>
        private static void ServerSends(NetworkGameHandler handler, int opCode, RTData data)
        {
            // RTPacket has no public constructor, so it is built by reflection from the op code,
            // sender 0, the data and a null last argument.
            var packet = (RTPacket)Activator.CreateInstance(typeof(RTPacket), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { opCode, 0, data, null }, null);
            handler.OnRealTimeMessageReceived(true, "0", packet);
        }

        [Fact]
        public void InAMatchASideReloadsTheServersMessagesReachTheShipsTheyNameTheBoardListsThePlayersUntilTheyLeaveAndALateJoinerGetsOurShip()
        {
            var kidd = new GameSparksRTUnity();
            var toKidd = new List<RTPacket>();
            var leftKiddsMatch = new List<int>();
            var anne = new GameSparksRTUnity();
            var handler = ArenaMatchWithKiddAndAnne(kidd, toKidd, leftKiddsMatch, anne);
            NetworkPlayerShip ship = null;
            // Waits until the ship exists and is Alive, so the shots below come from a live ship.
            FrameLoop.RunUntil(() => (ship = UnityEngine.Object.FindObjectOfType<NetworkPlayerShip>()) != null && ship.GetPlayerState == NetworkPlayerShip.PlayerState.Alive, 100);
            string self = handler.GetSelf().GlobalUserId;
            // Counts the packets with a given op code passed on to peer 2; the test uses this to
            // measure what the player sent.
            Func<int, int> reaching = op => toKidd.Count(p => p.OpCode == op);

            // A side fires again once its 5 s reload has passed, and not before.
            var input = FiringHud();
            input.PressFire(1);
            FrameLoop.Step();
            FrameLoop.Run(60); // 2 s
            input.PressFire(1);
            FrameLoop.Step();
            // The press at 2 s falls inside the 5 s reload and sends nothing. The press at 6 s is
            // past it and sends the second shot.
            Assert.Equal(1, reaching(MessageHandler.MessageType.FIRE_DIRECTIONAL));
            FrameLoop.Run(120); // 6 s after the first shot
            input.PressFire(1);
            FrameLoop.Step();
            Assert.Equal(2, reaching(MessageHandler.MessageType.FIRE_DIRECTIONAL));

            // Kidd, joining after our ship spawned, gets it in a message to him alone; his own ship spawns here.
            int spawnsToKidd = reaching(MessageConstants.SPAWNOBJECT);
            // Peer 2 announces it joined, then spawns its ship 2_1 at the origin. Two frames let
            // both messages be handled.
            kidd.SendBytes(MessageConstants.CONNECTEDTOGAME, GameSparksRT.DeliveryIntent.RELIABLE, new ArraySegment<byte>(new[] { MessageConstants.CONNECTEDTOGAME }));
            kidd.SendBytes(MessageConstants.SPAWNOBJECT, GameSparksRT.DeliveryIntent.RELIABLE, new ArraySegment<byte>(NetworkGameObjects.GetSpawnMessage(NetworkGameObjects.Instance.networkPrefabs[0], "2_1", Vector3.zero, Quaternion.identity)));
            FrameLoop.Step();
            FrameLoop.Step();
            // One more SPAWNOBJECT reaches peer 2: the player's ship, which already existed when
            // it joined.
            Assert.Equal(spawnsToKidd + 1, reaching(MessageConstants.SPAWNOBJECT));
            var kiddsShip = UnityEngine.Object.FindObjectsOfType<NetworkPlayerShip>().Single(s => s.GetPlayerID == "kidd-id");

            // The server's spawn pose places only the ship it names; its damage lowers only the health of ours.
            Vector3 ours = ship.transform.position;
            // Field 1 names the player, and fields 5, 6 and 7 give x, z and yaw. Only kidd-id's
            // ship moves, to (10, 0, 20), and the player's stays put.
            ServerSends(handler, MessageConstants.RECEIVEDPAWNPOSITION, new RTData().SetString(1, "kidd-id").SetFloat(5, 10f).SetFloat(6, 20f).SetFloat(7, 90f));
            Assert.Equal(new Vector3(10f, 0f, 20f), kiddsShip.transform.position);
            Assert.Equal(ours, ship.transform.position);
            float kiddsHealth = kiddsShip.GetComponent<Health>().CurrentHealth;
            // A hit naming the player's id in field 5 leaves its health at 6, the value in field
            // 7. The values update that follows leaves it at 4, the value in field 5, and
            // kidd-id's health does not change.
            ServerSends(handler, MessageConstants.DAMAGEDBYFIRING, new RTData().SetString(1, "kidd-id").SetInt(4, 1).SetString(5, self).SetInt(6, 0).SetInt(7, 6));
            Assert.Equal(6f, ship.GetComponent<Health>().CurrentHealth);
            ServerSends(handler, MessageConstants.PLAYERVALUESUPDATE, new RTData().SetInt(1, 1).SetString(2, "kidd-id").SetString(3, self).SetInt(4, 0).SetInt(5, 4));
            Assert.Equal(4f, ship.GetComponent<Health>().CurrentHealth);
            Assert.Equal(kiddsHealth, kiddsShip.GetComponent<Health>().CurrentHealth);

            // The arena's scoreboard has a row per player; the server's scores set their kills.
            var row = new GameObject("ScoreRow");
            row.SetActive(false);
            // The row prefab is inactive and has a Text each for the name, kills, assists and
            // deaths.
            var entry = row.AddComponent<ScoreEntry>();
            entry.DisplayName = row.AddComponent<UnityEngine.UI.Text>();
            entry.Kills = row.AddComponent<UnityEngine.UI.Text>();
            entry.Assists = row.AddComponent<UnityEngine.UI.Text>();
            entry.Deaths = row.AddComponent<UnityEngine.UI.Text>();
            var board = new GameObject("ScoreScreen", typeof(RectTransform));
            board.SetActive(false);
            board.AddComponent<WelbeVel.UI.UISwitchMenu>();
            var screen = board.AddComponent<ScoreScreen>();
            screen.Prefab = entry;
            screen.Container = (RectTransform)board.transform;
            // The board starts with the row prefab and its own transform as the container, then
            // gains a row for each player.
            board.SetActive(true);
            // PLAYER_KILLED with kidd-id in field 2 and 2 in field 3 gives kidd-id's row 2 kills.
            // Rows are compared sorted, each as name plus kills.
            ServerSends(handler, MessageHandler.MessageType.PLAYER_KILLED, new RTData().SetInt(1, 1).SetString(2, "kidd-id").SetInt(3, 2));
            Func<IEnumerable<string>> rows = () => board.GetComponentsInChildren<ScoreEntry>(true).Select(r => r.DisplayName.text + " " + r.Kills.text).OrderBy(n => n);
            string us = handler.GetSelf().DisplayName + " 0";
            Assert.Equal(new[] { "Anne 0", "Kidd 2", us }.OrderBy(n => n), rows());

            // Kidd leaves the session: his row and his place among the players go, Anne's stay; once she leaves too, all have left.
            int allLeft = 0;
            Action onAllLeft = () => allLeft++;
            NetworkEvents.OnAllLeft += onAllLeft;
            kidd.Disconnect();
            FrameLoop.Step();
            // One frame after peer 2 disconnects, its player and row are gone and Anne's remain.
            // OnAllLeft has not fired, because a peer is still present.
            Assert.Null(handler.GetPlayer("kidd-id"));
            Assert.Equal(new[] { "Anne 0", us }.OrderBy(n => n), rows());
            Assert.Equal(0, allLeft);
            // The last peer's disconnect raises OnAllLeft at once, without a frame step.
            anne.Disconnect();
            NetworkEvents.OnAllLeft -= onAllLeft;
            Assert.Equal(1, allLeft);

            handler.Quit(); // we leave the board with the match
            FrameLoop.Step();
            // After Quit and one frame, the board holds no rows.
            Assert.Empty(board.GetComponentsInChildren<ScoreEntry>(true));
        }

        /// <summary>
        /// A win over a single 1900 enemy gains 29 points. The same positions against three equal
        /// 1500 enemies gain only 15, so the less expected result moves the rating more.
        /// </summary>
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
