/*
 * Singleton that owns all achievement progress, made up of permanent achievements built from
 * AchievementsData and a rotating daily set drawn from DailyAchievementData. Load reads both lists
 * from SecurePlayerPrefs, drops entries whose id no longer matches any data, creates missing ones,
 * and passes each through ConstructAchievement so its events reach the static actions that the UI
 * listens to. UpdateAchievement swaps a condition for its next star tier.
 * GenerateDailyAchievements rerolls the daily set once its end time passes, which is checked in
 * Load and in every Update, and Save writes both lists back. Remote config fetches can switch
 * single conditions on or off.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WelbeVel.Quests;
using WelbeVel.RemoteConfig;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
namespace WelbeVel.Achievements
{
	public class AchievementManager : Singleton<AchievementManager>
	{
		public static Action<AchievementCondition> OnAchievementComplete;
		public static Action<AchievementCondition> OnAchievementUpdate;
		public static Action<AchievementCondition> OnAchievementClaim;
		public static Action OnNewDailyAchievementUpdate;

		public AchievementData[] AchievementsData;
		public AchievementData[] DailyAchievementData;

		public const int DailyResetTime = 12;

		public int MaxDailyAchievements = 4;
		public QuestReward[] RandomReward;
		protected DG.Tweening.Tween _dailyAchievementTimer;
		protected List<AchievementCondition> _achievementConditions;
		protected List<AchievementCondition> _dailyAchievementsCondition;
		/// <summary>
		/// Returns null when no singleton exists; otherwise it makes sure the lists are loaded and
		/// hands back a new array, not the list itself.
		/// </summary>
		public static AchievementCondition[] GetDailyAchievementsCondition()
		{
			if (Instance == null)
			{
				return null;
			}
			// Load returns at once when the lists already exist, so only the first call does real
			// work.
			Instance.Load();
			return Instance._dailyAchievementsCondition.ToArray();
		}

		public static AchievementData FindDailyAchievementData(string id)
		{
			return Array.Find(Instance.DailyAchievementData, a => a != null && a.AchievementId == id);
		}

		public static AchievementCondition GetAchievementCondition(string id)
		{
			Instance.Load();
			if (Instance._achievementConditions == null)
			{
				return null;
			}
			return Instance._achievementConditions.Find(a => a != null && a.AchievementId == id);
		}

		public static QuestReward GetReward(int index)
		{
			// Clamp keeps any index in range; index 7 with 3 rewards returns the last reward.
			return Instance.RandomReward[UnityEngine.Mathf.Clamp(index, 0, Instance.RandomReward.Length - 1)];
		}

		public static AchievementData GetAchievementData(string id)
		{
			Instance.Load();
			if (Instance._achievementConditions == null)
			{
				return null;
			}
			return Array.Find(Instance.AchievementsData, a => a != null && a.AchievementId == id);
		}

		protected void AchievementComplete(AchievementCondition achievementCondition)
		{
			OnAchievementComplete?.Invoke(achievementCondition);
		}

		protected void AchievementUpdate(AchievementCondition achievementCondition)
		{
			OnAchievementUpdate?.Invoke(achievementCondition);
		}

		protected void AchievementClaim(AchievementCondition achievementCondition)
		{
			OnAchievementClaim?.Invoke(achievementCondition);
		}

		protected override void Ini()
		{
			// Saved data that arrives later forces a reload, because forceLoad skips Load's early
			// return.
			SecurePlayerPrefs.OnDataLoaded += () =>
			{
				Load(true);
			};
			Load();
			RemoteConfig.RemoteConfig.AddFetch(Fetch);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			RemoteConfig.RemoteConfig.RemoveFetch(Fetch);
		}

		protected void Fetch()
		{
			RemoteConfigSetActive(_achievementConditions);
			RemoteConfigSetActive(_dailyAchievementsCondition);
		}

		/// <summary>
		/// A condition is active only while every key in RemoteConfigKey reads true; the loop stops
		/// at the first false, and an empty key array leaves it active.
		/// </summary>
		protected void RemoteConfigSetActive(List<AchievementCondition> conditions)
		{
			foreach (var item in conditions)
			{
				if (item == null || item.AchievementData == null || item.AchievementData.RemoteConfigKey == null)
				{
					continue;
				}

				bool active = true;
				foreach (var key in item.AchievementData.RemoteConfigKey)
				{
					active = RemoteConfig.RemoteConfig.GetBool(key);
					if (!active)
					{
						break;
					}
				}
				item.SetActive(active);
			}
		}

		//returns the next level completed item
		public virtual AchievementCondition UpdateAchievement(AchievementCondition achievementCondition, int starLvl, bool isDaily)
		{
			// When starLvl names a tier that exists, a fresh condition for that tier replaces the
			// old one at the same index, or is appended if the old one isn't in the list. Past the
			// last tier, the same condition is kept and only its star is updated.
			List<AchievementCondition> conditions = isDaily ? _dailyAchievementsCondition : _achievementConditions;
			AchievementCondition currentAchievement = null;
			if (starLvl < achievementCondition.AchievementData.AchievementConditionData.Length)
			{
				int oldIndex = conditions.FindIndex(a => a == achievementCondition);
				currentAchievement = achievementCondition.AchievementData.GetNewAchievementCondition(starLvl);
				currentAchievement.AchievementId = achievementCondition.AchievementId;
				currentAchievement.AchievementData = achievementCondition.AchievementData;
				// Handlers move over to the new tier, so the manager's events keep firing for it.
				currentAchievement.OnComplete += achievementCondition.OnComplete;
				currentAchievement.OnUpdate += achievementCondition.OnUpdate;
				currentAchievement.OnClaim += achievementCondition.OnClaim;
				currentAchievement.CurrentStar = starLvl;

				// When ResetClaimAmount returns false, extra progress carries over to the new
				// tier: 12 of 10 gives 2, and the result is never below 0.
				if (!achievementCondition.ResetClaimAmount(currentAchievement))
				{
					currentAchievement.CurrentAmount = UnityEngine.Mathf.Max(achievementCondition.CurrentAmount - achievementCondition.MaxAmount, 0);
				}
				currentAchievement.FirstTimeCreated();
				currentAchievement.SettlementAchievementManager = this;

				// Copy runs after the carry-over and FirstTimeCreated, so whatever it passes from
				// the old condition is applied last.
				achievementCondition.Copy(ref currentAchievement);
				currentAchievement.SetActive(true);

				if (oldIndex != -1)
				{
					conditions[oldIndex] = currentAchievement;
				}
				else
				{
					conditions.Add(currentAchievement);
				}
			}
			else
			{
				currentAchievement = achievementCondition;
				achievementCondition.CurrentStar = starLvl;
			}

			// The old condition loses its complete and update handlers, so it raises no further
			// events of those kinds. OnClaim stays attached.
			achievementCondition.OnComplete = null;
			achievementCondition.OnUpdate = null;

			AchievementUpdate(currentAchievement);
			// On the final tier currentAchievement is this same object, so the returned condition
			// ends up inactive.
			achievementCondition.SetActive(false);
			Save();
			return currentAchievement;
		}

		/// <summary>
		/// Deactivates and drops the current daily set. It then picks up to MaxDailyAchievements
		/// randomizable entries and appends every entry that can't be randomized.
		/// </summary>
		protected virtual void GenerateDailyAchievements()
		{
			foreach (var item in _dailyAchievementsCondition)
			{
				item.SetActive(false);
			}
			_dailyAchievementsCondition.Clear();
			List<AchievementData> achievementsToRandomized = new List<AchievementData>(DailyAchievementData);
			achievementsToRandomized.RemoveAll(a =>
			{
				return a == null || !a.CanBeRandomized;
			});
			for (int i = 0; i < MaxDailyAchievements; i++)
			{
				if (achievementsToRandomized.Count == 0)
				{
					break;
				}

				// Integer Random.Range already excludes its upper bound; Min keeps the index
				// within the last element as well.
				int random = UnityEngine.Mathf.Min(UnityEngine.Random.Range(0, achievementsToRandomized.Count), achievementsToRandomized.Count - 1);
				AchievementData achievementData = achievementsToRandomized[random];
				// Removes every candidate whose tier-0 condition has the same runtime type as the
				// pick, including the pick itself. This allows at most one random daily of each
				// condition type.
				achievementsToRandomized.RemoveAll(a => a.GetAchievementCondition(0).GetType() == achievementData.GetAchievementCondition(0).GetType());
				AchievementCondition achievementCondition = achievementData.GetNewAchievementCondition(0);
				achievementCondition.IsDaily = true;
				// Each daily ends 12 hours after generation in ProtectedTime's UTC. Load and
				// Update only check element 0, so the whole set shares that deadline.
				achievementCondition.DailyEndTime = ProtectedTime.GetUTCTime().AddHours(12).Ticks;
				_dailyAchievementsCondition.Add(achievementCondition);
				ConstructAchievement(achievementCondition, achievementData);
				achievementCondition.FirstTimeCreated();

			}

			// Non-randomizable dailies are added every time, regardless of MaxDailyAchievements.
			AchievementData[] alwaysOnAchievements = Array.FindAll(DailyAchievementData, a => a != null && !a.CanBeRandomized);
			foreach (var item in alwaysOnAchievements)
			{
				AchievementCondition achievementCondition = item.GetNewAchievementCondition(0);
				achievementCondition.IsDaily = true;
				achievementCondition.DailyEndTime = ProtectedTime.GetUTCTime().AddHours(12).Ticks;
				_dailyAchievementsCondition.Add(achievementCondition);
				ConstructAchievement(achievementCondition, item);
				achievementCondition.FirstTimeCreated();
			}

			OnNewDailyAchievementUpdate?.Invoke();
		}

		/// <summary>
		/// Binds the condition to its data and to this manager and rolls a reward index. Only
		/// conditions that aren't complete get handlers and are activated.
		/// </summary>
		protected virtual void ConstructAchievement(AchievementCondition achievementCondition, AchievementData achievementData)
		{
			achievementCondition.AchievementId = achievementData.AchievementId;
			achievementCondition.SettlementAchievementManager = this;
			achievementCondition.AchievementData = achievementData;
			// Integer Random.Range returns a value from 0 to Length - 1. Callers that load saved
			// conditions put the old index back afterwards.
			achievementCondition.RandomRewardIndex = UnityEngine.Random.Range(0, RandomReward.Length);
			if (!achievementCondition.IsComplete())
			{
				achievementCondition.OnComplete += AchievementComplete;
				achievementCondition.OnUpdate += AchievementUpdate;
				achievementCondition.OnClaim += AchievementClaim;
				achievementCondition.SetActive(true);
			}
		}

		public virtual void Load(bool forceLoad = false)
		{
			// Without forceLoad this runs once. A forced reload first deactivates the old
			// instances so they stop tracking progress.
			if (_achievementConditions != null && forceLoad == false)
			{
				return;
			}

			if (_achievementConditions != null)
			{
				foreach (var item in _achievementConditions)
				{
					item.SetActive(false);
				}
			}
			// TypeNameHandling.Auto stores the concrete condition subclass so it survives the
			// round trip; a null result becomes an empty list.
			_achievementConditions = SerializeToString.JsonDeserializeFromString<List<AchievementCondition>>(SecurePlayerPrefs.GetString("AchievementData", string.Empty), TypeNameHandling.Auto);
			if (_achievementConditions == null)
			{
				_achievementConditions = new List<AchievementCondition>();
			}
			// Drops null entries and saved conditions whose id no longer appears in
			// AchievementsData.
			_achievementConditions.RemoveAll(a => a == null || Array.Find(AchievementsData, b => b.AchievementId == a.AchievementId) == null);

			int length = AchievementsData.Length;
			for (int i = 0; i < length; i++)
			{
				AchievementData data = AchievementsData[i];
				var achievement = _achievementConditions.Find(a => a.AchievementId == data.AchievementId);
				bool isNewAchievement = false;
				if (achievement == null)
				{
					isNewAchievement = true;
					// Data with no saved condition gets a new tier-0 condition; data that yields
					// none is skipped.
					achievement = data.GetNewAchievementCondition(0);
					if (achievement == null)
					{
						continue;
					}
					_achievementConditions.Add(achievement);
				}
				// ConstructAchievement rerolls the reward index, so the saved index is captured
				// here and restored for existing achievements. New ones keep the fresh roll.
				int rewardIndex = achievement.RandomRewardIndex;
				ConstructAchievement(achievement, data);
				if (isNewAchievement)
				{
					achievement.FirstTimeCreated();
				}
				else
				{
					achievement.RandomRewardIndex = rewardIndex;
				}
			}
			if (_dailyAchievementsCondition != null)
			{
				foreach (var item in _dailyAchievementsCondition)
				{
					item.SetActive(false);
				}
			}
			_dailyAchievementsCondition = SerializeToString.JsonDeserializeFromString<List<AchievementCondition>>(SecurePlayerPrefs.GetString("DailyAchievementData", string.Empty), TypeNameHandling.Auto);
			if (_dailyAchievementsCondition == null)
			{
				_dailyAchievementsCondition = new List<AchievementCondition>();
			}

			_dailyAchievementsCondition.RemoveAll(a => a == null || Array.Find(DailyAchievementData, b => b.AchievementId == a.AchievementId) == null);

			length = _dailyAchievementsCondition.Count;
			// An empty daily list or an expired first entry triggers a new set and an immediate
			// save. Otherwise the saved dailies are rewired and keep their reward indices.
			if (length == 0 || _dailyAchievementsCondition[0].DailyEndTime < ProtectedTime.GetUTCTime().Ticks)
			{
				GenerateDailyAchievements();
				Save();
			}
			else
			{
				for (int i = 0; i < length; i++)
				{
					int rewardIndex = _dailyAchievementsCondition[i].RandomRewardIndex;
					ConstructAchievement(_dailyAchievementsCondition[i], FindDailyAchievementData(_dailyAchievementsCondition[i].AchievementId));
					_dailyAchievementsCondition[i].RandomRewardIndex = rewardIndex;
				}
			}
		}

		protected void Update()
		{

			// Runs every frame, so the daily set rolls over as soon as its deadline passes during
			// play.
			if (_dailyAchievementsCondition == null || _dailyAchievementsCondition.Count == 0)
			{
				return;
			}

			if (_dailyAchievementsCondition[0].DailyEndTime < ProtectedTime.GetUTCTime().Ticks)
			{
				GenerateDailyAchievements();
				Save();
			}
		}

		public virtual void Save()
		{
			// The daily list is written only once it exists; both keys match the ones Load reads.
			if (_dailyAchievementsCondition != null)
			{
				SecurePlayerPrefs.SetString("DailyAchievementData", SerializeToString.JsonSerializeToString(_dailyAchievementsCondition, TypeNameHandling.Auto));
			}

			SecurePlayerPrefs.SetString("AchievementData", SerializeToString.JsonSerializeToString(_achievementConditions, TypeNameHandling.Auto));
			SecurePlayerPrefs.Save();
		}
	}
}
