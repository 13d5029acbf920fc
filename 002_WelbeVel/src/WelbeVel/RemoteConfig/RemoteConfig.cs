/*
 * Keeps named configuration values from Firebase Remote Config and persists them in
 * SecurePlayerPrefs as an XML dictionary of defaults plus a JSON list of key/value records. Load
 * restores both, Start passes the dictionary to Firebase as defaults and begins a fetch, and
 * OnFetched rebuilds key handlers and refreshes the records. Typed getters read records by key,
 * refreshing them from Firebase once Initialized is set. Callers either subscribe with AddFetch or
 * queue CheckKeyEnabled requests, which SendCallbacks replays after each OnFetched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;

using WelbeVel.Cloud;

using WelbeVel.Serialize;

namespace WelbeVel.RemoteConfig
{
	/// <summary>
	/// One key/value record. Cheat has no DataMember attribute, so DataContract-based serialization
	/// leaves it out. When set, it stops GetRemoteConfigData from replacing Value with the Firebase
	/// value.
	/// </summary>
	[System.Serializable]
	[DataContract]
	public class RemoteConfigData
	{
		[DataMember]
		public string Key;
		[DataMember]
		public string Value;

		public bool Cheat;
	}

	public class RemoteConfig : Singleton<RemoteConfig> 
	{
		[SerializeField]
		List<RemoteConfigData> _remoteData = new List<RemoteConfigData>();

		/// <summary>
		/// Defaults handed to Firebase. Load fills it from saved XML or EmptyDefaults, and
		/// OnFetched writes fetched long values into it when saving.
		/// </summary>
		Dictionary<string, object> configData;

		public delegate void FetchCallBack();

		/// <summary>
		/// Rebuilt on each OnFetched call with one handler per key whose long value is above zero.
		/// Each handler invokes the callback with that value only when the requested key matches.
		/// </summary>
		public static event EventManager.GenericDoubleDelegate<string, Action<object>> OnCheckKeyEnabled = null;

		static FetchCallBack _onFetch;

		/// <summary>
		/// EmptyDefaults assigns defaults by position, so the order of these 21 keys must line up
		/// with its 21 Add calls.
		/// </summary>
		public static string[] Keys = new string[]
		{ 
			"houseads",
			"Old_fullscreen_offers_active",
			"interstitial_ads_enabled",
			"fullscreen_offer_cooldown",
			"gdpr",
			"halloween_enabled",
			"blackfriday",
			"cybermonday",
			"christmas",
			"easter",
			"After_a_battle_WON",
			"After_a_battle_LOST",
			"After_3_sessions_STARTUP",
			"HUB_returning_from_worldmap",
			"Zheng_Shi_Offer",
			"ShowSubscriptionOffer",
			"ShowSubscriptionIcon",
			"dynamic_difficulty_modifier",
			"LegendaryShipEvent",
			"LegendaryShipEventSeason",
			"Zheng_Shi_Release"
		};

		public static List<RemoteConfigData> RemoteData
		{ 
			get 
			{
				return Instance._remoteData;
			}
		}

		/// <summary>
		/// Requests made before initialization, one per key; a second request for an already queued
		/// key keeps the first callback. Nothing in this class removes entries, so SendCallbacks
		/// replays them after each OnFetched call.
		/// </summary>
		Dictionary<string, Action<object>> preInitializedRequests = new Dictionary<string, Action<object>> ();

        /// <summary>
        /// Set only when a fetch reports Success; until then, getters return stored values without
        /// reading Firebase.
        /// </summary>
        public static bool Initialized = false;

		/// <summary>
		/// Subscribing Load to cloud data loads makes a restored cloud save reload both stores; the
		/// direct call loads immediately.
		/// </summary>
		protected override void Ini ()
		{
			CloudDatabase.OnDataLoaded += Load;
            Load();
		}

		void Load()
		{
            string remoteConfigData = SecurePlayerPrefs.GetString("RemoteConfigSavedData", string.Empty);

			configData = SerializeToString.XmlDeserializeFromString<Dictionary<string, object>>(remoteConfigData);

            // A null deserialization result falls back to the built-in defaults.
            if (configData == null)
			{ 
    			configData = EmptyDefaults();
			}

			// Keeps the current list, such as Inspector-assigned entries, when the saved JSON
			// yields null.
			_remoteData = SerializeToString.JsonDeserializeFromString<List<RemoteConfigData>> (SecurePlayerPrefs.GetString ("RemoteConfigAllKeys", string.Empty), TypeNameHandling.Auto) ?? _remoteData;

            // These five keys are set to 0 after every load, overriding any saved value, so the
            // defaults handed to Firebase hold 0 for them.
            configData["halloween_enabled"] = 0;
			configData["blackfriday"] = 0;
			configData["cybermonday"] = 0;
			configData["christmas"] = 0;
			configData["Zheng_Shi_Offer"] = 0;
		}

		/// <summary>
		/// Writes the dictionary as XML and the record list as JSON with automatic type names,
		/// matching the formats Load reads back.
		/// </summary>
		static void Save()
		{
			SecurePlayerPrefs.SetString("RemoteConfigSavedData", SerializeToString.XmlSerializeToString(Instance.configData));
			SecurePlayerPrefs.SetString ("RemoteConfigAllKeys", SerializeToString.JsonSerializeToString (Instance._remoteData, TypeNameHandling.Auto));
		}

		void Start () 
		{
            // Ensures SetDefaults receives a filled dictionary even if Ini has not loaded one.
            if (configData == null)
            {
                Load();
            }

			Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(configData);

			var fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();
			// FetchComplete runs through the captured synchronization context. OnFetched is called
			// straight away without saving, so handlers and records first reflect the defaults or
			// previously activated values.
			fetchTask.ContinueWith(FetchComplete, TaskScheduler.FromCurrentSynchronizationContext());
			OnFetched();
		}

		/// <summary>
		/// Pairs each Keys entry by position with a default. Keys[3] gets 600; Keys[2], Keys[4] and
		/// the last key get 1; every other key gets 0.
		/// </summary>
		Dictionary<string, object> EmptyDefaults() 
		{
			Dictionary<string, object> defaults = new Dictionary<string, object>();

			int count = 0;
			// These are the values that are used if we haven't fetched data from the
			// server
			// yet, or if we ask for values that the server doesn't have:
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 1);
			count++;
			defaults.Add(Keys[count], 600);
			count++;
			defaults.Add(Keys[count], 1);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 0);
			count++;
			defaults.Add(Keys[count], 1);
			count++;

			return defaults;
		}

		/// <summary>
		/// Logs the task outcome, then acts on the fetch status. Only Success activates the fetched
		/// values, reruns OnFetched with saving and marks the config initialized; failure and
		/// pending only log.
		/// </summary>
		void FetchComplete(Task fetchTask) 
		{
		  if (fetchTask.IsCanceled) {
		    UnityEngine.Debug.Log("Remote Config: Fetch canceled.");
		  } else if (fetchTask.IsFaulted) {
		    UnityEngine.Debug.Log("Remote Config: Fetch encountered an error.");
		  } else if (fetchTask.IsCompleted) {
		    UnityEngine.Debug.Log("Remote Config: Fetch completed successfully!");
		  }

		  var info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;

		  switch (info.LastFetchStatus) {
		    case Firebase.RemoteConfig.LastFetchStatus.Success:
		        Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
		        UnityEngine.Debug.Log("Remote Config: Remote data loaded and ready");
		        OnFetched(true);
                InitializeComplete ();
		      break;
		    case Firebase.RemoteConfig.LastFetchStatus.Failure:
		      switch (info.LastFetchFailureReason) {
		        case Firebase.RemoteConfig.FetchFailureReason.Error:
		                UnityEngine.Debug.Log("Remote Config: Fetch failed for unknown reason");
		          break;
		        case Firebase.RemoteConfig.FetchFailureReason.Throttled:
		                UnityEngine.Debug.Log(String.Format("Remote Config: Fetch throttled until {0}", info.ThrottledEndTime));
		          break;
		      }
		      break;
		    case Firebase.RemoteConfig.LastFetchStatus.Pending:
		            UnityEngine.Debug.Log("Remote Config: Latest Fetch call still pending.");
		      break;
		  }
		}

		void OnFetched(bool save = false)
		{
		  int count = Keys.Length;

		  // Clearing the event first keeps repeated fetches from stacking duplicate handlers for
		  // the same key.
		  OnCheckKeyEnabled = null;

		  for (int i = 0; i < count; i++) 
		  {
              // Any exception while reading one key is swallowed, so only that key is skipped and
              // the loop continues.
              try
              {
                var configValue = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(Keys[i]);

                var vv = configValue.StringValue;

                // The index and value are copied so each lambda checks its own key instead of the
                // loop variable.
                int tempI = i;

                var tempData = configValue.LongValue;

                // For example, a key at 600 answers requests with 600, while a key at 0 never
                // invokes the callback.
                if (tempData > 0) {
                OnCheckKeyEnabled += (string key, Action<object> callback) => 
                  { 
                    if (key == Keys [tempI]) 
                      callback.Invoke (tempData); 
                  };

                UnityEngine.Debug.Log("~Remote config~ registering: " + Keys [i]);
                }
                else {
				UnityEngine.Debug.Log("~Remote config~ not registering: " + Keys [i]);
                }

				if (save)
					configData [Keys [i]] = configValue.LongValue;
              
                }
                catch
			  {
			  }
		  }

		  // Syncs the record list with Firebase string values, forcing a save when a value changes
		  // or a key is new.
		  for (int i = 0; i < Keys.Length; i++) 
		  {
		  		string key = Keys [i];
				RemoteConfigData data = _remoteData.Find (a => a.Key == key);
		        
                if (data != null)
                {
	        		string val = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue (key).StringValue;
					if (val != data.Value)
						save = true;

	                data.Value = val;
	            }
				else
				{
					data = new RemoteConfigData()
					{
						Value = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue (key).StringValue,
						Key = key
					};

					_remoteData.Add (data);
					save = true;
				}
		  }

          if (save)
			Save();

		  // Runs on every call, including the unsaved one from Start.
		  SendCallbacks ();

		}

		void InitializeComplete()
		{
			Initialized = true;
			SendCallbacks ();
		}

		void SendCallbacks()
		{
			// Each queued request goes back through CheckKeyEnabled; once Initialized is true, it
			// is not queued again.
			foreach (var currentRequest in preInitializedRequests) 
			{
				CheckKeyEnabled (currentRequest.Key, currentRequest.Value);
			}

			if (_onFetch != null)
				_onFetch ();
		}

		/// <summary>
		/// Finds or creates the record for key, and a newly created record starts with defaultValue
		/// and triggers a save. Once Initialized is set, a record not flagged Cheat is refreshed
		/// from Firebase, and it is saved only when the string differs.
		/// </summary>
		static RemoteConfigData GetRemoteConfigData(string key, string defaultValue)
		{
			RemoteConfigData returnData = Instance._remoteData.Find (a => a.Key == key);

			bool save = false;

			if (returnData == null) 
			{
				returnData = new RemoteConfigData ();
				returnData.Value = defaultValue;
				returnData.Key = key;
				save = true;
			}

		    if (Initialized && !returnData.Cheat)
		    {
		        string val = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).StringValue;
		        if (val != returnData.Value)
		            save = true;

		        returnData.Value = val;
		    }

			if (save)
				Save ();

			return returnData;
		}

		/// <summary>
		/// Before initialization the request is queued once per key for later replay. It is also
		/// passed at once to the current handlers, which invoke the callback only for a registered
		/// key.
		/// </summary>
		public static void CheckKeyEnabled(string key, Action<object> callback)
		{
			if (!Initialized && !Instance.preInitializedRequests.ContainsKey (key)) 
				Instance.preInitializedRequests.Add (key, callback);
			
			if (OnCheckKeyEnabled != null)
				OnCheckKeyEnabled (key, callback);
		}

		/// <summary>
		/// When already initialized, the callback runs immediately and is also kept for later
		/// fetches.
		/// </summary>
		public static void AddFetch(FetchCallBack onFetch)
		{
			if (Initialized)
				onFetch ();	
			
			_onFetch += onFetch;
		}

		public static void RemoveFetch(FetchCallBack onFetch)
		{
			_onFetch -= onFetch;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return GetRemoteConfigData(key, defaultValue).Value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float effectiveValue = defaultValue;

			// The default goes through ToString, so a key with no record parses back to
			// defaultValue; unparsable stored text also returns defaultValue.
			if (float.TryParse (GetRemoteConfigData(key, defaultValue.ToString()).Value, out effectiveValue))
				return effectiveValue;

			return defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int effectiveValue = defaultValue;

			if (int.TryParse (GetRemoteConfigData(key, defaultValue.ToString()).Value, out effectiveValue))
				return effectiveValue;

			return defaultValue;
		}

		/// <summary>
		/// Accepts "true" or "false" first, then an integer where only 1 means true: "1" gives true
		/// and "2" gives false. A new key stores bool.ToString output.
		/// </summary>
		public static bool GetBool(string key, bool defaultValue = false)
		{
			string val = GetRemoteConfigData(key, defaultValue.ToString()).Value;
			bool effectiveValue = defaultValue;
			int defaultInt = (defaultValue ? 1 : 0);

			if (bool.TryParse (val, out effectiveValue))
				return effectiveValue;
			else if (int.TryParse (val, out defaultInt))
				return defaultInt == 1;
			else
				return defaultValue;
		}

		public static long GetLong(string key, long defaultValue = 0)
		{
			long effectiveValue = defaultValue;

			if (long.TryParse (GetRemoteConfigData(key, defaultValue.ToString()).Value, out effectiveValue))
				return effectiveValue;

			return defaultValue;
		}

		/// <summary>
		/// Overrides a key locally. A long-parsable value goes into the defaults dictionary, and
		/// the record takes the value and the Cheat flag so getters keep it; other values change
		/// only the record. Fetch subscribers are notified, and nothing is saved here.
		/// </summary>
		public static void SetKeyCheat (string id, string value)
		{
			Dictionary<string, object> currentDictionary = Instance.configData ?? new Dictionary<string, object>();

			object outvalue = null;

			if (currentDictionary.TryGetValue (id, out outvalue))
			{
				long multiplier = 0;
				if (long.TryParse (value, out multiplier))
					currentDictionary[id] = multiplier;
			}
			else
			{
				
				long multiplier = 0;
				if (long.TryParse (value, out multiplier))
					currentDictionary.Add (id, multiplier);
			}

			List<RemoteConfigData> remoteCheatData = Instance._remoteData ?? new List<RemoteConfigData> ();

			RemoteConfigData currentData = remoteCheatData.Find (a => a.Key == id);

			if (currentData != null)
			{
				currentData.Value = value;
				currentData.Cheat = true;
			}
			else 
			{
				currentData = new RemoteConfigData ();
				currentData.Key = id;
				currentData.Value = value;
				currentData.Cheat = true;
				remoteCheatData.Add (currentData);
			}

			if (_onFetch != null)
				_onFetch ();
		}
	}
}
