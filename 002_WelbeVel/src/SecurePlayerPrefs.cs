/*
 * Keeps the game's key-value save data in a local binary file and mirrors every write to
 * CloudDatabase. Reads pass the local value to the cloud getter as its default. Load reads or
 * rebuilds the local SaveData while CloudDatabase loads in parallel. DatasLoaded then reconciles
 * the two by seconds played: a larger local count is pushed to the cloud; otherwise the cloud
 * count is adopted and recorded offline purchases are replayed. Social ID and device identifier
 * checks wipe the local file when it belongs to another account or device, and Init subscribes
 * this class to the cloud load and logout events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using WelbeVel.IAP;
using WelbeVel.Utility;
using WelbeVel.Serialize;
using WelbeVel.SocialPlatforms;
using WelbeVel.Cloud;
using WelbeVel;

public static class SecurePlayerPrefs
{
	/// <summary>
	/// Raised by DeleteAll after local and cloud data are cleared, before OnDataLoaded.
	/// </summary>
	public static Action OnDeleteAllSaveData = null;

	/// <summary>
	/// Backing field for saveData; stays null until the first read of saveData triggers Load.
	/// </summary>
	private static SaveData sd;
	/// <summary>
	/// loading is set while Load reads the file, so a second Load call made meanwhile returns
	/// before touching the file.
	/// </summary>
	private static bool saving, loading;
	/// <summary>
	/// Directory of the single save file; every read and write appends the same file name to it.
	/// </summary>
	const string EXTERNAL_DATA_PATH = "/mnt/sdcard/Android/data/com.example.shipsofbattleageofpirates/files";
	static DateTime beginTime;

	[Serializable]
	public class SaveData : ISerializable
	{
		/// <summary>
		/// -1 means no play time recorded. In DatasLoaded a cloud count of 0 is not smaller than
		/// -1, so the cloud count is adopted.
		/// </summary>
		public double TimePlayed = -1;
		/// <summary>
		/// Empty means the file is unclaimed; OnSocialLogin treats empty as matching any user.
		/// </summary>
		public string SocialID = string.Empty;

		[OptionalFieldAttribute(VersionAdded = 1)]
		public Dictionary<string, int> IntValues = new Dictionary<string, int>();
		[OptionalFieldAttribute(VersionAdded = 1)]
		public Dictionary<string, float> FloatValues = new Dictionary<string, float>();
		[OptionalFieldAttribute(VersionAdded = 1)]
		public Dictionary<string, string> StringValues = new Dictionary<string, string>();
		[OptionalFieldAttribute(VersionAdded = 2)]
		public Dictionary<string, long> LongValues = new Dictionary<string, long>();
		[OptionalFieldAttribute(VersionAdded = 2)]
		public Dictionary<string, object> ObjectValues = new Dictionary<string, object>();
		[OptionalFieldAttribute(VersionAdded = 3)]
		public List<string> OfflinePurchases = new List<string>();

		public SaveData()
		{
		}

		/// <summary>
		/// Deserialization constructor called by BinaryFormatter; SerializeHelper fills this
		/// instance from info.
		/// </summary>
		public SaveData(SerializationInfo info, StreamingContext context)
		{
			SerializeHelper.DeserializeObject(info, this);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializeHelper.SerializeObject(info, this);
		}
	}

	/// <summary>
	/// The local save file sits on shared storage: reading it brings back only the types SaveData
	/// writes.
	/// </summary>
	sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Exact types the formatter may bind. The string comparer entry is there because a
		/// serialized Dictionary also carries its equality comparer.
		/// </summary>
		static readonly HashSet<Type> allowed = new HashSet<Type>
		{
			typeof(SaveData), typeof(List<string>), Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]"),
			typeof(Dictionary<string, int>), typeof(Dictionary<string, float>), typeof(Dictionary<string, string>),
			typeof(Dictionary<string, long>), typeof(Dictionary<string, object>),
			typeof(KeyValuePair<string, int>), typeof(KeyValuePair<string, float>), typeof(KeyValuePair<string, string>),
			typeof(KeyValuePair<string, long>)
		};

		/// <summary>
		/// Resolves by type name alone and ignores assemblyName. An unknown or unlisted type throws
		/// SerializationException, which Load's catch turns into a fresh SaveData.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName);
			if (type == null || !allowed.Contains(type))
				throw new SerializationException("Type not allowed in save data: " + typeName);
			return type;
		}
	}

	/// <summary>
	/// Reading this property loads the file lazily, but it can still return null after logging an
	/// error, so callers check for null.
	/// </summary>
	private static SaveData saveData
	{
		get
		{
			if (sd == null)
			{
				Load();
			}
			if (sd == null)
			{
				Debug.LogError("Something went horribly wrong when loading save data");
			}
			return sd;
		}
		set
		{
			sd = value;
		}
	}


	/// <summary>
	/// Raised after reconciliation, on each cloud load event, after a device-mismatch wipe, and
	/// from DeleteAll.
	/// </summary>
	public static System.Action OnDataLoaded;


	public static void Init()
	{
		beginTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		CloudDatabase.OnDataLoaded += CloudDataLoaded;
		// Both handlers sit on the same event. CloudDataLoaded reconciles and raises OnDataLoaded,
		// then CloudDataReloaded raises it again, so subscribers hear from one cloud load twice.
		CloudDatabase.OnDataLoaded += CloudDataReloaded;
		SocialManager.OnLogOut += LogOut;
	}
	public static void Save()
	{
		// Does nothing while a cloud save is running. The local file is written only in the cloud
		// save's callback, whatever its bool result.
		if (CloudDatabase.IsSaving) { return; }
		CloudDatabase.Save(delegate (bool value)
		{
			LocalSave();
		});
	}

	private static void LocalSave()
	{
		// Stamps the play time and owner ID before writing so the next load and reconciliation can
		// compare them.
		saveData.TimePlayed = CloudDatabase.GetTimePlayedInSeconds();
		if (Social.localUser.authenticated)
		{
			saveData.SocialID = Social.localUser.id;
		}

		FileStream file = null;
		try
		{
			BinaryFormatter bf = new BinaryFormatter();
			// Simple style writes assembly names without versions, which fits the binder that
			// binds by type name only.
			bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

			// FileMode.Create truncates the existing file. If Serialize then fails, the partial
			// file makes the next Load fall back to a fresh SaveData.
			file = new FileStream(EXTERNAL_DATA_PATH + "/nuclearlaunchcodes.sav", FileMode.Create);
			bf.Serialize(file, saveData);
			file.Close();
		}
		catch (Exception e)
		{
			Debug.Log("SAVE DATA ERROR: " + e);
		}
		finally
		{
			if (file != null)
				file.Close();
		}
	}

	/// <summary>
	/// Created anew by each Load with a count of 2, with DatasLoaded as its OnAllReady; DatasLoaded
	/// sets it back to null.
	/// </summary>
	static CrossOff loadedDataIsReady;
	public static void Load(bool forceLoad = false)
	{
		Debug.Log("Database Load called from SecurePlayerPrefs");
		// The cloud load starts before the local read; its completion arrives through
		// CloudDatabase.OnDataLoaded.
		CloudDatabase.Load();

		loadedDataIsReady = new CrossOff(2);

		loadedDataIsReady.OnAllReady = DatasLoaded;

		if (loading) { return; }
		// Without forceLoad, save data already in memory is kept and only the ready mark below is
		// set.
		if (forceLoad || sd == null)
		{
			loading = true;
			FileStream file = null;
			try
			{
				if (File.Exists(EXTERNAL_DATA_PATH + "/nuclearlaunchcodes.sav"))
				{
					BinaryFormatter bf = new BinaryFormatter();
					bf.Binder = new SaveDataBinder();
					file = new FileStream(EXTERNAL_DATA_PATH + "/nuclearlaunchcodes.sav", FileMode.Open);
					saveData = bf.Deserialize(file) as SaveData;
					Debug.Log("Loading local save file");
					Debug.Log("User authenticated: " + Social.localUser.authenticated);
					Debug.Log("User id: " + Social.localUser.id);
					Debug.Log("save file id: " + saveData.SocialID);
					// A file claimed by a different signed-in account is discarded: a fresh
					// SaveData is written over the same stream after truncating it to zero length.
					if (Social.localUser.authenticated && !string.IsNullOrEmpty(saveData.SocialID) && Social.localUser.id != saveData.SocialID)
					{
						Debug.Log("Mismatching social IDs detecting when loading local save!");
						saveData = new SaveData();
						file.SetLength(0);
						bf.Serialize(file, saveData);
					}
					file.Close();
				}
				else
				{
					// No file yet: start empty and claim it for the current user if one is signed
					// in.
					saveData = new SaveData();
					Debug.Log("Local load failed, setting social ID");
					if (Social.localUser.authenticated)
					{
						saveData.SocialID = Social.localUser.id;
					}
				}
			}
			catch (Exception e)
			{
				// Any read error, including a type refused by the binder, falls back to an empty
				// SaveData.
				Debug.Log("LOAD SAVE DATA ERROR: " + e);
				saveData = new SaveData();
				if (Social.localUser.authenticated)
				{
					saveData.SocialID = Social.localUser.id;
				}
			}
			finally
			{
				if (file != null)
					file.Close();
			}
		}

		Debug.Log("=================== On Local Data Loaded ====================");
		loading = false;
		// Marks the local side ready even when nothing was read from disk.
		loadedDataIsReady.Ready(1);
	}

	public static bool IsLoaded
	{
		// False before the first Load has created the tracker.
		get { if (loadedDataIsReady != null) { return loadedDataIsReady.IsReady; } return false; }
	}

	static void CloudDataLoaded()
	{
		DatasLoaded();
	}
	static void CloudDataReloaded()
	{
		if (OnDataLoaded != null)
			OnDataLoaded();
	}
	/// <summary>
	/// Reconciles local and cloud data. Example: local 500 s against cloud 300 s pushes every local
	/// value to the cloud; local 300 s against cloud 500 s sets local TimePlayed to 500 and replays
	/// offline purchases.
	/// </summary>
	static void DatasLoaded()
	{
		if (loadedDataIsReady != null)
		{
			loadedDataIsReady = null;
		}

		double localPlayTime = saveData.TimePlayed;
		double cloudTimePlayed = CloudDatabase.GetTimePlayedInSeconds();
		Debug.Log("Local time played: " + localPlayTime);
		Debug.Log("Cloud time played: " + cloudTimePlayed);
		bool OnOfflinePurchaseDetected = false;
		// OnSocialLogin is only called when signed in, and it can wipe the local file on a
		// mismatch; HasLoaded is checked only after the IDs agree.
		if (Social.localUser.authenticated && OnSocialLogin() && CloudDatabase.Instance.HasLoaded)
		{
			if (localPlayTime > cloudTimePlayed)
			{
				SaveLocalDataToCloud();
			}
			else
			{
				//readjust for possible small errors.
				saveData.TimePlayed = cloudTimePlayed;
				if (saveData.OfflinePurchases.Count > 0)
				{
					OnOfflinePurchaseDetected = true;
				}
			}
		}

		if (OnDataLoaded != null)
		{
			OnDataLoaded();
		}

		// Purchases are replayed after OnDataLoaded subscribers have run.
		if (OnOfflinePurchaseDetected)
		{
			RestoreOfflinePurchases();
		}
	}

	/// <summary>
	/// Replays each recorded product ID through IAPManager and skips IDs it cannot find. The list
	/// is then cleared and the account saved, so each recorded purchase is replayed once.
	/// </summary>
	static void RestoreOfflinePurchases()
	{
		Debug.Log("Unsaved purchases detected!");
		var count = saveData.OfflinePurchases.Count;
		for (int i = 0; i < count; i++)
		{
			var id = saveData.OfflinePurchases[i];
			var product = IAPManager.Instance.GetProduct(id);
			Debug.Log("Fetching product with id: " + id);
			if (product != null)
			{
				product.OnProductPurchase();
			}
		}
		saveData.OfflinePurchases.Clear();
		Account.Instance.Save();
	}

	/// <summary>
	/// Copies every local dictionary except OfflinePurchases into the cloud, then the play time,
	/// then saves the cloud.
	/// </summary>
	static void SaveLocalDataToCloud()
	{
		Debug.Log("Saving local to Cloud!");
		foreach (var v in saveData.IntValues)
		{
			CloudDatabase.SetInt(v.Key, v.Value);
		}

		foreach (var v in saveData.FloatValues)
		{
			CloudDatabase.SetFloat(v.Key, v.Value);
		}

		foreach (var v in saveData.StringValues)
		{
			CloudDatabase.SetString(v.Key, v.Value);
		}

		foreach (var v in saveData.LongValues)
		{
			CloudDatabase.SetLong(v.Key, v.Value);
		}

		foreach (var v in saveData.ObjectValues)
		{
			CloudDatabase.SetObject(v.Key, v.Value);
		}

		CloudDatabase.SetTimePlayed(saveData.TimePlayed);
		CloudDatabase.Save();
	}

	/// <summary>
	/// Asks the cloud to switch to the named save; its callback copies the cloud values into local
	/// data.
	/// </summary>
	public static void OverrideCurrentSaveData(string name, Action<bool> dataLoaded = null)
	{
		CloudDatabase.OverrideCurrentSaveData(name, delegate (bool value)
		{
			OverrideLocalSave(value, dataLoaded);
		});
	}
	static void OverrideLocalSave(bool success, Action<bool> dataLoaded = null)
	{
		// Reading saveData here can itself trigger a Load when nothing is in memory.
		if (success && saveData != null)
		{
			Debug.Log("Overriding local save!");
			var savedata = CloudDatabase.GetSaveData();

			// Pending offline purchases are replayed before cloud values overwrite the local ones.
			if (saveData.OfflinePurchases.Count > 0)
			{
				RestoreOfflinePurchases();
			}

			var count = savedata.Savedata.Count;
			foreach (var value in savedata.Savedata)
			{
				// Only Object, Float, Int and String entries are copied; entries of any other type
				// keep their local values.
				switch (value.Value.DataType)
				{
					case DataType.ByteArray:
						break;
					case DataType.Object:
						SetObjectLocal(value.Key, CloudDatabase.GetObject(value.Key));
						break;
					case DataType.Float:
						SetFloatLocal(value.Key, CloudDatabase.GetFloat(value.Key, 0));
						break;
					case DataType.Int:
						SetIntLocal(value.Key, CloudDatabase.GetInt(value.Key, 0));
						break;
					case DataType.String:
						SetStringLocal(value.Key, CloudDatabase.GetString(value.Key, string.Empty));
						break;
					case DataType.Boolean:
						break;
				}
			}
			saveData.SocialID = Social.localUser.id;
		}
		else
		{
			// On cloud failure the local file is wiped, reclaimed for the signed-in user and the
			// scene reloaded.
			Debug.Log("Cloud data has not been loaded, whiping local save");
			DeleteLocal();

			if (Social.localUser.authenticated)
			{
				saveData.SocialID = Social.localUser.id;
			}
			
			LoadInScenes.Instance.LoadCurrentScene();
		}
		// Receives the cloud success flag from either branch.
		if (dataLoaded != null){ dataLoaded(success); }
	}
	public static void ForceSetSocialID()
	{
		Debug.Log("Force set social ID");
		// Claims the data for the current user even when not signed in; the file keeps the old ID
		// until LocalSave runs.
		saveData.SocialID = Social.localUser.id;
	}

	public static SaveData GetSaveData()
	{
		return saveData;
	}

	public static bool OnSocialLogin()
	{
		Debug.Log("saveData socialID is: " + saveData.SocialID);
		Debug.Log("current socialID is: " + Social.localUser.id);
		// True when the file is unclaimed or owned by the current user. Example: stored "A" and
		// current "B" wipes the local file and returns false.
		var socialIDsMatched = string.IsNullOrEmpty(saveData.SocialID) || saveData.SocialID == Social.localUser.id;

		//whipe your save data if one drive gets mashed, causing the data to be lost, but the user to still be signed in....
		if (!socialIDsMatched)
		{
			Debug.Log("Social ID mismatch, whiping local save");
			DeleteLocal();
		}
		return socialIDsMatched;
	}
	static void LogOut()
	{
		Debug.Log("On log out, Cloud data has loaded: " + CloudDatabase.Instance.HasLoaded);
		// Wipes only once cloud data has loaded and its main device identifier differs from
		// vg_interstitial.UniqueIdentifier. It then clears the cloud's current data, writes an
		// empty local file, reloads the scene and notifies listeners.
		if (CloudDatabase.Instance.HasLoaded)
		{
			var mainIdentifier = CloudDatabase.Instance.GetMainDeviceIdentifier;
			Debug.Log("Main Identifier is: " + mainIdentifier);
			Debug.Log("Device Identifier is: " + vg_interstitial.UniqueIdentifier);

			//wipe the local save, because the device identifiers don't match
			if (mainIdentifier != vg_interstitial.UniqueIdentifier)
			{
				Debug.Log("Device ID does not match main identifier, whiping local save");
				saveData = new SaveData();
				if (Social.localUser.authenticated)
				{
					saveData.SocialID = Social.localUser.id;
				}
				CloudDatabase.ClearCurrentData();
				LocalSave();
				LoadInScenes.Instance.LoadCurrentScene();
				if (OnDataLoaded != null)
					OnDataLoaded();
			}
		}
	}

	/// <summary>
	/// The local value, or defaultValue if the key is absent, becomes the cloud getter's default.
	/// Example: local 2.5 calls CloudDatabase.GetFloat(key, 2.5).
	/// </summary>
	public static float GetFloat(string key, float defaultValue = 0f)
	{
		float value = defaultValue;

		if (saveData != null)
		{
			// Replaces a null dictionary, as deserialized from a file without that field, before
			// the lookup.
			saveData.FloatValues = saveData.FloatValues ?? new Dictionary<string, float>();
			if (saveData.FloatValues == null || saveData.FloatValues.TryGetValue(key, out value) == false)
			{
				value = defaultValue;
			}
		}

		return CloudDatabase.GetFloat(key, value);
	}

	public static object GetObject(string key)
	{
		object value = null;

		if (saveData != null)
		{
			saveData.ObjectValues = saveData.ObjectValues ?? new Dictionary<string, object>();

			if (saveData.ObjectValues == null || saveData.ObjectValues.TryGetValue(key, out value) == false)
			{
				value = null;
			}
		}

		// A non-null cloud object takes precedence over the local one.
		return CloudDatabase.GetObject(key) ?? value;
	}

	public static T GetObject<T>(string key) where T : class
	{
		// Returns null when the stored object is not a T.
		return GetObject(key) as T;
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		int value = defaultValue;

		if (saveData != null)
		{
			saveData.IntValues = saveData.IntValues ?? new Dictionary<string, int>();
			if (saveData.IntValues == null || saveData.IntValues.TryGetValue(key, out value) == false)
			{
				value = defaultValue;
			}
		}

		return CloudDatabase.GetInt(key, value);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		string value = defaultValue;

		if (saveData != null)
		{
			saveData.StringValues = saveData.StringValues ?? new Dictionary<string, string>();

			if (saveData.StringValues == null || saveData.StringValues.TryGetValue(key, out value) == false)
			{
				value = defaultValue;
			}
		}

		return CloudDatabase.GetString(key, value);
	}

	public static void SetFloat(string key, float value)
	{
		// Writes to memory and then to the cloud; the local file is only written by a later Save.
		SetFloatLocal(key, value);
		CloudDatabase.SetFloat(key, value);
	}

	public static void SetObject(string key, object value)
	{
		SetObjectLocal(key, value);
		CloudDatabase.SetObject(key, value);
	}

	public static void SetLong(string key, long value)
	{
		SetLongLocal(key, value);
		CloudDatabase.SetLong(key, value);
	}

	public static void SetInt(string key, int value)
	{
		SetIntLocal(key, value);
		CloudDatabase.SetInt(key, value);
	}

	public static void SetString(string key, string value)
	{
		SetStringLocal(key, value);
		CloudDatabase.SetString(key, value);
	}

	public static void SetFloatLocal(string key, float value)
	{
		// A null saveData drops the value without error.
		if (saveData != null)
		{
			saveData.FloatValues = saveData.FloatValues ?? new Dictionary<string, float>();
			float v;
			if (saveData.FloatValues.TryGetValue(key, out v))
			{
				saveData.FloatValues[key] = value;
			}
			else
			{
				saveData.FloatValues.Add(key, value);
			}
		}
	}

	public static void SetObjectLocal(string key, object value)
	{
		if (saveData != null)
		{
			if (saveData.ObjectValues.ContainsKey(key))
			{
				saveData.ObjectValues[key] = value;
			}
			else
			{
				saveData.ObjectValues.Add(key, value);
			}
		}
	}

	public static void SetLongLocal(string key, long value)
	{
		if (saveData != null)
		{
			saveData.LongValues = saveData.LongValues ?? new Dictionary<string, long>();
			if (saveData.LongValues.ContainsKey(key))
			{
				saveData.LongValues[key] = value;
			}
			else
			{
				saveData.LongValues.Add(key, value);
			}
		}
	}

	public static void SetIntLocal(string key, int value)
	{
		if (saveData != null)
		{
			saveData.IntValues = saveData.IntValues ?? new Dictionary<string, int>();
			int v;
			if (saveData.IntValues.TryGetValue(key, out v))
			{
				saveData.IntValues[key] = value;
			}
			else
			{
				saveData.IntValues.Add(key, value);
			}
		}
	}

	public static void SetStringLocal(string key, string value)
	{
		if (saveData != null)
		{
			saveData.StringValues = saveData.StringValues ?? new Dictionary<string, string>();
			string v;
			if (saveData.StringValues.TryGetValue(key, out v))
			{
				saveData.StringValues[key] = value;
			}
			else
			{
				saveData.StringValues.Add(key, value);
			}
		}
	}

	/// <summary>
	/// cache a purchase event in case it occurs offline, will be read from when the user is online.
	/// </summary>
	/// <param name="ID"></param>
	public static void SetPurchase(string ID)
	{
		// Signed-in users are not recorded. Otherwise the ID is kept in memory for
		// RestoreOfflinePurchases on a later reconciliation.
		if (Social.localUser.authenticated) { return; }
		if (saveData != null)
		{
			saveData.OfflinePurchases.Add(ID);
		}
		Debug.Log("Cloud Saving offline, logging purchase event: " + ID);
	}

	public static void DeleteKey(string key)
	{
		// Removes the key from the int, float and string dictionaries only; long and object
		// entries remain locally.
		if (saveData != null)
		{
			saveData.IntValues.Remove(key);
			saveData.FloatValues.Remove(key);
			saveData.StringValues.Remove(key);
		}
		CloudDatabase.DeleteKey(key);
	}

	public static void DeleteLocal()
	{
		// Clears memory, including SocialID, so the next ownership check sees the file as
		// unclaimed; a separate empty instance is written to disk.
		saveData = new SaveData();
		FileStream file = null;
		try
		{
			var bf = new BinaryFormatter();
			bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			file = new FileStream(EXTERNAL_DATA_PATH + "/nuclearlaunchcodes.sav", FileMode.Create);

			bf.Serialize(file, new SaveData());
			file.Close();
		}
		catch (Exception e)
		{
			Debug.Log("Delete SAVE DATA ERROR: " + e);
		}
		finally
		{
			if (file != null)
				file.Close();
		}
	}

	public static void DeleteAll()
	{
		// Local data is cleared first, then the cloud; the events are raised after both.
		DeleteLocal();
		CloudDatabase.DeleteGameData();
		if (OnDeleteAllSaveData != null)
			OnDeleteAllSaveData();
		if (OnDataLoaded != null)
			OnDataLoaded();
	}
}
