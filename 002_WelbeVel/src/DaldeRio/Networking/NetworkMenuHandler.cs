/*
 * Gives UI code matchmaking actions that first require Social.localUser authentication. The
 * processing flag stops a second quick game or inbox request from starting until
 * NetworkGameHandler reports a state change that clears it. The virtual hooks let subclasses
 * change login and state handling.
 */
using UnityEngine;
using DaldeRio.Networking;
using WelbeVel;

namespace DaldeRio.Networking
{
    public class NetworkMenuHandler : MonoBehaviour
    {
        /// <summary>
        /// Set by both StartMatchMaking overloads and by StartInbox. CancelMatchMaking and
        /// StartInvite neither check nor set it.
        /// </summary>
        private bool processing;

        protected virtual void OnEnable()
        {
            // Subscribed only while enabled, so a state change that arrives while the component is
            // disabled is missed and processing can stay true.
            NetworkGameHandler.OnStateChanged += OnNetworkGameStateChanged;
        }
        protected virtual void OnDisable()
        {
            NetworkGameHandler.OnStateChanged -= OnNetworkGameStateChanged;
        }

        protected virtual void OnNetworkGameStateChanged(NetworkGameHandler.GameState state)
        {
            switch (state)
            {
                // SettingUp leaves the flag set. Every other listed state clears it, which allows
                // a new request.
                case NetworkGameHandler.GameState.SettingUp:
                    break;
                case NetworkGameHandler.GameState.Spectator:
                    processing = false;
                    break;
                case NetworkGameHandler.GameState.Playing:
                    processing = false;
                    break;
                case NetworkGameHandler.GameState.Finished:
                    processing = false;
                    break;
                case NetworkGameHandler.GameState.SetupFailed:
                    processing = false;
                    break;
                case NetworkGameHandler.GameState.Aborted:
                    processing = false;
                    break;
            }
        }
        protected virtual bool Login()
        {
            // Returns the status from before authentication starts, and the callback discards the
            // result. A first call while signed out therefore returns false, and the action must
            // be retried once sign-in completes.
            bool _return = Social.localUser.authenticated;
            if (!_return)
            {
                Debug.Log("LOG IN AT NETWORKMENUHANDLER");
                Social.localUser.Authenticate((state) => { return; });
            }
            return _return;
        }


        /// <summary>
        /// An easier method to create a quick game with all parameters setup
        /// </summary>
        /// <param name="maxOponents"></param>
        /// <param name="skillLevel"></param>
        /// <param name="variant"></param>
        public void StartMatchMaking(uint maxOponents, uint skillLevel, uint variant = 0)
        {
            if (processing) return;
            processing = true;
            if (Login())
            {
                NetworkGameHandler.Instance.CreateQuickGame(maxOponents, skillLevel, variant);
            }
            else processing = false;
        }
        public void StartMatchMaking(string match, uint skillLevel)
        {
            if (processing) return;
            processing = true;
            if (Login())
            {
                NetworkGameHandler.Instance.CreateQuickGame(match, skillLevel);
            }
            else processing = false;
        }


        public void CancelMatchMaking()
        {
            if (Login())
            {
                NetworkGameHandler.Instance.CleanUp();
            }
        }

        public void StartInvite(uint maxOponents)
        {
            if (Login())
            {
                NetworkGameHandler.Instance.CreateWithInvitationScreen(maxOponents);
            }
        }
        public void StartInbox()
        {
            // Login runs before the processing check, so a signed-out user triggers authentication
            // even while a request is pending.
            if (!Login() || processing) return;
            processing = true;
            NetworkGameHandler.Instance.AcceptFromInbox();
        }

        public void SignOut()
        {
            NetworkGameHandler.Instance.CleanUp();
        }

        /// <summary>
        /// Empty by default so that subclasses can react to status text.
        /// </summary>
        protected virtual void OnStatusUpdated(string status) { }
    }
}
