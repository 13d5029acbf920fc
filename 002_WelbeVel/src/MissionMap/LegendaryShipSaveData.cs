/*
 * Save records for legendary ships, plus helpers that load, look up, mark and store them. LoadList
 * reads a JSON list from SecurePlayerPrefs under "LegendaryShips" and links each record back to
 * the Database asset with the same id. It drops records whose id has no asset and adds default
 * records for startup ships that have none. A record stores only an id and progress, because the
 * asset link is not a DataMember. SetDefeat changes a record in memory only; Save must be called
 * to keep the change.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using WelbeVel;
using WelbeVel.Serialize;

namespace MissionMap {

	[System.Serializable]
	[DataContract]
	public class LegendaryShipSaveData {
		/// <summary>
		/// Not serialized; LoadList restores it from the database by matching Id.
		/// </summary>
		public LegendaryShipDataBase LegendaryShipData;

		[DataMember]
		public string Id;

		[DataMember]
		public int LevelAdd;

		[DataMember]
		public bool Defeated;

		[DataMember]
		public bool IsVideoAdRewardsAdded;

		[DataMember]
		public int Season = -1;

		public void SetDefault(LegendaryShipDataBase legendaryShipData) {
			LegendaryShipData = legendaryShipData;
			Id = legendaryShipData.id;
			// Stores the account level at creation; GetLevel adds it to the asset's base level.
			LevelAdd = Account.Instance.Level;
		}
		public virtual ShipType ShipType {
			get {
				return LegendaryShipData.ShipType;
			}

			set {
			}
		}

		public virtual bool CanSpawn () {
			return !Defeated;
		}

		/// <summary>
		/// Example: asset Level 5 and LevelAdd 3 give 8; with no linked asset the result is 0.
		/// </summary>
		public virtual int GetLevel () {
			if(LegendaryShipData != null) {
				return LegendaryShipData.Level + LevelAdd;
			}
			return 0;
		}
		
		public virtual EnemyShipData GetShipData() {
			return new LegendaryEnemyShipData(GetLevel(), ShipType)
			{
				SaveData = this,
				ShipData = LegendaryShipData
			};
		}
	}

	public static class LegendaryShipSaveDataHelper {
		public static LegendaryShipSaveData GetShipSaveData (this List<LegendaryShipSaveData> list, string id)
        {
            // Returns the first record whose id matches, or null when none does.
            return list.Find((a) => {
				return a.Id == id;
			});
		}

		public static void SetDefeat (this List<LegendaryShipSaveData> list, string id, bool value = true)
        {
			var index = list.FindIndex((a) => {
				return a.Id == id;
			});
			// An unknown id changes nothing.
			if(index == -1) {
				return;
			}
			list[index].Defeated = value;
            // For ships that don't spawn at startup, the notification keyed "LegendaryShip" is
            // removed as well.
            if (!list[index].LegendaryShipData.SpawnOnStartUp) {
                NotificationLogUI.RemoveNotification("LegendaryShip");
			}
		}

        public static List<LegendaryShipSaveData> LoadList()
        {
            var legendaryShips = Database.Instance.LegendaryShipData;

            // TypeNameHandling.Auto keeps subclass types such as LegendaryShipEventSaveData
            // through the round trip; a null result falls back to an empty list.
            var legendaryShipsData = SecurePlayerPrefs.GetString("LegendaryShips", string.Empty).JsonDeserializeFromString<List<LegendaryShipSaveData>>(TypeNameHandling.Auto) ?? new List<LegendaryShipSaveData>();
            var legendaryShipsDataRecalc = new List<LegendaryShipSaveData>();

            var change = false;
            // Walking the database keeps its order and leaves out saved records whose id no longer
            // has an asset.
            for (var i = 0; i < legendaryShips.Length; i++) {
                var saveData = legendaryShipsData.Find((a) => {
                    return a.Id == legendaryShips[i].id;
                });
                if(saveData != null) {
                    saveData.LegendaryShipData = legendaryShips[i];
                    legendaryShipsDataRecalc.Add(saveData);
                } else if(legendaryShips[i].SpawnOnStartUp) {
                    legendaryShipsDataRecalc.Add(legendaryShips[i].CreateDefaultSaveData());
                    change = true;
                }
			}

            // Only added defaults trigger a save, so dropped records stay in storage until Save is
            // next called.
            if(change) {
                Save(legendaryShipsDataRecalc);
			}

            return legendaryShipsDataRecalc;
        }

        public static void Save (List<LegendaryShipSaveData> legendaryShip)
        {
            SecurePlayerPrefs.SetString("LegendaryShips", legendaryShip.JsonSerializeToString(TypeNameHandling.Auto));
        }
    }
}
