/*
 * Spawns the local player's networked ship for the arena scene and points the game camera at it.
 * Awake keeps one static Instance, and Start hooks the static match-started event. The handler
 * broadcasts a one-byte message, then Initialize calls Reload to instantiate the ship and mark it
 * as master. OnDestroy clears Instance and unhooks the event.
 */
using DaldeRio.Networking;
using UnityEngine;

public class NetworkArena : MonoBehaviour
{
    public static NetworkArena Instance;

    [SerializeField]
    private GameObject _playerPrefab;

    GameObject _player;

    public bool TestMode;

    void Awake()
    {
        // A later arena destroys its own GameObject and stops, so Instance keeps the first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        NetworkEvents.OnMatchStarted += OnNetworkMatchStarted;
        // The match maker starts the match before it loads this scene, so the arena joins the
        // match it finds started. TestMode spawns the ship right away, without a match.
        if (NetworkGameHandler.Instance != null && NetworkGameHandler.Instance.gameState == NetworkGameHandler.GameState.Spectator)
        {
            OnNetworkMatchStarted(NetworkGameHandler.Instance.GetSelf());
        }
        else if (TestMode)
        {
            Initialize();
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        // The event is static, so without this a later match start would still call into this
        // destroyed arena.
        NetworkEvents.OnMatchStarted -= OnNetworkMatchStarted;
    }

    public void Initialize()
    {
        Reload();
    }

    void OnNetworkMatchStarted(NetworkPlayer player)
    {
        NetworkWriter w = new NetworkWriter(32);
        w.Write((byte)201);
        NetworkGameHandler.SendMessageToAll(true, w.ToArray());
        Debug.Log("NetworkArena: OnNetworkMatchStarted !");
        Initialize();
    }

    public void Reload()
    {
        // Every call spawns a fresh ship and overwrites _player without removing the previous one.
        _player = NetworkGameObjects.NetworkInstantiate(_playerPrefab, Vector3.zero, Quaternion.identity, null);
        _player.GetComponent<INetworkShipController>().SetAsMaster();

        _player.tag = "Player";
        GameObject cameraObject = GameObject.FindGameObjectWithTag("GameCamera");
        GameCamera gameCamera = cameraObject != null ? cameraObject.GetComponent<GameCamera>() : null;
        // A missing camera only logs an error, and the ship stays spawned.
        if (gameCamera != null)
        {
            gameCamera.playerCar = _player.transform;
        }
        else
        {
            Debug.LogError("NetworkArena: No GameCamera found !");
        }
    }
}
