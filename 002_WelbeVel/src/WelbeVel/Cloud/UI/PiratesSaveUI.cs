/*
 * Loads one cloud save for this row and shows its level, gold and gems once the data arrives.
 * SetData(SaveMeta) asks CloudDatabase to open the save file and passes OnDataLoaded as the
 * callback. That callback parses the bytes into the private Level, Gold and Gems fields, then
 * SetUI writes them to the text fields. The fields start at -1, which SetUI reads as "no data".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Serialize;

namespace WelbeVel.Cloud.UI
{
    public class PiratesSaveUI : CloudRowItem
    {
        public GameObject Stats;
        public Text GoldText;
        public Text GemsText;
        public Text LevelText;

        /// <summary>
        /// Cached in Awake so OnDataLoaded can tell whether the row was destroyed before the save
        /// finished loading.
        /// </summary>
        private GameObject _gameObject;

        private int Level = -1;
        private int Gold = -1;
        private int Gems = -1;

        public override void Awake()
        {
            base.Awake();
            _gameObject = gameObject;
        }

        public override void SetData(SaveMeta meta)
        {
            base.SetData(meta);
            CloudDatabase.OpenSaveFile(meta, OnDataLoaded);
        }

        private void OnDataLoaded(byte[] data)
        {
            // A destroyed Unity object compares equal to null, so this skips updating UI that no
            // longer exists.
            if (_gameObject == null)
                return;

            SetData(data);
            SetUI();
        }

        private void SetData(byte[] data)
        {
            if (data != null)
            {
                SaveInfo saveInfo = SerializeHelper.ByteArrayToObject<SaveInfo>(data);

                if (saveInfo.Savedata == null)
                    return;

                if (saveInfo.Savedata.TryGetValue("Level", out DataInfo dataInfo))
                    Level = BitConverter.ToInt32(dataInfo.value, 0);
                if (saveInfo.Savedata.TryGetValue("HardCurrency", out dataInfo))
                    Gold = BitConverter.ToInt32(dataInfo.value, 0);
                if (saveInfo.Savedata.TryGetValue("IAPCurrency", out dataInfo))
                    Gems = BitConverter.ToInt32(dataInfo.value, 0);
            }
            else
                Debug.Log("Byte savedata is null!");
        }


        protected override void SetUI()
        {
            base.SetUI();

            // Only Gold decides whether the stats are shown, so a missing Level or Gems key still
            // shows -1 for Gems and "Lvl 0" for the level.
            if (Gold != -1)
            {
                GoldText.text = Gold.ToString();
                GemsText.text = Gems.ToString();
                // The stored level is shown one higher, so a saved 0 appears as "Lvl 1".
                LevelText.text = "Lvl " + (Level + 1);
                Stats.SetActive(true);
            }
        }
    }
}
