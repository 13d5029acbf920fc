/*
 * Mirrors spawned objects across the peers of a networked game through one registry component. A
 * local spawn builds an ID from the owner's peer ID and a static counter, then broadcasts a
 * message headed by byte 100 carrying the prefab's list index, the ID, the position and the Euler
 * rotation, and registers the object. Peers that receive it instantiate the same prefab and
 * register it under the same ID. Byte 101 carries destruction and byte 102 carries RPCs. The
 * static methods read the instance stored in Awake, so this component must be awake before they
 * run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeVel;
namespace DaldeRio.Networking
{
    public class NetworkGameObjects : MonoBehaviour
    {
        /// <summary>
        /// A prefab's position in this list is the index sent on the wire, and the receiver looks
        /// that index up in its own list, so every peer needs the same prefabs in the same order.
        /// </summary>
        public List<GameObject> networkPrefabs;
        /// <summary>
        /// Static and never reset by Cleanup. It is incremented once for each spawn message this
        /// peer sends, so two objects spawned by the same peer in one session do not get the same
        /// ID.
        /// </summary>
        static int nextObjectId = 1;
        Dictionary<GameObject, int> networkPrefabsIndex;
        Dictionary<int, GameObject> networkPrefabsMap;
        /// <summary>
        /// Keyed by network ID. It holds both the objects spawned here and the clones created from
        /// remote spawn messages.
        /// </summary>
        Dictionary<string, NetworkGameObject> instantiatedObjects;
        /// <summary>
        /// Filled only by SendSpawnObjectMessage, so it lists just the objects this peer spawned.
        /// Each ID maps to its prefab index, which is what SyncGameObjectsToPeer resends.
        /// </summary>
        Dictionary<string, int> objectIdAndPrefabId;
        static NetworkGameObjects _instance;
        public static event Action<NetworkGameObject> OnObjectSpawned;
        public static NetworkGameObjects Instance
        {
            get { return _instance; }
        }
        void Awake()
        {
            // A second copy destroys its own GameObject, and the first instance keeps its
            // dictionaries and subscription.
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
            }
            else if (_instance == null)
            {
                _instance = this;
                Init();
            }

        }
        void Init()
        {
            NetworkGameHandler.OnMessageReceived += OnMessageReceived;
            networkPrefabsIndex = new Dictionary<GameObject, int>();
            networkPrefabsMap = new Dictionary<int, GameObject>();
            instantiatedObjects = new Dictionary<string, NetworkGameObject>();
            objectIdAndPrefabId = new Dictionary<string, int>();
            // With networkPrefabs [A, B], the dictionaries hold A→0 and B→1. If the same prefab is
            // listed twice, the reverse lookup keeps the later index.
            for (int i = 0; i < networkPrefabs.Count; i++)
            {
                GameObject obj = networkPrefabs[i];
                networkPrefabsIndex[obj] = i;
                networkPrefabsMap[i] = obj;
            }
        }
        public void OnDestroy()
        {
            NetworkGameHandler.OnMessageReceived -= OnMessageReceived;
            // Only the registered instance clears the static reference, so destroying a duplicate
            // leaves the live instance reachable.
            if (_instance == this)
            {
                _instance = null;
            }
        }
        void OnMessageReceived(string sender, NetworkReader reader)
        {
            if (NetworkGameHandler.debug > 9) Debug.Log("message received from: " + sender);
            // Messages from this peer are ignored because the sender already created or destroyed
            // the object locally.
            if (sender != NetworkGameHandler.Instance.GetSelf().PeerId)
            {
                // The header byte is only peeked here. The ReadByte inside each branch consumes it
                // before the payload is read.
                if (reader.Data[0] == 100)
                {
                    reader.ReadByte(); //discount the header
                    int prefabIdx = reader.ReadInt();
                    string objectId = reader.ReadString();
                    // A spawn for an ID that is already registered is dropped before anything is
                    // instantiated, so a repeated spawn message does not create a second clone.
                    if (instantiatedObjects.ContainsKey(objectId)) return;
                    Vector3 position = reader.ReadVector3();
                    // Rotation travels as Euler angles and is rebuilt into a quaternion here.
                    Quaternion rotation = Quaternion.Euler(reader.ReadVector3());
                    // The dictionary indexer throws if this peer has no prefab at the received
                    // index.
                    GameObject go = Instantiate<GameObject>(networkPrefabsMap[prefabIdx], position, rotation);
                    go.SetActive(true);
                    go.name = networkPrefabsMap[prefabIdx].name + "_networkClone_" + objectId;
                    NetworkGameObject ngo = go.GetComponent<NetworkGameObject>();

                    if (ngo == null)
                    {
                        ngo = go.AddComponent<NetworkGameObject>();
                    }
                    // The sender must be a known connected player. Otherwise the clone is
                    // destroyed and never registered.
                    NetworkPlayer ownerPlayer = NetworkGameHandler.Instance.GetPlayer(sender);
                    if (ownerPlayer != null)
                    {
                        ngo.Owner = ownerPlayer;
                    }
                    else
                    {
                        Debug.LogError("Owner with PeerId: [" + sender + "] who owns the ObjectId: [" + objectId + "] not found in connected players, Instantiation failed, destroying object....");
                        Destroy(go);
                        return;
                    }
                    // The ID is set before RegisterObject because the registry is keyed on it.
                    ngo.ID = objectId;
                    RegisterObject(ngo);
                    if (NetworkGameHandler.debug > 0) Debug.Log("Creating an object with ID: " + objectId);

                }
                else if (reader.Data[0] == 101)
                {
                    reader.ReadByte(); //discount the header
                    string objectId = reader.ReadString();
                    float delay = reader.ReadFloat();

                    Debug.Log("Destroying an object with ID: " + objectId + " with delay: " + delay);
                    NetworkGameObject obj;
                    // An unknown ID is only logged. The delay is in seconds, and this branch does
                    // not remove the registry entries itself.
                    if (instantiatedObjects.TryGetValue(objectId, out obj))
                    {
                        Destroy(obj.gameObject, delay);
                    }
                    else
                    {
                        Debug.LogError("No such object to destroy:" + objectId);
                    }


                }
            }
        }

        /// <summary>
        /// Used when someone joins late, this function will sync the objects between the
        /// peers.
        /// The object that wil be sent includes only the objects that were locally created
        /// and are active (not the ones local instantiated on remote machines)
        /// </summary>
        public void SyncGameObjectsToPeer(string peerID)
        {
            // Iterates only the objects this peer spawned and sends their current transform, not
            // their original spawn transform. GetSpawnMessage is used directly so the counter is
            // not advanced and the existing IDs are kept. The peer ID must parse as an int, or
            // int.Parse throws.
            foreach (var kv in SpawnedObjIdWithPrefabIdx)
            {
                var gameObject = CurrentlySpawnedObejcts[kv.Key].gameObject;
                var msg = GetSpawnMessage(networkPrefabs[kv.Value], kv.Key, gameObject.transform.position, gameObject.transform.rotation);
                NetworkGameHandler.SendMessageToPeer(int.Parse(peerID), true, msg);
            }
        }
        public void ClearGameObjectsOfPeer(string peerID)
        {
            // Unity defers Destroy to the end of the frame, so the unregistering that follows
            // destruction cannot change this dictionary while it is being enumerated.
            foreach (var kv in instantiatedObjects)
            {
                if (kv.Value.Owner.PeerId == peerID)
                {
                    Destroy(kv.Value.gameObject);
                }
            }
        }

        /// <summary>
        /// Instantiates an object on the network.
        /// </summary>
        /// <param name="prefab">Prefab.</param>
        /// <param name="position">Position.</param>
        /// <param name="rotation">Rotation.</param>
        /// <param name="player">Player that is spawning the object. If left null, self will be consider the owner.</param>
        public static GameObject NetworkInstantiate(GameObject prefab, Vector3 position, Quaternion rotation, NetworkPlayer player = null)
        {
            // With no network game running, the object is only instantiated locally and its
            // NetworkGameObject is disabled. Nothing is sent or registered, and the prefab need
            // not be in the list.
            if (NetworkGameHandler.Instance.gameState == NetworkGameHandler.GameState.None)
            {
                var _t = Instantiate<GameObject>(prefab, position, rotation);
                var _n = _t.GetComponent<NetworkGameObject>();
                if (_n != null && _n.enabled)
                {
                    _n.enabled = false;
                }
                return _t;
            }
            // An unregistered prefab yields null, and nothing is instantiated or sent.
            if (!_instance.networkPrefabsIndex.ContainsKey(prefab))
            {
                Debug.LogError("No prefab registered: " + prefab + " in NetworkGameObjects");
                return null;
            }
            GameObject go = Instantiate<GameObject>(prefab, position, rotation);
            // The clone is activated even if the prefab asset is stored inactive.
            go.SetActive(true);
            if(player == null)
            {
                player = NetworkGameHandler.Instance.GetSelf();
            }
            // The spawn message is sent before the local component gets its owner and ID. Peer "3"
            // with the counter at 7 produces the ID "3_7".
            string objectId = SendSpawnObjectMessage(player, prefab, position, rotation);
            NetworkGameObject ngo = go.GetComponent<NetworkGameObject>();
            if (ngo == null)
            {
                ngo = go.AddComponent<NetworkGameObject>();
            }
            ngo.Owner = player;
            ngo.ID = objectId;
            RegisterObject(ngo);
            return go;
        }


        /// <summary>
        /// This functions does the same as NetworkInstantiate, but it expects the GameObject
        /// to already be instantiated. This may happen when you want to pass parameters to
        /// newly instantiated object, for instance
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="networkPrefab">Network prefab.</param>
        public static void NetworkReportSpawnedObject(GameObject obj, GameObject networkPrefab)
        {
            // The owner is always this peer. The prefab is used only for its index, so it must be
            // in networkPrefabs or the lookup in SendSpawnObjectMessage throws.
            NetworkPlayer self = NetworkGameHandler.Instance.GetSelf();
            Debug.Log("NetworkGameObjects: Self: " + self.PeerId);
            string objectId = SendSpawnObjectMessage(self, networkPrefab, obj.transform.position, obj.transform.rotation);
            NetworkGameObject ngo = obj.GetComponent<NetworkGameObject>();
            if (ngo == null)
            {
                ngo = obj.AddComponent<NetworkGameObject>();
            }
            ngo.Owner = self;
            ngo.ID = objectId;
            RegisterObject(ngo);
        }


        /// <summary>
        /// Sends the spawn object message.
        /// </summary>
        /// <returns>The unique object ID</returns>
        /// <param name="owner">Player that will be considered the owner (will control) the object</param>
        /// <param name="prefab">Prefab to be instantiated</param>
        /// <param name="position">Initial position</param>
        /// <param name="rotation">Initial Rotation</param>
        public static string SendSpawnObjectMessage(NetworkPlayer owner, GameObject prefab, Vector3 position, Quaternion rotation)
        {
            string objectId = owner.PeerId + "_" + nextObjectId;
            if (NetworkGameHandler.debug > 0) Debug.Log("Created an object with ID: " + objectId);
            nextObjectId++;
            byte[] data = GetSpawnMessage(prefab, objectId, position, rotation);

            // Dictionary.Add throws on a duplicate key. Because the counter only grows, IDs from
            // this peer do not repeat.
            _instance.objectIdAndPrefabId.Add(objectId, _instance.networkPrefabsIndex[prefab]); // add to the dict for network synchronization on late peer joins
            Debug.Log("Sending SPAWNOBJECT message of size: " + data.Length);
            // Sent reliably to all peers. The receivers skip their own messages, as checked in
            // OnMessageReceived.
            NetworkGameHandler.SendMessageToAll(true, data);
            return objectId;
        }

        public static void RegisterObject(NetworkGameObject obj)
        {
            // A second registration of the same ID is rejected, so OnNetworkAwake and
            // OnObjectSpawned run at most once per ID.
            if (_instance.instantiatedObjects.ContainsKey(obj.ID))
            {

                Debug.LogError("Object with id: " + obj.ID + " already registered");
                return;
            }
            Debug.Log("Registering object with id:" + obj.ID);
            _instance.instantiatedObjects.Add(obj.ID, obj);
            // Callers set Owner and ID before calling this, so both are already set when
            // OnNetworkAwake runs.
            obj.OnNetworkAwake();
            if (OnObjectSpawned != null)
            {
                OnObjectSpawned(obj);
            }
        }
        /// <summary>
        /// Destroys a game object on the network instantiated to all, this function is meant
        /// to be used withthe NetworkInstantiate method, but can be called statically.
        /// If the object is not a NetworkObject, a debug message is printed and the object is
        /// destroyed only locally.
        /// </summary>
        /// <param name="gameObject">The  GameObject to be destroyed</param>
        public static void NetworkDestroy(GameObject gameObject, float delay = 0)
        {
            NetworkGameObject network = gameObject.GetComponent<NetworkGameObject>();
            if (network == null)
            {
                Debug.Log("Object " + gameObject + " was not instantiated as NetworkGameObjects.NetworkInstantiate", gameObject);
                Destroy(gameObject);
                return;
            }
            // The layout written below (101, ID, delay) matches what OnMessageReceived reads.
            network.destroying = true;
            Debug.Log("Sending Destroy object " + network.ID + " message !");
            var writeDestroy = new NetworkWriter(32);
            writeDestroy.Write((byte)101);
            writeDestroy.Write(network.ID);
            writeDestroy.Write(delay);
            // When selfDestroying is set, the local Destroy is skipped but the message is still
            // broadcast.
            if (!network.selfDestroying)
            {
                Destroy(gameObject, delay);
            }

            NetworkGameHandler.SendMessageToAll(true, writeDestroy.ToArray());
        }
        /// <summary>
        /// Internal function to be called from NetworkGameObject.cs
        /// </summary>
        /// <param name="gameObject">Network.</param>
        public static void UnregisterObjectOnDestroy(NetworkGameObject gameObject)
        {
            // Removing a missing key is a no-op, so an object that was never synced for late
            // joiners is handled too.
            _instance.instantiatedObjects.Remove(gameObject.ID);
            _instance.objectIdAndPrefabId.Remove(gameObject.ID);
        }

        public static void ObjectRPC(NetworkReader reader)
        {
            // Skips the 102 header written by SendRPC.
            reader.ReadByte();
            string id = reader.ReadString();
            string method = reader.ReadString();
            if (NetworkGameHandler.debug > 1) Debug.Log("Received RPC for: " + id + " method: " + method);
            object[] parameters = reader.ReadArray();
            NetworkGameObject obj;
            if (Instance != null && Instance.instantiatedObjects.TryGetValue(id, out obj))
            {
                // The whole object array is passed as the single argument to every method with
                // that name on the object's components.
                obj.SendMessage(method, parameters);
            }
            else
            {
                Debug.LogError("Key: " + id + " is not present in Instantiated Objects");
            }
        }

        public void SendRPC(string id, string method, object[] parameters)
        {
            SendRPC(id, true, method, parameters);
        }
        public void SendRPC(string id, bool isReliable, string method, object[] parameters)
        {

            // A null array becomes an empty one so the log and WriteArray always get a length. The
            // layout (102, id, method, array) matches what ObjectRPC reads.
            if (parameters == null) parameters = new object[0];
            if (NetworkGameHandler.debug > 2) Debug.Log("Sending RPC:" + id + " m:" + method + " params size:" + parameters.Length);
            var rpcWriter = new NetworkWriter(256);
            rpcWriter.Write((byte)102);
            rpcWriter.Write(id);
            rpcWriter.Write(method);
            rpcWriter.WriteArray(parameters);
            NetworkGameHandler.SendMessageToAll(isReliable, rpcWriter.ToArray());
        }

        public static void SyncTransform(NetworkReader data, string senderID = "")
        {
            data.ReadByte();
            string id = data.ReadString();
            if (NetworkGameHandler.debug > 9) Debug.Log("SYNCTRANSFORM for: " + id);
            NetworkGameObject obj;
            // A missing ID is logged only at high debug levels, since transform updates can arrive
            // before the spawn message.
            if (Instance.instantiatedObjects.TryGetValue(id, out obj))
            {
                // The registered component must itself be a SyncTransform, not merely sit on the
                // same GameObject.
                var syncTrans = obj as SyncTransform;
                if (syncTrans != null)
                {
                    syncTrans.ReceiveData(data);
                }
                else
                {
                    Debug.LogError("No SyncTransform component on GameObject: " + obj.gameObject, obj);
                }
            }
            else if (NetworkGameHandler.debug > 8)
            {
                Debug.Log("SyncTransform: Object not yet created: " + id);
            }
        }
        /// <summary>
        /// Cleanup the objects instantiated on the Network
        /// </summary>
        public static void Cleanup()
        {
            if (Instance != null)
            {
                foreach (var kv in Instance.instantiatedObjects)
                {
                    var go = kv.Value;
                    // The null check also catches components Unity has already destroyed. Objects
                    // with ShouldDestroyOnCleanup false stay in the scene but are still dropped
                    // from the registry below.
                    if (go != null && go.ShouldDestroyOnCleanup)
                        Destroy(go.gameObject);
                }
                Instance.instantiatedObjects.Clear();
                Instance.objectIdAndPrefabId.Clear();
            }
        }

        /// <summary>
        /// Returns the live dictionaries, so changes made by callers affect the registry.
        /// </summary>
        public Dictionary<string, int> SpawnedObjIdWithPrefabIdx { get { return objectIdAndPrefabId; } }
        public Dictionary<string, NetworkGameObject> CurrentlySpawnedObejcts { get { return instantiatedObjects; } }
        /// <summary>
        /// Writes the spawn layout that OnMessageReceived reads: byte 100, prefab index, ID,
        /// position, Euler rotation. The prefab must be registered, or the index lookup throws.
        /// </summary>
        public static byte[] GetSpawnMessage(GameObject prefab, string networkId, Vector3 position, Quaternion rotation)
        {
            var spawnWritter = new NetworkWriter(64);
            spawnWritter.Write((byte)100);
            spawnWritter.Write(_instance.networkPrefabsIndex[prefab]); // The index of the object at the gameobjecthandler
            spawnWritter.Write(networkId); // The network Id for the individual object
            spawnWritter.Write(position);
            spawnWritter.Write(rotation.eulerAngles);
            return spawnWritter.ToArray();
        }

    }

}
