/*
 * Keeps, per level, how many settlement quests have been unlocked, as an XML list stored in
 * SecurePlayerPrefs under a key built from the runtime type. Each query and unlock method first
 * calls Load, which reads storage once and caches the list. Changes stay in memory until Save
 * writes them and notifies the Account. Reset drops the cache when all save data is deleted, so
 * the next access reads storage again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Hub
{
    public class SettlementQuestsTab : MenuTab
    {
        #region SerializeFields (Inspector)

        [Header("Settlement that need to be finished first")]
        public MenuBaseData SettlementMenu;

        [Header("Main settlement quest")]
        public ResourceSettlementQuest[] SettlementQuestData;

        #endregion

        #region PrivateFields

        [NonSerialized]
        protected List<QuestSaveData> _questSaveData;

        /// <summary>
        /// The handler is subscribed only while the tab is enabled, so a disabled tab keeps its
        /// cached list through a delete-all.
        /// </summary>
        protected void OnEnable()
        {
            SecurePlayerPrefs.OnDeleteAllSaveData += this.Reset;
        }

        #endregion

        #region Serializable Class

        [Serializable]
        public class QuestSaveData
        {
            public int Lvl;
            public int Quest;
        }

        #endregion

        #region Properties

        public virtual string SaveId
        {
            // The concrete type's name is part of the key, so each subclass stores its own list.
            get { return MenuBaseData.SaveId + "_Quest_" + this.GetType().Name; }
        }

        #endregion

        #region Public

        /// <summary>
        /// A missing level starts at 0, so the first unlock gives 1. The count has no upper limit
        /// here.
        /// </summary>
        public void UnlockQuest(int lvl)
        {
            Load();
            var qsd = _questSaveData.Find(a => { return a.Lvl == lvl; });
            if (qsd == null)
            {
                qsd = new QuestSaveData();
                qsd.Lvl = lvl;
                _questSaveData.Add(qsd);
            }

            qsd.Quest++;
        }

        public void UnlockAllQuest(int lvl)
        {
            Load();
            var qsd = _questSaveData.Find(a => { return a.Lvl == lvl; });
            if (qsd == null)
            {
                qsd = new QuestSaveData();
                qsd.Lvl = lvl;
                _questSaveData.Add(qsd);
            }

            // Sets the count to the number of configured quests, which AllQuestUnlocked then
            // reports as complete.
            qsd.Quest = SettlementQuestData.Length;
        }

        public int GetCurrentQuest(int lvl)
        {
            Load();
            QuestSaveData qsd = _questSaveData.Find(a => { return a.Lvl == lvl; });
            if (qsd != null)
            {
                return qsd.Quest;
            }

            return 0;
        }

        public bool AllQuestUnlocked(int lvl)
        {
            Load();
            QuestSaveData qsd = _questSaveData.Find(a => { return a.Lvl == lvl; });
            if (qsd != null)
            {
                return qsd.Quest >= SettlementQuestData.Length;
            }

            // A level with no entry is never complete, even when SettlementQuestData is empty.
            return false;
        }

        #endregion

        #region Protected

        protected void Reset()
        {
            _questSaveData = null;
        }

        public virtual void Load(bool forceLoad = false)
        {
            // forceLoad rereads storage and discards any unsaved changes held in memory.
            if (_questSaveData == null || forceLoad)
            {
                _questSaveData = SerializeToString.XmlDeserializeFromString<List<QuestSaveData>>(
                    SecurePlayerPrefs.GetString(SaveId, String.Empty));
                // A null result is replaced by an empty list, so callers can use the list right
                // after Load.
                if (_questSaveData == null)
                {
                    _questSaveData = new List<QuestSaveData>();
                }
            }
        }

        protected void OnDisable()
        {
            SecurePlayerPrefs.OnDeleteAllSaveData -= this.Reset;
        }

        public virtual void Save()
        {
            SecurePlayerPrefs.SetString(SaveId,
                SerializeToString.XmlSerializeToString(_questSaveData));
            Singleton<Account>.Instance.OnSavedPropertyChanged();
        }

        #endregion         
    }
}
