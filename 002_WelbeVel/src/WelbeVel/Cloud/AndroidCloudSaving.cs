/*
 * Wraps the Google Play Games saved-game client behind IPlatformCloud so a SaveInfo can be saved,
 * loaded, listed and deleted in the cloud. Each public operation except OpenSavedGame first checks
 * Social.localUser.authenticated, and when the user is signed out it answers its callback at once
 * with null, false or an empty list. Otherwise it opens the named snapshot and chains the client's
 * asynchronous callbacks (open, then read, commit or delete) before reporting through a delegate
 * field that is cleared after use. Save writes an XML SaveMeta into the snapshot description, and
 * GetAvailableSaves parses it back to describe each save.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections.Generic;
using WelbeVel.Serialize;
using DG.Tweening;

namespace WelbeVel.Cloud
{
    public class AndroidCloudSaving : IPlatformCloud
    {
        /// <summary>
        /// Pending result callbacks, one per operation kind. Load replaces DataLoaded, while Save,
        /// GetAvailableSaves and Delete append with +=, so every caller waiting at that moment is
        /// answered by the next completion, after which the field is set to null.
        /// </summary>
        protected System.Action<SaveInfo> DataLoaded;
        protected System.Action<List<SaveMeta>> AvailableSaves;
        protected System.Action<bool> DataSaved;
        protected System.Action<bool> DataRemoved;

        /// <summary>
        /// True from Load until the first of the open callback or the timeout arrives; whichever
        /// comes second sees false and returns without answering again.
        /// </summary>
        private bool loadCalled;

        /// <summary>
        /// Pending 30 second fallback for Load, killed and replaced whenever Load is called again.
        /// </summary>
        private Tween loadTimeout;

        public void Load(string name, System.Action<SaveInfo> dataLoaded)
        {
            Debug.Log("Loading: " + name + " and authenticated: " + Social.localUser.authenticated);
            if (Social.localUser.authenticated)
            {
                // Set before the open request so that OnSavedGameOpened accepts its result.
                loadCalled = true;

                DataLoaded = dataLoaded;
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                // UseLongestPlaytime lets the client settle a conflict by keeping the snapshot
                // with more play time, so OnSavedGameOpened sees only success or an error.
                savedGameClient.OpenWithAutomaticConflictResolution(name,
                    GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseLongestPlaytime,
                    OnSavedGameOpened);

                if (loadTimeout != null)
                {
                    loadTimeout.Kill();
                }

                // If no answer comes within 30 seconds, the load ends as a TimeoutError with null
                // data; the true argument makes DOTween count unscaled time, so a paused timeScale
                // does not hold the timeout back.
                loadTimeout = DOVirtual.DelayedCall(30, () => OnSavedGameOpened(SavedGameRequestStatus.TimeoutError, null), true);
            }
            else if (dataLoaded != null)
            {
                Debug.Log("User is not authenticated, data will not be loaded");
                dataLoaded(null);
            }
        }

        protected virtual void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            // Guards against a double answer, because the real open result and the timeout both
            // call here and only the first one gets through.
            if (!loadCalled)
            {
                return;
            }

            loadCalled = false;

            Debug.Log("Saved game loaded with status: " + status);
            if (status == SavedGameRequestStatus.Success)
            {
                // Read the binary data
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                // Reading continues in OnSavedGameDataRead, which delivers the result through
                // DataLoaded.
                savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
            }
            else if (DataLoaded != null) // Error
            {
                DataLoaded(null);
                DataLoaded = null;
            }
        }

        protected virtual void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
        {
            Debug.Log("Saved game read with status: " + status);
            if (status == SavedGameRequestStatus.Success)
            {
                if (DataLoaded != null)
                {
                    // The snapshot bytes are expected to hold a SaveInfo written by SaveData
                    // through SerializeHelper.ObjectToByteArray.
                    DataLoaded(SerializeHelper.ByteArrayToObject<SaveInfo>(data));
                }

                DataLoaded = null;
            }
            else if (DataLoaded != null) // Error
            {
                DataLoaded(null);
                DataLoaded = null;
            }
        }

        /// <summary>
        /// Save the specified name, savedData and dataSaved.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="savedData">Saved data.</param>
        /// <param name="dataSaved">Data saved.</param>
        public void Save(string name, SaveInfo savedData, Action<bool> dataSaved)
        {
            Debug.Log("Android Cloud Saving, user is authenticated: " + Social.localUser.authenticated);
            if (Social.localUser.authenticated)
            {
                // Added rather than assigned, so several saves in flight share one list of
                // callbacks that the first completion answers and clears.
                DataSaved += dataSaved;
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                // Stamps the signed-in player id into the data before it is serialized.
                savedData.UserId = Social.localUser.id;
                Debug.Log("Android Cloud Saving, Open with automatic conflict resolution: " + name);
                savedGameClient.OpenWithAutomaticConflictResolution(name,
                                                                    GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                                                    ConflictResolutionStrategy.UseLongestPlaytime,
                                                                    (status, game) => OnOpenSavedGame(status, game, savedData));
            }
            else if (dataSaved != null)
            {
                dataSaved(false);
            }
        }

        protected virtual void OnOpenSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game, SaveInfo data)
        {
            Debug.Log("Android Cloud Saving, Opened save game with status: " + status);
            if (status == SavedGameRequestStatus.Success)
            {
                SaveData(game, data);
            }
            else if (DataSaved != null) // Error
            {
                // A failed open answers every queued save callback with false.
                DataSaved(false);
                DataSaved = null;
            }
        }

        protected void SaveData(ISavedGameMetadata Metadata, SaveInfo savedData)
        {
            // The snapshot description carries this XML SaveMeta, so GetAvailableSaves can show
            // device, time and play time without reading each snapshot body.
            string XMLstring = SerializeToString.XmlSerializeToString(new SaveMeta()
            {
                DeviceModelName = SystemInfo.deviceModel,
                DeviceID = vg_interstitial.UniqueIdentifier,
                LastModifiedTimestamp = System.DateTime.Now,
                TotalPlayedTime = savedData.TotalTimePlayed
            });

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            SavedGameMetadataUpdate.Builder test;
            test = new SavedGameMetadataUpdate.Builder();

            // Play time is also set on the metadata, and that is the value UseLongestPlaytime
            // compares when snapshots conflict.
            test = test.WithUpdatedPlayedTime(savedData.TotalTimePlayed)
               .WithUpdatedDescription(XMLstring);

            SavedGameMetadataUpdate updatedMetadata = test.Build();

            Debug.Log("Android Cloud Saving, Commit update");
            // The body written is the binary SaveInfo, and completion is handled in
            // OnSavedGameWritten.
            savedGameClient.CommitUpdate(Metadata, updatedMetadata, SerializeHelper.ObjectToByteArray(savedData), OnSavedGameWritten);
        }

        protected void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            if (DataSaved != null)
            {
                // Reports true only for Success; any other status reports false.
                DataSaved(status == SavedGameRequestStatus.Success);
            }

            DataSaved = null;
        }

        public void GetAvailableSaves(System.Action<List<SaveMeta>> availableSaves)
        {
            if (Social.localUser.authenticated)
            {
                AvailableSaves += availableSaves;
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.FetchAllSavedGames(GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork, OnFetchAllSavedGames);
            }
            else if (availableSaves != null)
            {
                // When signed out, the caller gets an empty list rather than null.
                availableSaves(new List<SaveMeta>());
                AvailableSaves = null;
            }
        }

        public void OnFetchAllSavedGames(SavedGameRequestStatus status, List<ISavedGameMetadata> SavedGameMetadata)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                List<SaveMeta> metas = new List<SaveMeta>();

                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                foreach (ISavedGameMetadata meta in SavedGameMetadata)
                {
                    // A description that does not parse as a SaveMeta yields an empty SaveMeta.
                    // Play time and name always come from the snapshot metadata itself, so Name
                    // matches the filename used by Load, OpenSavedGame and Delete.
                    SaveMeta tmpSavemeta = SerializeToString.XmlDeserializeFromString<SaveMeta>(meta.Description) ?? new SaveMeta();
                    tmpSavemeta.TotalPlayedTime = meta.TotalTimePlayed;
                    tmpSavemeta.Name = meta.Filename;
                    metas.Add(tmpSavemeta);
                }

                if (AvailableSaves != null)
                {
                    AvailableSaves(metas);
                }
            }
            else if (AvailableSaves != null)
            {
                // On failure callers get an empty list, the same as when signed out.
                AvailableSaves(new List<SaveMeta>());
            }

            AvailableSaves = null;
        }

        public void OpenSavedGame(SaveMeta meta, System.Action<byte[]> callback)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // Unlike Load, this skips the cache, does not check sign-in and uses UseManual
            // conflict resolution; callback runs only when both the open and the read succeed and
            // is otherwise never called.
            savedGameClient.OpenWithAutomaticConflictResolution(meta.Name,
                                                                GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly,
                                                                ConflictResolutionStrategy.UseManual,
                                                                (openStatus, game) => {
                                                                    if (openStatus == SavedGameRequestStatus.Success)
                                                                    {
                                                                        ReadSavedGame(meta, game, callback);
                                                                    }
                                                                });
        }

        public void ReadSavedGame(SaveMeta meta, ISavedGameMetadata data, System.Action<byte[]> callback)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ReadBinaryData(data, (_status, _data) => {
                if (_status == SavedGameRequestStatus.Success)
                {
                    // Passes the raw bytes on, leaving deserialization to the caller.
                    callback(_data);
                }
            });
        }

        public void Delete(string name, System.Action<bool> dataDeleted)
        {
            if (Social.localUser.authenticated)
            {
                DataRemoved += dataDeleted;

                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.OpenWithAutomaticConflictResolution(name,
                    GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseLongestPlaytime,
                    DeleteSavedGame);
            }
            else if (dataDeleted != null)
            {
                dataDeleted(false);
            }
        }

        protected void DeleteSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                // The delete result is not awaited; DataRemoved reports true as soon as the
                // request is issued.
                savedGameClient.Delete(game);
                if (DataRemoved != null)
                {
                    DataRemoved(true);
                }
            }
            else if (DataRemoved != null)
            {
                DataRemoved(false);
            }

            // Cleared on both paths, so each queued delete callback runs at most once.
            DataRemoved = null;
        }
    }
}
