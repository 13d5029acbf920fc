/*
 * Keeps one in-memory SaveInfo of typed byte entries, loads it from a platform cloud store, saves
 * it back and tracks total play time. Load asks for a save under a fixed name and falls back after
 * 0.1 s to one named by the device identifier; OnSaveLoaded then sets currentData and fires
 * OnDataLoaded. The Set methods encode values with a DataType tag, and the Get methods decode them
 * or return a default on a missing key, a tag mismatch or an exception. Save needs initialization,
 * an authenticated user, a finished authenticated load and no save in progress; the static flags
 * saving, loading and hasLoaded enforce this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using WelbeVel.Serialize;

namespace WelbeVel.Cloud
{
    using System.Runtime.Serialization.Formatters.Binary;
    using UnityEngine;

    public class CloudDatabase : Singleton<CloudDatabase>
    {
        /// <summary>
        /// Raised after load attempts, including the unauthenticated path in Load and
        /// OverrideCurrentSaveData; unlike DataSaved, this class never clears its handlers.
        /// </summary>
        public static Action OnDataLoaded = null;
        public GameObject CloudSavingDisabledWarning;

        /// <summary>
        /// True once currentData is set, even to a new empty save; this is separate from the static
        /// hasLoaded flag that Save checks, which needs an authenticated load.
        /// </summary>
        public bool HasLoaded { get {
            return currentData != null;
        } }

        /// <summary>
        /// The saving icon
        /// </summary>
        public GameObject Saving;

        /// <summary>
        /// The save data which is loaded from the cloud or read from local-data.
        /// </summary>
        protected SaveInfo currentData;

        /// <summary>
        /// The identifier of the device that first saved this data, filled in by Save when it is
        /// empty; this throws when no data is loaded.
        /// </summary>
        public string GetMainDeviceIdentifier { get {
                return currentData.DeviceIdentifier;
        } }

        private IPlatformCloud cd;
        /// <summary>
        /// Lazily created: the getter builds an AndroidCloudSaving when none is set, so reads
        /// through cloudData yield an instance even before Ini runs.
        /// </summary>
        protected IPlatformCloud cloudData
        {
            get
            {
                if (cd == null)
                    cd = new AndroidCloudSaving();
                return cd;
            }
            
            set
            {
                cd = value;
            }
        }
        
        /// <summary>
        /// Raised only by OverrideCurrentSaveData, after OnDataLoaded, when a replacement save was
        /// loaded.
        /// </summary>
        public static System.Action OnDataReloaded;
        /// <summary>
        /// Receives the result of a finished upload; OnDataSaved removes all handlers after one
        /// call, so listeners must subscribe again for each save.
        /// </summary>
        public static Action<bool> DataSaved;
        /// <summary>
        /// Result of the last upload, kept so OnDataSaved can pass it to DataSaved.
        /// </summary>
        protected bool savedSuccess;
        /// <summary>
        /// Set by Ini; Save refuses to run until it is true.
        /// </summary>
        private bool initialized;
        
        ~CloudDatabase()
        {
            currentData = null;
        }

        protected override void Ini()
        {
            cloudData = new AndroidCloudSaving();

            initialized = true;
        }

        /// <summary>
        /// Loads the named save and, if it is found, makes it current and adds the previous play
        /// time to it, so earlier time is kept. For example, a current save at 2 h plus a loaded
        /// save at 5 h gives 7 h. It then fires OnDataLoaded, then OnDataReloaded, then reports
        /// true. A missing save leaves currentData unchanged and reports false.
        /// </summary>
        public static void OverrideCurrentSaveData(string name, Action<bool> dataLoaded = null)
        {
            SaveInfo OldSaveInfo = Instance.currentData;
            UnityEngine.Debug.Log("Override current save called");
            //Load save file with default name
            Instance.cloudData.Load(name, (cloudSaveInfo) =>
            {
                //If the save has loaded succesfully, and data is cominging down
                if(cloudSaveInfo != null)
                {
                    Instance.currentData = cloudSaveInfo;
                    Instance.currentData.TotalTimePlayed += OldSaveInfo.TotalTimePlayed;
                    if (CloudDatabase.OnDataLoaded != null)
                        CloudDatabase.OnDataLoaded();

                    if (CloudDatabase.OnDataReloaded != null)
                        CloudDatabase.OnDataReloaded();
                    //Invoke callback
                    if (dataLoaded != null)
                        dataLoaded(true);
                }
                //If no new data is loaded, return false
                else
                {
                    if (dataLoaded != null)
                        dataLoaded(false);
                }
            });
        }

        /// <summary>
        /// Reports the name of the cloud save with the most play time, among those beating the
        /// current data. For example, with current at 3 h and saves A 2 h, B 4 h and C 6 h, both B
        /// and C qualify and C's name is passed. Nothing is reported when no save beats the current
        /// time.
        /// </summary>
        public static void CheckForNewSaveData(Action<string> callBack)
        {
            bool foundNewSave = false;
            string saveName = string.Empty;
            TimeSpan bestTotalTimePlayed = new System.TimeSpan();
            Instance.cloudData.GetAvailableSaves((availableSaves) =>
            {
                foreach (SaveMeta s in availableSaves)
                {
                    // A candidate must beat both the loaded data and the best found so far, so
                    // ties keep the earlier save in the list.
                    if(s.TotalPlayedTime > Instance.currentData.TotalTimePlayed && s.TotalPlayedTime > bestTotalTimePlayed)
                    {
                        foundNewSave = true;
                        saveName = s.Name;
                        bestTotalTimePlayed = s.TotalPlayedTime;
                    }
                }

                if (foundNewSave && callBack != null)
                    callBack(saveName);
            });
        }

        /// <summary>
        /// True from the start of an upload until its platform callback runs.
        /// </summary>
        public static bool IsSaving
        {
            get
            {
                return saving;
            }
        }

        private static bool saving;
        /// <summary>
        /// Realtime stamp of the last save. It starts at 0, so the first save adds all the time
        /// since startup.
        /// </summary>
        private static float lastSaveTime;
        /// <summary>
        /// Set only by an authenticated load; Save does nothing until then.
        /// </summary>
        private static bool hasLoaded;
        /// <summary>
        /// Save the current data to the cloud
        /// If currentData is null; call Load() first!
        /// </summary>
        public static void Save(Action<bool> Saved = null)
        {
            //Bool for if the save has a callback
            bool hasCallback = Saved != null;
            if (CloudDatabase.Instance == null || !CloudDatabase.Instance.initialized)
            {
                UnityEngine.Debug.LogError("Cloud database instance is null");
                if (hasCallback)
                    Saved(false);
                return;
            }

            if (!UnityEngine.Social.localUser.authenticated)
            {
                UnityEngine.Debug.LogWarning("User is not authenticated, save aborted");
                if(hasCallback)
                    Saved(false);
                return;
            }
            //if we haven't loaded any data yet, return
            if (Instance.currentData == null)
            {
                UnityEngine.Debug.LogWarning("Current data is empty, call the Load() function first?");
                if (hasCallback)
                    Saved(false);
                return;
            }
            
            // Overlapping uploads are rejected, as are saves before an authenticated load has
            // finished.
            if(saving || !hasLoaded)
            {
                if (hasCallback)
                    Saved(false);
                return;
            }

            //Save that we are saving
            saving = true;

            //Update time
            SaveInfo s = Instance.currentData;
            // Adds the real time elapsed since the last save, unaffected by time scale. For
            // example, a last save at 120 s and a save now at 300 s adds 180 s.
            s.TotalTimePlayed = s.TotalTimePlayed.Add(TimeSpan.FromSeconds(Time.realtimeSinceStartup - lastSaveTime));

            lastSaveTime = Time.realtimeSinceStartup;

            Debug.Log("Total cloud time played is now: " + s.TotalTimePlayed.TotalSeconds);
            Debug.Log("Main Identifier is: " + s.DeviceIdentifier);
            Debug.Log("Current Identifier is: " + vg_interstitial.UniqueIdentifier);

            // The first device to save becomes the main device; later saves keep that identifier.
            if (string.IsNullOrEmpty(s.DeviceIdentifier))
            {
                Debug.Log("Setting this device as the main device!");
                s.DeviceIdentifier = vg_interstitial.UniqueIdentifier;
            }

            // Counts every save that reaches the upload step.
            s.Count++;

            //Set UI icon to true
            if (Instance.Saving != null)
                Instance.Saving.SetActive(true);

            //Save data on key
            if (Instance.cloudData == null)
            {
                Debug.LogError("Cloud data is null!");
                if (hasCallback)
                    Saved(false);
                return;
            }
            // Uploads under the same fixed name that Load reads. When the platform reports, the
            // callback clears the saving flag and the icon, then passes one result to both
            // DataSaved and the caller.
            Instance.cloudData.Save("shipsofbattleageofpirates", s, (Success) =>
            {
                //Save whether the saving succesded
                Instance.savedSuccess = Success;
                Instance.OnDataSaved();

                if (Instance.Saving != null)
                    Instance.Saving.SetActive(false);

                saving = false;
                if(hasCallback)
                    Saved(Success);


                Debug.Log("===================Saved data to cloud " + Success + "====================");
            });
        }

        /// <summary>
        /// Fires DataSaved once with savedSuccess, then removes every handler.
        /// </summary>
        protected void OnDataSaved()
        {
            if (DataSaved != null)
            {
                DataSaved(savedSuccess);
                DataSaved = null;
            }
        }

        /// <summary>
        /// Mirrors the success flag passed to OnSaveLoaded; both callers here pass true, so it
        /// turns true after any finished load.
        /// </summary>
        public bool LoadComplete { get { return loadComplete; } }
        private bool loadComplete = false;
        
        private static bool loading;
        private static float loadTime;
        /// <summary>
        /// Load this cloud data and store it in currentData 
        /// </summary>
        public static void Load()
        {
            // No load starts while an upload is running.
            if (saving)
                return;
            // A pending load blocks new ones for 10 s of game time. For example, a load started at
            // 5 s ignores calls until 15 s, and a call at 16 s starts another even if the first
            // never returned.
            if (loading && loadTime + 10 > Time.time)
                return;

            loading = true;
            loadTime = Time.time;

            //Set icon to true, while we are loading
            if (Instance.Saving != null)
                Instance.Saving.SetActive(true);
            // Without a device identifier, Load subscribes itself to run again once one is set,
            // and this call still goes on to the cloud request below.
            if(string.IsNullOrEmpty(vg_interstitial.UniqueIdentifier))
            {
                Debug.Log("vg_interstitial UniqueIdentfier has not been set yet!");
                vg_interstitial.OnUniqueIdentifierSet += () =>
                {
                    Load();
                };
            }
            //If we are not authenticated-> use local data instead
            if (!UnityEngine.Social.localUser.authenticated)
            {
                // An unauthenticated user gets OnDataLoaded at once, and the cloud request below
                // still runs.
                Debug.Log("Social user not authenticated, aborting Cloud load");
                if (OnDataLoaded != null)
                    OnDataLoaded();
            }
            Debug.Log("Database Load called");
            //Load data on key
            Instance.cloudData.Load("shipsofbattleageofpirates", SaveFileLoaded);
        }
        static void SaveFileLoaded(SaveInfo cloudSaveInfo)
        {
            //If the data is null, try to load save file with a different name
            if (cloudSaveInfo == null)
            {
                Debug.Log("No save file found, trying to load save file based on device ID");
                // Callback for the fixed-name load. A missing save triggers a second load 0.1 s
                // later, through DOVirtual.DelayedCall, of a save named by the device identifier.
                DOVirtual.DelayedCall(0.1f, () =>
                {
                    Instance.cloudData.Load(vg_interstitial.UniqueIdentifier, OldSaveFileLoaded);
                });   
            }   
            else
            {
                Debug.Log("Cloud Data found");
                //Try to save the local data to a seperate save-file
                SecurePlayerPrefs.SaveData localData = SecurePlayerPrefs.GetSaveData();
                // Local preferences with no SocialID are first copied to a separate cloud save
                // named by the device identifier; then the cloud data becomes current.
                if (string.IsNullOrEmpty(localData.SocialID))
                {
                    SaveLocalDataToSeperateSave(localData);
                }
                OnSaveLoaded(cloudSaveInfo, true);
            }
        }

        /// <summary>
        /// Result of the fallback load: it sets the local SocialID and passes the result, possibly
        /// null, to OnSaveLoaded.
        /// </summary>
        static void OldSaveFileLoaded(SaveInfo cloudSaveInfo)
        {
            SecurePlayerPrefs.ForceSetSocialID();
            OnSaveLoaded(cloudSaveInfo, true);
        }

        static void OnSaveLoaded(SaveInfo cloudSaveInfo, bool success)
        {
            // Final step of both load paths: installs the result as currentData, fires
            // OnDataLoaded, hides the icon and clears the loading flag.
            Debug.Log("Database Load executed");

            bool isAuthenticated = Social.localUser.authenticated;
            //If we are authenticated but no save exists, create an empty save
            if (isAuthenticated && cloudSaveInfo == null)
            {
                Debug.Log("Creating new cloud save file");
                // An authenticated user with no save gets an empty store, so Set calls can start
                // filling it.
                Instance.currentData = new SaveInfo
                {
                    Savedata = new Dictionary<string, DataInfo>()
                };
            }
            //Otherwise load the save file
            else
            {
                // Unauthenticated results are stored as they are; a null result leaves currentData
                // null, so Set and Save do nothing.
                Instance.currentData = cloudSaveInfo;
            }
            Instance.loadComplete = success;
            //Invoke callback
            if (OnDataLoaded != null)
                OnDataLoaded();
            //Remove icon
            if (Instance.Saving != null)
                Instance.Saving.SetActive(false);

            //Only count the load as being a succes if we logged in AND found an existing save
            //Otherwise the time tracking doesn't work
            //We might have logged in but the save wasn't found, luckily the data in SecurePlayerPrefs is synced when he logs in.
            if (isAuthenticated)
                hasLoaded = true;
            // Clearing this lets the next Load run at once instead of waiting out the 10 s window.
            loading = false;
            Debug.Log("=================== On Cloud Data Loaded: " + success +" and localUsers authenticated: " + isAuthenticated + "  ====================");
        }

        /// <summary>
        /// Converts a saveData file to seperate save file
        /// </summary>
        /// <param name="saveData"></param>
        static void SaveLocalDataToSeperateSave(SecurePlayerPrefs.SaveData saveData)
        {
            // Builds a SaveInfo from the local preference lists in the order int, float, string,
            // long. A key already added from an earlier list is skipped, so an int entry wins over
            // a float with the same name.
            Debug.Log("Saving local data to seperate save!");
            SaveInfo save = new SaveInfo();
            DataInfo info;
            //Data stored in Int Values
            foreach (var data in saveData.IntValues)
            {
                if (!save.Savedata.ContainsKey(data.Key))
                {
                    info = new DataInfo() { DataType = DataType.Int, value = BitConverter.GetBytes(data.Value) };
                    save.Savedata.Add(data.Key, info);
                }
            }
            //Data stored in Float Value
            foreach (var data in saveData.FloatValues)
            {
                if (!save.Savedata.ContainsKey(data.Key))
                {
                    info = new DataInfo() { DataType = DataType.Float, value = BitConverter.GetBytes(data.Value) };
                    save.Savedata.Add(data.Key, info);
                }
            }
            //Data stored in string values
            foreach (var data in saveData.StringValues)
            {
                if (!save.Savedata.ContainsKey(data.Key))
                {
                    // Strings are ASCII-encoded as in SetString, so characters outside ASCII
                    // become '?', and null is stored as an empty string.
                    info = new DataInfo() { DataType = DataType.String, value = System.Text.Encoding.ASCII.GetBytes(data.Value ?? string.Empty) };
                    save.Savedata.Add(data.Key, info);
                }
            }
            //Data stored in Long Values
            foreach (var data in saveData.LongValues)
            {
                if (!save.Savedata.ContainsKey(data.Key))
                {
                    // Longs take the Int tag but keep 8 bytes, so GetLong reads them whole, while
                    // GetInt reads only the first 4 bytes.
                    info = new DataInfo() { DataType = DataType.Int, value = BitConverter.GetBytes(data.Value) };
                    save.Savedata.Add(data.Key, info);
                }
            }
            // The local play time is read as seconds.
            save.TotalTimePlayed = TimeSpan.FromSeconds(saveData.TimePlayed);
            // Uploaded under the device identifier, the same name SaveFileLoaded falls back to;
            // the result is only logged.
            Instance.cloudData.Save(vg_interstitial.UniqueIdentifier, save, (Success) =>
            {
                Debug.Log("===================Saved data to new cloud save" + Success + "====================");
            });
        }

        /// <summary>
        /// Returns -1 when nothing is loaded, so callers can tell "no data" apart from zero play
        /// time.
        /// </summary>
        public static double GetTimePlayedInSeconds()
        {
            if (Instance.currentData != null)
            {
                return Instance.currentData.TotalTimePlayed.TotalSeconds;
            }
            return -1;
        }

        public static void SetTimePlayed(double seconds)
        {
            // Requires loaded data; this throws when currentData is null.
            Instance.currentData.TotalTimePlayed = TimeSpan.FromSeconds(seconds);
        }

        
        /// <summary>
        /// Compares the given data with the local saved data
        /// </summary>
        /// <param name="upToDateData">The savedata with the most playtime between the two</param>
        /// <returns>if upToDateData was the local data</returns>
        protected virtual bool ComparePlayTimeWithLocalData(SaveInfo remote, SaveInfo local, out SaveInfo upToDateData)
        {
            // Picks whichever of remote, local and currentData has the most play time, skipping
            // nulls; the strict comparison keeps the earlier one on a tie. It returns false only
            // when remote, at index 0, wins. For example, remote 3 h, local 5 h and current 4 h
            // gives local and true. If all are null or zero, it gives a new SaveInfo and true.
            List<SaveInfo> saveInfoList = new List<SaveInfo>()
            {
                remote, local, currentData
            };
            SaveInfo longestSaveInfo = null;
            TimeSpan highestTimePlayed = new System.TimeSpan(0, 0, 0, 0, 0);

            int id = -1;
            for (int i = 0; i < saveInfoList.Count; i++)
            {
                if (saveInfoList[i] == null)
                    continue;
                if (saveInfoList[i].TotalTimePlayed > highestTimePlayed)
                {
                    highestTimePlayed = saveInfoList[i].TotalTimePlayed;
                    longestSaveInfo = saveInfoList[i];
                    id = i;
                }
            }

            upToDateData = longestSaveInfo ?? new SaveInfo();
            return id != 0;

        }

        /// <summary>
        /// Clear the currentData
        /// </summary>
        public static void ClearCurrentData()
        {
            // HasLoaded turns false; Set calls are ignored and the try-wrapped getters return
            // their defaults until data is loaded again.
            Instance.currentData = null;
        }

        /// <summary>
        /// Deletes this key from the database
        /// </summary>
        /// <param name="key"></param>
        public static void DeleteKey(string key)
        {
            if (Instance.currentData != null)
            {
                // Only the in-memory entry is removed; the cloud keeps it until the next Save.
                Instance.currentData.Savedata.Remove(key);
            }
        }
        /// <summary>
        /// Clears all data store in our currentData and the cloud database
        /// </summary>
        public static void DeleteGameData(Action<bool> deleted = null)
        {
            // Empties the loaded entries, or creates an empty SaveInfo when none is loaded, before
            // deleting the cloud copy.
            if (Instance.currentData != null)
            {
                Instance.currentData.Savedata.Clear();
            }
            else
            {
                Instance.currentData = new SaveInfo();
            }
            if (Instance.cloudData != null)
            {
                // Deletes only the fixed-name save; the device-identifier save written by
                // SaveLocalDataToSeperateSave is not touched.
                Instance.cloudData.Delete("shipsofbattleageofpirates", (succeeded) =>
                {
                    Debug.Log("Deleted save data: " + succeeded);
                    if (deleted != null)
                        deleted(succeeded);
                });
            }
            else
            {
                if (deleted != null)
                    deleted(false);
            }
        }
        
        public static void GetAvailableSaves(Action<List<SaveMeta>> availableSaves)
        {
            Debug.Log("CloudDatabase: Get Available saves");
            // Passes the platform's save list through, or an empty list when there is no cloud
            // store.
            if (Instance.cloudData != null)
            {
                Instance.cloudData.GetAvailableSaves(availableSaves);
            }
            else
            {
                if (availableSaves != null)
                    availableSaves(new List<SaveMeta>());
            }
        }

        public static void OpenSaveFile(SaveMeta meta, Action<byte[]> OnDataLoaded)
        {
            // Hands the raw bytes of the chosen save to the callback without changing currentData.
            Instance.cloudData.OpenSavedGame(meta, OnDataLoaded);
        }

        public static void SetFloat(string key, float value)
        {
            SetData(key, BitConverter.GetBytes(value), DataType.Float);
        }

        public static void SetLong(string key, long value)
        {
            // Longs share the Int tag with ints; the 8 stored bytes let GetLong read them back
            // exactly.
            SetData(key, BitConverter.GetBytes(value), DataType.Int);
        }

        public static void SetInt(string key, int value)
        {
            SetData(key, BitConverter.GetBytes(value), DataType.Int);
        }

        public static void SetString(string key, string value)
        {
            // ASCII encoding turns characters outside ASCII into '?', and null is stored as an
            // empty string.
            SetData(key, System.Text.Encoding.ASCII.GetBytes(value ?? string.Empty), DataType.String);
        }

        public static void SetObject(string key, object value)
        {
            // Serialized through SerializeHelper; GetObject reverses it.
            SetData(key, SerializeHelper.ObjectToByteArray(value), DataType.Object);
        }
        
        public static void SetBool(string key, bool value)
        {
            // Stored as a single byte, 1 or 0.
            SetData(key, new byte[] { Convert.ToByte(value) }, DataType.Boolean);
        }

        public static void SetByteArray(string key, byte[] value)
        {
            SetData(key, value, DataType.ByteArray);
        }

        protected static void SetData(string key, byte[] Value, DataType DataType)
        {
            // Shared writer for every Set method. It is ignored when the user is not authenticated
            // or nothing is loaded. Otherwise it reuses or adds the key's entry and overwrites
            // both the tag and the bytes, so a key can change type. Changes stay in memory until
            // Save.
            if(!UnityEngine.Social.localUser.authenticated)
            {
                Debug.Log("Local user is not authenticated, aborting SetData");
                return;
            }
            if(Instance.currentData == null)
            {
                Debug.Log("Current data is null, aborting SetData");
                return;
            }
            //Get the datainfo
            DataInfo info;
            if (!Instance.currentData.Savedata.TryGetValue(key, out info))
            {
                info = new DataInfo();
                Instance.currentData.Savedata.Add(key, info);
            }
            //Set the datatype
            info.DataType = DataType;
            //Store the value
            info.value = Value;
        }

        public static object GetObject(string key)
        {
            // Returns null for a missing key, a tag other than Object, or any exception, such as
            // no loaded data or bytes that fail to deserialize.
            try
            {
                if (Instance.currentData.Savedata.ContainsKey(key))
                {
                    DataInfo info = Instance.currentData.Savedata[key];
                    if (info.DataType == DataType.Object)
                    {
                        return SerializeHelper.ByteArrayToObject(info.value);
                    }
                }
            }
            catch {
                return null;
            }
            return null;
        }

        public static T GetObject<T>(string key) where T : class
        {
            // The cast throws when the stored object is of another type; a null result passes
            // through unchanged.
            return (T)GetObject(key);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            try
            {
                DataInfo info;
                if (Instance.currentData.Savedata.TryGetValue(key, out info))
                {
                    if (info.DataType == DataType.Float)
                    {
                        // Float entries hold the 4 bytes written by SetFloat.
                        return BitConverter.ToSingle(info.value, 0);
                    }
                }
            }
            catch {
                return defaultValue;
            }
            return defaultValue;
        }

        public static long GetLong(string key, long defaultValue)
        {
            try
            {
                DataInfo info;
                if (Instance.currentData.Savedata.TryGetValue(key, out info))
                {
                    if (info.DataType == DataType.Int)
                    {
                        // An entry written by SetInt has only 4 bytes, so ToInt64 throws and the
                        // default is returned.
                        return BitConverter.ToInt64(info.value, 0);
                    }
                }
            }
            catch {
                return defaultValue;
            }
            return defaultValue;
        }

        /// <summary>
        /// The debug flag logs each lookup outcome. Any Int-tagged entry is read from its first 4
        /// bytes, including those stored by SetLong.
        /// </summary>
        public static int GetInt(string key, int defaultValue, bool debug = false)
        {
            try
            {
                DataInfo info;
                if (Instance.currentData.Savedata.TryGetValue(key, out info))
                {
                    if(info.DataType == DataType.Int)
                    {
                        if(debug)
                            Debug.Log("Returning: " + key + " with value: " + BitConverter.ToInt32(info.value, 0));
                        return BitConverter.ToInt32(info.value, 0);
                    }
                }
            }
            catch {
                if(debug)
                Debug.Log("Cannot find: " + key + ", setting to defaultvalue: " + defaultValue);
                return defaultValue;
            }
            if(debug)
            Debug.Log("Cannot find: " + key + ", setting to defaultvalue: " + defaultValue);
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            try
            {
                DataInfo info;
                if (Instance.currentData.Savedata.TryGetValue(key, out info))
                {
                    if (info.DataType == DataType.String)
                    {
                        // Decodes the ASCII bytes written by SetString.
                        return System.Text.Encoding.ASCII.GetString(info.value);
                    }
                }
            }
            catch {
                return defaultValue;
            }
            return defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            try
            {
                DataInfo info;
                if (Instance.currentData.Savedata.TryGetValue(key, out info))
                {
                    if (info.DataType == DataType.Boolean)
                    {
                        // Any nonzero first byte reads as true.
                        return Convert.ToBoolean(info.value[0]);
                    }
                }
            }
            catch
            {
                return defaultValue;
            }
            return defaultValue;
        }

        public static byte[] GetByteArray(string key)
        {
            // Unlike the other getters, this has no try/catch, so with no data loaded the
            // exception reaches the caller. It returns the stored array itself, so changing that
            // array changes the saved value.
            DataInfo info;
            if (Instance.currentData.Savedata.TryGetValue(key, out info))
            {
                if (info.DataType == DataType.ByteArray)
                {
                    return info.value;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the value of key
        /// </summary>
        /// <param name="key"></param>
        public static bool Clear(string key)
        {
            // Returns whether the key existed; as with DeleteKey, only memory changes until Save.
            if(Instance.currentData.Savedata != null)
            {
                return Instance.currentData.Savedata.Remove(key);
            }
            return false;
        }

        /// <summary>
        /// Clears all the data in the currentData
        /// </summary>
        public static void ClearAll()
        {
            // Removes only the in-memory entries; the cloud save keeps them until the next Save,
            // unlike DeleteGameData.
            if (Instance.currentData.Savedata != null)
            {
                Instance.currentData.Savedata.Clear();
            }
        }

        /// <summary>
        /// Returns true if the key is contained in the current savedata
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool ContainsKey(string key)
        {
            // Checks whether the key is present, whatever the entry's type tag.
            if (Instance.currentData.Savedata != null)
            {
                return Instance.currentData.Savedata.ContainsKey(key);
            }
            return false;
        }

        public static SaveInfo GetSaveData()
        {
            // Returns the live SaveInfo rather than a copy, so edits to it change what Save
            // uploads.
            if (Instance.currentData != null)
                return Instance.currentData;
            return null;
        }
    }
}
