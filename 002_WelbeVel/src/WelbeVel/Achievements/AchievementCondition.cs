/*
 * Base for one achievement's progress, tracked star by star: CurrentStar indexes the condition
 * data of AchievementData, and the achievement counts as complete once CurrentStar reaches the
 * length of that array. A star can be claimed when CurrentAmount reaches MaxAmount.
 * UpdateCondition raises OnComplete once per star through waitForClaim, then OnUpdate, and saves
 * through the manager. Claim pays the star's rewards and then asks the manager for the condition
 * at the next star. SetActive hooks scene loads and calls the leave and enter hooks that
 * subclasses override to subscribe to gameplay events.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine;

using UnityEngine.SceneManagement;

using WelbeVel.Quests;

namespace WelbeVel.Achievements
{
	[Serializable]
	[DataContract]
	public abstract class AchievementCondition
	{
		protected AchievementCondition()
		{
		}

		public AchievementManager SettlementAchievementManager
		{
			get;
			set;
		}

		public AchievementData AchievementData
		{
			get;
			set;
		}

		public AchievementConditionData AchievementConditionData
		{
			get
			{
				// Returns the condition data for the current star.
				return this.AchievementData.GetAchievementCondition(this.CurrentStar);
			}
		}

		protected string _activeScene
		{
			get;
			set;
		}

		public virtual bool Enabled
		{
			get
			{
				return this._enabled;
			}
			protected set
			{
				this._enabled = value;
			}
		}

		public virtual int TotalStars
		{
			get
			{
				return this.AchievementData.AchievementConditionData.Length;
			}
		}

		public virtual bool CanShowOnlyBigUI
		{
			get
			{
				return false;
			}
		}

		public virtual bool CanShowUIProgressBar
		{
			get
			{
				return !this.IsComplete();
			}
		}

		public virtual bool CanShowUIStars
		{
			get
			{
				// Stars are shown only when there are at least three condition entries.
				return this.AchievementData.AchievementConditionData.Length >= 3;
			}
		}

		/// <summary>
		/// Not marked DataMember, so it is left out of data-contract serialisation.
		/// </summary>
		public bool[] saveData;

		[DataMember]
		public bool IsDaily;

		[DataMember]
		public long DailyEndTime;

		[DataMember]
		public int RandomRewardIndex;

		[DataMember]
		public string AchievementId;

		protected bool _enabled;

		[DataMember]
		public int CurrentStar;

		[DataMember]
		public int maxAmount;

		[DataMember]
		public int currentAmount;

		[DataMember]
		public bool waitForClaim;

		public Action<AchievementCondition> OnComplete;

		public Action<AchievementCondition> OnUpdate;

		public Action<AchievementCondition> OnClaim;

		public virtual ConditionInfo[] GetConditions()
		{
			return null;
		}

		public virtual string Description
		{
			get
			{
				return this.AchievementData.GetDescription((this.CurrentStar));
			}
		}

		public virtual string Title
		{
			get
			{
				return this.AchievementData.Title;
			}
		}

		public virtual int CurrentAmount
		{
			get
			{
				return this.currentAmount;
			}
			set
			{
				this.currentAmount = value;
			}
		}

		public virtual int MaxAmount
		{
			get
			{
				return this.maxAmount;
			}
		}

		public virtual bool ResetClaimAmount(AchievementCondition achievementCondition)
		{
			return false;
		}

		public virtual bool IsComplete()
		{
			bool result = false;
			if (this.AchievementData != null)
			{
				// With three condition entries, CurrentStar 3 is complete and 2 is not; without
				// AchievementData this returns false.
				result = (this.CurrentStar >= this.AchievementData.AchievementConditionData.Length);
			}
			return result;
		}

		public virtual bool CanClaim()
		{
			// The default target is the serialised maxAmount; for example, 5 of 5 can be claimed.
			return this.CurrentAmount >= this.MaxAmount;
		}

		public virtual QuestReward[] GetRewards()
		{
			QuestReward[] result = this.AchievementData.GetRewards(this.CurrentStar);
			// A star with no rewards falls back to one reward picked by RandomRewardIndex.
			if (result == null || result.Length == 0)
			{
				result = new QuestReward[]
				{
		            AchievementManager.GetReward(this.RandomRewardIndex)
				};
			}
			return result;
		}

		public virtual void Claim(Vector3 UILocation, Action onComplete = null)
		{
			QuestReward[] array = this.GetRewards();
			RewardHelper.ClaimRewards(array, UILocation, delegate
			{
				// Runs once the reward claim finishes; OnClaim receives the condition the manager
				// returns and is then cleared, so its handlers fire only once.
				AchievementCondition obj = this.SettlementAchievementManager.UpdateAchievement(this, this.CurrentStar + 1, this.IsDaily);
				if (this.OnClaim != null)
				{
					this.OnClaim(obj);
					this.OnClaim = null;
				}
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}

		public virtual void RefreshCondition()
		{
		}

		public void UpdateCondition()
		{
			// waitForClaim stops OnComplete from firing again on later updates while the star is
			// still unclaimed; nothing in this class sets it back.
			if (this.CanClaim() && !this.waitForClaim)
			{
				this.waitForClaim = true;
				if (this.OnComplete != null)
				{
					this.OnComplete(this);
				}
			}
			if (this.OnUpdate != null)
			{
				this.OnUpdate(this);
			}
			this.SettlementAchievementManager.Save();
		}

		public virtual void OnEnable()
		{
			SceneManager.sceneLoaded += this.OnSceneSwitch;
			// Runs the switch at once for the scene already loaded, so the enter hook fires
			// without waiting for the next load.
			this.OnSceneSwitch(SceneManager.GetActiveScene(), LoadSceneMode.Single);
		}

		public virtual void OnDisable()
		{
			SceneManager.sceneLoaded -= this.OnSceneSwitch;
			// All three leave hooks run whatever scene is active, so subclasses must handle one
			// whose enter hook never ran; in C#, removing a delegate that was never added does
			// nothing.
			this.OnDisableHub();
			this.OnDisableMissionMap();
			this.OnDisableBattleMap();
		}

		public void SetActive(bool value)
		{
			// The guard stops sceneLoaded from being subscribed twice.
			if (this.Enabled == value)
			{
				return;
			}
			if (value)
			{
				this.OnEnable();
			}
			else
			{
				this.OnDisable();
			}
			this.Enabled = value;
		}

		public virtual void Copy(ref AchievementCondition achievementCondition)
		{
		}

		public virtual void FirstTimeCreated()
		{
		}

		public virtual void OnEnterHub()
		{
		}

		public virtual void OnDisableHub()
		{
		}

		public virtual void OnEnterMissionMap()
		{
		}

		public virtual void OnDisableMissionMap()
		{
		}

		public virtual void OnEnterBattleMap()
		{
		}

		public virtual void OnDisableBattleMap()
		{
		}

		private void OnSceneSwitch(Scene scene, LoadSceneMode mode)
		{
			// Completed achievements stop reacting to scene loads, and _activeScene is not
			// updated.
			if (this.IsComplete())
			{
				return;
			}
			// Other scenes are ignored and _activeScene keeps its value; "Essentials" maps to the
			// battle-map hooks. For example, going from Hub to MissionMap calls OnDisableHub and
			// then OnEnterMissionMap.
			if (scene.name == "Hub" || scene.name == "MissionMap" || scene.name == "Essentials")
			{
				string activeScene = this._activeScene;
				if (activeScene != null)
				{
					if (!(activeScene == "Hub"))
					{
						if (!(activeScene == "MissionMap"))
						{
							if (activeScene == "Essentials")
							{
								this.OnDisableBattleMap();
							}
						}
						else
						{
							this.OnDisableMissionMap();
						}
					}
					else
					{
						this.OnDisableHub();
					}
				}
				string name = scene.name;
				if (name != null)
				{
					if (!(name == "Hub"))
					{
						if (!(name == "MissionMap"))
						{
							if (name == "Essentials")
							{
								this.OnEnterBattleMap();
							}
						}
						else
						{
							this.OnEnterMissionMap();
						}
					}
					else
					{
						this.OnEnterHub();
					}
				}
				this._activeScene = scene.name;
			}
		}
	}
}
