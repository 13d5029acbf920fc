/*
 * Marks a scene object as shared over the network. It carries an id, an owning player and destroy
 * flags, and uses NetworkGameObjects for registration, RPCs and network destruction. An object
 * with no assigned ID takes its predefinedId one frame after Start and registers itself. On
 * destroy, the owner sends the removal on unless a network destroy is already under way.
 */
using UnityEngine;

namespace DaldeRio.Networking
{
    [ExecuteInEditMode]
    public class NetworkGameObject : MonoBehaviour
    {

        public string ID;

        public string predefinedId;

        private NetworkPlayer owner;

        [HideInInspector] public bool destroying;

        [HideInInspector] public bool selfDestroying;

        private bool shouldDestroyOnNetworkCleanup = true;


        public NetworkPlayer Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// With no owner, this returns false, and it logs an error only during a network game.
        /// </summary>
        public bool IsOwner()
        {
            if (owner != null) return owner.IsOurself;

            if (NetworkGameHandler.Instance.gameState != NetworkGameHandler.GameState.None)
            {
                Debug.LogError("Owner is null for " + gameObject.name);
            }

            return false;
        }

        public virtual void Start()
        {
            StartCoroutine(CheckRegister());
        }

        private System.Collections.IEnumerator CheckRegister()
        {
            // Waiting one frame lets an ID assigned right after spawning take precedence over
            // predefinedId.
            yield return null;

            if (string.IsNullOrEmpty(ID) && string.IsNullOrEmpty(predefinedId))
            {
                Debug.Log("Both ids are null, something went wrong on Object:" + gameObject, gameObject);
            }

            if (string.IsNullOrEmpty(ID) && !string.IsNullOrEmpty(predefinedId))
            {
                Debug.Log("Setting predefined id:" + predefinedId);
                ID = predefinedId;
                NetworkGameObjects.RegisterObject(this);
            }
        }

        protected virtual void OnDestroy()
        {
            // destroying marks a removal that came from the network. Only a local destroy by the
            // owner of an object that has an ID is sent on, with no delay.
            if ((!destroying) && (NetworkGameHandler.Instance != null))
            {
                selfDestroying = true;

                if (!string.IsNullOrEmpty(ID))
                {
                    if (IsOwner()) NetworkGameObjects.NetworkDestroy(gameObject, 0.0f);
                }
            }

            // Unregistering happens in every case, as long as NetworkGameObjects exists.
            if (NetworkGameObjects.Instance != null)
                NetworkGameObjects.UnregisterObjectOnDestroy(this);
        }

        #region RPC
        private static int nextId = 1;

        public void RpcCall(string method, params object[] parameters)
        {
            NetworkGameObjects.Instance.SendRPC(ID, method, parameters);
        }

        public void RpcCallUnreliable(string method, params object[] parameters)
        {
            NetworkGameObjects.Instance.SendRPC(ID, false, method, parameters);
        }

        #endregion

        public virtual void OnNetworkAwake()
        {
            // Calls NetworkAwake on every component of this object, with no error if none defines
            // it.
            SendMessage("NetworkAwake", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool ShouldDestroyOnCleanup
        {
            get { return shouldDestroyOnNetworkCleanup; }
            set { shouldDestroyOnNetworkCleanup = value; }
        }
    }
}
