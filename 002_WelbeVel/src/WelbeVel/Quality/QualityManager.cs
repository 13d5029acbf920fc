/*
 * Stores antialiasing and texture quality in PlayerPrefs as XML under "QualityData" and applies
 * them to QualitySettings. Load falls back to a new QualityData, both zero, when deserialization
 * returns null. It then applies both values, with antialiasing going through its setter. The
 * static properties load lazily before any read or write, and setters apply at once. Nothing
 * persists until Save runs.
 */
using System;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Quality
{
    public class QualityManager : Singleton<QualityManager>
    {
        [Serializable]
        public class QualityData
        {
            public int AntiAliasing;
            public int TextureQuality;
        }

        protected QualityData qualityData;
        
        protected override void Ini()
        {
        }

        private void Start()
        {
            Load();
        }

        public static int AntiAliasing
        {
            get
            {
                Instance.LoadIfNotLoaded();
                return Instance.qualityData.AntiAliasing;
            }
            set
            {
                Instance.LoadIfNotLoaded();
                Instance.qualityData.AntiAliasing = value;
                // Maps the stored level to an MSAA sample count: 0→0, 1→2, 2→4.
                int aa = value == 1 ? 2 : value * value;
                QualitySettings.antiAliasing = aa;
            }
        }

        public static int TextureQuality
        {
            get
            {
                Instance.LoadIfNotLoaded();
                return Instance.qualityData.TextureQuality;
            }
            set
            {
                Instance.LoadIfNotLoaded();
                Instance.qualityData.TextureQuality = value;
                // Unity's masterTextureLimit: 0 means full resolution, and each step up halves
                // texture size.
                QualitySettings.masterTextureLimit = value;
            }
        }

        public static void Save()
        {
            // Save writes nothing if the data was never loaded.
            if (Instance.qualityData != null)
            {
                PlayerPrefs.SetString("QualityData", SerializeToString.XmlSerializeToString(Instance.qualityData));
                PlayerPrefs.Save();
            }
        }

        public static void Load()
        {
            Instance.qualityData = SerializeToString.XmlDeserializeFromString<QualityData>(PlayerPrefs.GetString("QualityData", string.Empty)) ?? new QualityData();
            QualitySettings.masterTextureLimit = Instance.qualityData.TextureQuality;
            // Goes through the setter so the stored level is mapped to a sample count again.
            AntiAliasing = Instance.qualityData.AntiAliasing;
        }

        protected void LoadIfNotLoaded()
        {
            if (qualityData == null)
            {
                Load();
            }
        }
    }
}
