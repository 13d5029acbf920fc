using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using Random = UnityEngine.Random;

#if !UNITY_5_3_OR_NEWER
#else
using UnityEngine.Scripting;
#endif

namespace WelbeVel.Hub
{
	[Serializable]
	public class MenuSaveData
	{
		public int Level;
		public long UpgradeTime;
		public int NextUpgradeLevel = -1;
	}

	[Serializable]
	[CreateAssetMenu(fileName = "ShopData", menuName = "Warships/Hub/MenuDataBase")]
	public class MenuBaseData : ScriptableObject
	{
		[I2.Loc.TermsPopup]
		[SerializeField] protected string _Name;
		public BuildingType BuildingType;
		[SerializeField] protected string _SaveId;
		public int ExperienceEarned;
		public int[] BuildTimeInSeconds;
		public MenuAddon[] Addons;

		public string Name
		{
			get
			{
				return _Name;
			}
		}

		public string SaveId
		{
			get
			{
				return _SaveId;
			}
		}

		public MenuSaveData SaveData { get; protected set; }

		[NonSerialized] private int timeLeft;
		private int savedTime;
		private float LevelSliderTimeLeft;

		public System.Action OnDataChange;
		public System.Action OnUpgrade;
		public System.Action<bool> OnUpgradeStarted;
		public static System.Action<MenuBaseData, int> OnGlobalUpgraded;
		[NonSerialized]
		[HideInInspector]
		public bool Active;
		public ShopUpgrade[] ShopUpgrades = new ShopUpgrade[0];

		protected virtual void OnEnable()
		{
			Load();
		}

		public virtual void Load()
		{
			CheckUpgrade();
			SaveData = SerializeToString.XmlDeserializeFromString<MenuSaveData>(SecurePlayerPrefs.GetString(SaveId, string.Empty)) ?? new MenuSaveData();
			OnUpdateEvent();
		}
		
		public virtual void Save()
		{
			SecurePlayerPrefs.SetString(SaveId, SerializeToString.XmlSerializeToString(SaveData));
			OnUpdateEvent();
		}

		public virtual int GetLevel()
		{
            if (SaveData == null)
                Load();

			return SaveData.Level;
		}

		public virtual int GetBuildTimeMax(int level)
		{
			if (SaveData == null)
				Load();

			if (BuildTimeInSeconds == null || BuildTimeInSeconds.Length == 0) return 0;

			level--;

			if (level < BuildTimeInSeconds.Length)
				return BuildTimeInSeconds[Mathf.Max(level, 0)];
			else
				return 0;
		}

		public virtual long GetCurrentBuildTime()
		{
			CheckUpgrade();
			var time = ProtectedTime.GetUTCTime();
			float buildTimeMax = GetBuildTimeMax(SaveData.NextUpgradeLevel);
			if (SaveData.NextUpgradeLevel != -1)
			{
				if (SaveData.UpgradeTime + TimeSpan.FromSeconds(buildTimeMax).Ticks > time.Ticks)
				{
				    return Math.Max(SaveData.UpgradeTime
				                    - time.AddSeconds(-buildTimeMax).Ticks, 0);
				}
			}
			return 0;
		}

		public virtual double GetCurrentBuildTime01(bool invert = false)
		{
			var time = ProtectedTime.GetUTCTime();
			float buildTimeMax = GetBuildTimeMax(SaveData.NextUpgradeLevel);
			if (SaveData.NextUpgradeLevel != -1)
			{
				if (SaveData.UpgradeTime + TimeSpan.FromSeconds(buildTimeMax).Ticks > time.Ticks)
				{
					double output = SaveData.UpgradeTime - time.AddSeconds(-buildTimeMax).Ticks;
					output /= TimeSpan.FromSeconds(buildTimeMax).Ticks;
					if (!invert)
						output = -output + 1;
					return output;
				}
			}
			return 0;
		}

        public virtual float GetLevel01()
        {
            if (SaveData == null)
                Load();

            if (ShopUpgrades.Length == 0 || ShopUpgrades.Length == 1) return 0;

            return (float)SaveData.Level / (ShopUpgrades.Length - 1);

        }

        public int GetMaxLevel()
        {
			if (ShopUpgrades.Length == 0)
				return 0;

            return ShopUpgrades.Length - 1;
        }

		public virtual void UpgradeShop()
		{
			if (OnUpgradeStarted != null) OnUpgradeStarted(true);
			CheckUpgrade();
			var level = Mathf.Clamp(SaveData.Level + 1, 0, ShopUpgrades.Length - 1);
			SaveData.NextUpgradeLevel = level;
			if (GetBuildTimeMax(level) != 0)
			{
				SaveData.UpgradeTime = ProtectedTime.GetUTCTime().Ticks;
			}
			else
			{
				SaveData.UpgradeTime = 0;
			}
			CheckUpgrade();
			if (OnGlobalUpgraded != null)
				OnGlobalUpgraded(this, level);
            Save();
		}


		public virtual bool UpgradeActive()
		{
			if (SaveData != null)
			{
				CheckUpgrade();
				return (SaveData.NextUpgradeLevel != -1);
			}
			return false;
		}

		public virtual void CheckUpgrade(bool skipTimer = false)
		{
			if (SaveData == null)
				SaveData =
					SerializeToString.XmlDeserializeFromString<MenuSaveData>(SecurePlayerPrefs.GetString(SaveId,
		                string.Empty)) ??
	                new MenuSaveData();

			float buildTimeMax = GetBuildTimeMax(SaveData.NextUpgradeLevel);
			var time = ProtectedTime.GetUTCTime();
			if (skipTimer || (SaveData != null && SaveData.NextUpgradeLevel != -1 && (SaveData.UpgradeTime == 0 || SaveData.UpgradeTime + TimeSpan.FromSeconds(buildTimeMax).Ticks <= time.Ticks)))
			{
				SaveData.UpgradeTime = 0;

				if (SaveData.NextUpgradeLevel != -1)
					SaveData.Level = SaveData.NextUpgradeLevel;

				SaveData.NextUpgradeLevel = -1;
				UpdateShop();
			}
		}

		private void UpdateShop()
		{
			if (OnUpgrade != null)
				OnUpgrade();
			OnUpdateEvent();
            Save();
        }

		public ShopUpgrade GetCurrentShopUpgrade()
		{
			if (ShopUpgrades.Length == 0) return null;
			var level = Mathf.Clamp(GetLevel(), 0, ShopUpgrades.Length - 1);
			return ShopUpgrades[level];
		}

		public T GetAddon<T>() where T : MenuAddon
		{
            return GetAddon(typeof(T)) as T;
        }
        
		public MenuAddon GetAddon(Type type)
		{
            return Array.Find(Addons, a => a.GetType() == type);
        }

        public T GetMenuTab<T>(int level) where T : MenuTab
		{
            if (ShopUpgrades.Length == 0)
            {
                return null;
            }

			level = Mathf.Clamp(level, 0, ShopUpgrades.Length - 1);

            MenuTab menuTab = ShopUpgrades[level].MenuTabs.Find((x) => x.GetType() == typeof(T));
            return menuTab as T;
		}

        public T[] GetMenuTabs<T>() where T : MenuTab
        {
            var length = ShopUpgrades.Length;
            if (length == 0)
                return null;

            var output = new T[length];

            for (int i = 0; i < length; i++)
            {
                output[i] = ShopUpgrades[i].MenuTabs.Find((x) => x.GetType() == typeof(T)) as T;
                if(output[i] == null)
                    return null;
            }
            return output;
        }

        public T GetMenuTab<T>() where T : MenuTab
		{
			return GetMenuTab<T>(GetLevel());
		}

		public void AddUpgradeItem(InventoryItem item)
		{

		}

		public float GetUpgradeItemAmount(ItemType type)
		{
			return 0;
		}
		
		protected virtual void OnUpdateEvent()
		{
			if (OnDataChange != null)
				OnDataChange();
		}

	}

	[Serializable]
	public class ShopUpgrade : ScriptableObject
	{
		public TreasureID[] TreasureRequirements;
		[HideInInspector]
		public MenuBaseData MenuBaseData;
		[I2.Loc.TermsPopup]
		public string UpgradeDescription;
		public List<InventoryItem> UpgradeItems = new List<InventoryItem>();
		public List<MenuTab> MenuTabs = new List<MenuTab>();
	}

}
