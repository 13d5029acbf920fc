/*
 * Singleton that holds the player's selected ship. After each successful authentication it reads
 * the selected ship index from the account details, maps it to a ship ID through the database, and
 * clears the cached ship data so the property reloads it. It then raises OnChanged.
 */
using GameSparks.Api.Requests;
using DaldeRio.Networking;
using UnityEngine;

namespace WelbeVel.NetworkHub
{
    public class NetworkAccount : Singleton<NetworkAccount>
    {
        public System.Action OnChanged;

        public PlayerShipData _PlayerShipData;
        public string CurrentShipId = "El_Gigante";
        public int CurrentShip = -1;

        public PlayerShipData CurrentPlayerShipData
        {
            get
            {
                // The data is fetched lazily by CurrentShipId and stays cached until it is cleared
                // or set.
                if(_PlayerShipData == null)
                {
                    _PlayerShipData = Database.Instance.GetShipData(CurrentShipId);
                }
                return _PlayerShipData;
            }
            set
            {
                _PlayerShipData = value;
            }
        }

        protected override void Ini()
        {
            NetworkEvents.OnAuthenticated += NetworkEvents_OnAuthenticated;
        }

        private void NetworkEvents_OnAuthenticated(AuthType type, bool isSuccess)
        {
            if (isSuccess)
            {
                new AccountDetailsRequest().Send((response) =>
                {
                    GameSparks.Core.GSData data = response.ScriptData;
                    // A missing value becomes index 0, the first ship in the database. An index
                    // outside the list throws.
                    CurrentShip = data.GetInt("SelectedShip").GetValueOrDefault();
                    CurrentShipId = Database.Instance.Ships[CurrentShip].ID;
                    // Clearing the cache makes the next read load the newly selected ship.
                    _PlayerShipData = null;

                    if(OnChanged != null)
                    {
                        OnChanged();
                    }
                });
            }
        }
    }
}
