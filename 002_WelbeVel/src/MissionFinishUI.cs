/*
 * Runs the screen shown after a battle ends. On enable it reads the finished enemy from PlayerData
 * and applies loot, quest progress, legendary-defeat saving and dynamic difficulty. It then
 * collects gold and XP for a normal and a premium reward window into StatsBar counters.
 * UpdateRewardText counts the displayed numbers toward those counters, and DoClaim pays out the
 * window that matches the subscription and drains its display back to zero. SetXPBarsAndProgress
 * animates the level bar and calls itself once per level crossed. Every tween uses
 * SetUpdate(true), which makes it ignore time scale, so the animations still run after OnEnable
 * sets Time.timeScale to 0.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Ads;
using WelbeVel.Analytics;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.Quests;
using WelbeVel.Tools;
using WelbeVel.UI;

/// <summary>
/// Lives on the result panel; FailType set in the inspector decides whether OnEnable takes the win
/// path or the loss path.
/// </summary>
public class MissionFinishUI : MonoBehaviour
{
	[Space]
	public eFailType FailType;

	[Space]
	public UIButton RewardVideo;
	public GameObject ButtomNavButtons;
	public GameObject MissionStats;
	public StatsBar CurrentCurrency;
	public StatsBar CrewLost;

	[System.Serializable]
	public class StatsBar
	{
		public Text AmountText;
		public Transform AmountObject;
		public CanvasGroup CanvasGroup;
		/// <summary>
		/// Target value that the label counts toward. UpdateRewardText reads the label text as the
		/// starting point, so the label must hold a plain integer.
		/// </summary>
		[HideInInspector] public float CurrentAmountCount;
	}

	[Header("Audio")]
	public AudioSource audioSouce;
	public AudioClip GoldCountClip;
	public AudioClip XpCountClip;
	public AudioClip XpBarClip;
	
	/// <summary>
	/// Holds the newest XP bar sequence so SkipAllTweens can complete it. Each level-up step
	/// replaces it.
	/// </summary>
	protected Sequence XpBarSequence;
	protected Sequence UpdateRewardSequence;

	private List<Tween> tweens = new List<Tween>();
	
	[Space(5)]
	public Image LevelUpGlowImage;
	
	[Header("Level Up Reward")]
	public Transform GemReward;
	public CanvasGroup GemRewardGroup;
	
	[Header("Level up Anim")]
	public LevelUpAnim LevelUpAnimScript;

	[Header("Produce")] 
	public GameObject SlotPrefab;
	public Transform Container;
	public GameObject LootBar;

	protected MissionMap.EnemyShipData curData;
	protected List<InventoryItem> rewards;
	
	protected List<InventorySlot> slots;

	[Header("Normal Reward Window")]
	public StatsBar NormalGoldReward;
	public StatsBar NormalXpReward;
	
	[Header("Premium Reward Window")]
	public StatsBar PremiumGoldReward;
	public StatsBar PremiumXpReward;
	
	[Header("Xp section")]
	[Space(5)]
	public Image OldXpBar;
	public Image GainedXpBar;
	[Space(5)]
	public Text LevelText;
	public Text LevelPrecentText;
	[Space(5)]
	public Text XpProgressText;
	
	[Header("Colors")]
	public Color NormalColor;
	public Color PremiumColor;
	
	[Header("Subscription Depending Colored Objects")]
	public Image XpGainBar;
	public Text XpPercNumber;
	public RectTransform XpBarGlow;

	[Header("Subscription Depending Active Objects")]
	public GameObject NormalDark;
	public GameObject NormalBorder;
	public GameObject PremiumDark;
	public GameObject PremiumBorder;
	public GameObject GetPremiumButton;
	public GameObject NormalDoubleReward;
	public GameObject NormalClaimButton;
	public GameObject PremiumClaimButton;

	/// <summary>
	/// Holds only the tweens made by SetBarStats and PulseEffect; KillAllTweens kills these and
	/// nothing else.
	/// </summary>
	protected List<Tween> _tweenPool = new List<Tween>();
	public float Speed = 1;

	/// <summary>
	/// The glow width follows the fill amount linearly. For example, a fill of 0.5 gives 160 + (846
	/// - 160) * 0.5 = 503.
	/// </summary>
	private float XpGlowMaxWidth = 846;
	private float XpGlowMinWidth = 160;
	
	/// <summary>
	/// DoClaim sets this to false, which turns SkipAllTweens into a no-op during payout. Nothing
	/// here sets it back to true.
	/// </summary>
	protected bool interuptable = true;
	
	/// <summary>
	/// Handler for Account.OnXpGain, subscribed in OnEnable. It starts the bar animation for the
	/// given amount, read from the account's current level and XP.
	/// </summary>
	public virtual void AddXp(int amount)
	{
		SetXPBarsAndProgress(amount);
	}
	
	/// <summary>
	/// DOTween.KillAll(true) completes every running tween in the game, not only this panel's,
	/// before the bars are redrawn statically from the account's level and XP.
	/// </summary>
	public virtual void SkipAllTweens()
	{
		if (!interuptable) return;

		audioSouce.Stop();
		DOTween.KillAll(true);
		
		if (XpBarSequence != null)
			XpBarSequence.Kill(true);
		
		if (UpdateRewardSequence != null)
			UpdateRewardSequence.Kill(true);

		SetXPBarsAndProgress(0);
	}
	/// <summary>
	/// When level and xp are -1, the values come from Account. Explicit values mean this is a
	/// level-up continuation. Only the part of gainedXP that fits in the current level is animated;
	/// the rest is passed to a recursive call. Example: 100 needed, 80 held, 50 gained gives
	/// addedXp 20, fills to 100, then calls again with 30 at level+1 and xp 0.
	/// </summary>
	protected virtual void SetXPBarsAndProgress(int gainedXP = 0, int level = -1, int xp = -1, bool delay = true, bool EmptyOld = false)
	{
		bool isPremium = Singleton<Account>.Instance.IsPremium;

		int XPleft = gainedXP;
		int currentLevel = Singleton<Account>.Instance.Level;
		int currentXp = Singleton<Account>.Instance.Experience;

		// An explicit level arrives only from the recursive call after the bar fills, so the
		// level-up animation and punch play here for the displayed level, which is currentLevel +
		// 1.
		if (level != -1)
		{
			currentLevel = level;
			LevelUpAnimScript.ShowLevelUp(currentLevel + 1);
			LevelText.transform.DOPunchScale(new Vector3(.4f, .4f, .4f), 0.6f).SetUpdate(true);
		}

		if (xp != -1)
			currentXp = xp;

		int XPneeded = RewardManager.GetExperienceForLevelUp(currentLevel);

		// Both bars start at the same fill. GainedXpBar then tweens ahead of OldXpBar to show the
		// gain. EmptyOld zeroes both bars at the start of a new level.
		OldXpBar.fillAmount = Mathf.InverseLerp(0, XPneeded, EmptyOld ? 0 : currentXp);
		GainedXpBar.fillAmount = Mathf.InverseLerp(0, XPneeded, EmptyOld ? 0 : currentXp);

		var glowSize = XpBarGlow.sizeDelta;

		glowSize.x = Mathf.Lerp(XpGlowMinWidth, XpGlowMaxWidth, GainedXpBar.fillAmount);
		XpBarGlow.sizeDelta = glowSize;

		LevelText.text = (currentLevel + 1).ToString();
		// The percentage is floored, so 99.9% shows as 99%.
		LevelPrecentText.text = $"{Mathf.FloorToInt(currentXp / (float) XPneeded * 100)}%";

		// Premium accounts get the current XP wrapped in a rich-text color tag in PremiumColor.
		XpProgressText.text = $"{(isPremium ? "<color=#" + ColorUtility.ToHtmlStringRGB(PremiumColor) + ">" : string.Empty)}{currentXp}{(isPremium ? "</color>" : string.Empty)}/{XPneeded}";

		// The gem marker shows when the level after the displayed one is a multiple of 5. Example:
		// currentLevel 3 displays 4, and 3 + 2 = 5 gives 5 % 5 == 0.
		ShowGemReward((currentLevel + 2) % 5 == 0, false);


		// With nothing to add, the bar stays static. DOVirtual.DelayedCall ignores time scale by
		// default, so the level-up overlay still hides after 2 seconds while the game is paused.
		if (gainedXP < 1)
		{
			DOVirtual.DelayedCall(2f, () => { LevelUpAnimScript.HideLevelUp(); }); 
		
			return;
		}


		// Limits the gain to what is left in this level. XPleft keeps the overflow for the next
		// recursion.
		int addedXp = Mathf.Clamp(XPleft, 0, XPneeded - currentXp);
		XPleft -= addedXp;
		currentXp += addedXp;

		XpBarSequence = DOTween.Sequence();

		// Only the first call waits a second; recursive calls pass delay false so consecutive
		// levels chain without pauses.
		if (delay)
			XpBarSequence.SetDelay(1);

		// The fill and counter tweens are started inside this callback rather than appended to the
		// sequence. Killing XpBarSequence therefore does not stop them; the 1 second interval
		// appended next keeps the sequence in step with their 1 second duration.
		XpBarSequence.AppendCallback(() =>
			{
				audioSouce.clip = XpBarClip;
				audioSouce.Stop();

				// Cancels any fill tween still running from a previous gain so two tweens don't
				// fight over fillAmount.
				GainedXpBar.DOKill(false);

				GainedXpBar.DOFillAmount(Mathf.InverseLerp(0, XPneeded, currentXp), 1)
					.SetUpdate(true)
						.OnUpdate(() =>
							{
								// glowSize is a captured local copy of the Vector2, so the width
								// must be written back to sizeDelta on every update. A 0-duration
								// fade sets the glow alpha equal to the fill.
								glowSize.x = Mathf.Lerp(XpGlowMinWidth, XpGlowMaxWidth, GainedXpBar.fillAmount);
								XpBarGlow.GetComponent<Image>().DOFade(GainedXpBar.fillAmount, 0).SetUpdate(true);
								XpBarGlow.sizeDelta = glowSize;
							})
						.OnStart(() => { audioSouce.Play(); })
						.OnKill(() => { audioSouce.Stop();});
				
				// Counts the label from the XP held before this step up to the new total in one
				// second.
				int XpCounter = currentXp - addedXp;
				DOTween.To(() => XpCounter, x => XpCounter = x, currentXp, 1)
					.SetUpdate(true)
						.OnUpdate(() =>
						{
							XpProgressText.text = $"{(isPremium ? "<color=#" + ColorUtility.ToHtmlStringRGB(PremiumColor) + ">" : string.Empty)}{XpCounter}{(isPremium ? "</color>" : string.Empty)}/{XPneeded}";
							LevelPrecentText.text = $"{Mathf.FloorToInt(XpCounter / (float)XPneeded * 100)}%";
						});
			});
		XpBarSequence.AppendInterval(1);
		
		// Overflow left means the level is done: reset the bars, then recurse with the remainder.
		// An exact fill with no remainder also recurses, with 0 gained, so the new level is drawn
		// empty and its overlay hides after the delayed call.
		if (XPleft >= 1)
		{
			XpBarSequence.AppendCallback(() =>
			{
				OldXpBar.fillAmount = 0;
				GainedXpBar.fillAmount = 0;

				glowSize.x = 0;
				XpBarGlow.sizeDelta = glowSize;

				XpBarGlow.GetComponent<Image>().DOFade(GainedXpBar.fillAmount, 0).SetUpdate(true);
			});
			XpBarSequence.AppendInterval(0.1f);
			XpBarSequence.AppendCallback(() => { SetXPBarsAndProgress(XPleft, currentLevel + 1, 0, false, true); });
		} else if (currentXp == XPneeded) {
			XpBarSequence.AppendCallback(() =>
			{
				OldXpBar.fillAmount = 0;
				GainedXpBar.fillAmount = 0;
		
				glowSize.x = 0;
				XpBarGlow.sizeDelta = glowSize;
		
				XpBarGlow.GetComponent<Image>().DOFade(GainedXpBar.fillAmount, 0).SetUpdate(true);
			});
			XpBarSequence.AppendInterval(0.1f);
			XpBarSequence.AppendCallback(() => { SetXPBarsAndProgress(0, currentLevel + 1, 0, false, true); });
		}
		else
		{
			XpBarSequence.AppendCallback(() => { LevelUpAnimScript.HideLevelUp(); });
		}

		XpBarSequence.SetUpdate(true);
	}

	/// <summary>
	/// The object is activated even when hiding, because hiding is a fade to 0 while growing to 1.6
	/// scale. instant uses zero duration for setup on enable.
	/// </summary>
	public void ShowGemReward(bool show = true, bool instant = false)
	{
		if (GemRewardGroup != null)
		{
			GemRewardGroup.gameObject.SetActive(true);
			GemRewardGroup.DOFade(show ? 1 : 0, instant ? 0 : 0.25f).SetUpdate(true);
			GemReward.DOScale(show ? 1 : 1.6f, instant ? 0 : 0.25f).SetUpdate(true);
		}
	}

	/// <summary>
	/// Parameterless form, as called from OnPurchase; buttons are shown.
	/// </summary>
	public virtual void SetPremiumDisplay(){SetPremiumDisplay(false);}
	
	/// <summary>
	/// The dark overlay covers the window that does not match the subscription. noButtons hides
	/// every purchase and claim button while rewards are still counting; SetEndScreenResult reveals
	/// them afterward. The premium color is applied when premium and is not reverted here.
	/// </summary>
	public virtual void SetPremiumDisplay(bool noButtons)
	{
		bool isPremium = Singleton<Account>.Instance.IsPremium;
		
		if (NormalDark != null) NormalDark.SetActive(isPremium);
		if (NormalBorder != null) NormalBorder.SetActive(!isPremium);
		if (PremiumDark != null) PremiumDark.SetActive(!isPremium);
		if (PremiumBorder != null) PremiumBorder.SetActive(isPremium);
		if (GetPremiumButton != null) GetPremiumButton.SetActive(!isPremium && !noButtons);
		if (NormalDoubleReward != null) NormalDoubleReward.SetActive(!isPremium && !noButtons);
		if (NormalClaimButton != null) NormalClaimButton.SetActive(!isPremium && !noButtons);
		if (PremiumClaimButton != null) PremiumClaimButton.SetActive(isPremium && !noButtons);

		if (isPremium)
		{
			if (XpGainBar != null)
				XpGainBar.color = PremiumColor;
			
			XpBarGlow.GetComponent<Image>().color = PremiumColor;
		}
	}

	/// <summary>
	/// Order matters here. The counters and labels are zeroed before any reward is added, so the
	/// later count-up starts from "0" and int.Parse in UpdateRewardText has a valid integer. The
	/// call to UpdateRewardText below runs while the counters are still 0, so it appends no count
	/// tweens.
	/// </summary>
	protected virtual void OnEnable()
	{
		Account account = Singleton<Account>.Instance;

		foreach (IAPProduct p in Singleton<IAPManager>.Instance.GetProductGroup("subscription"))
		{
			p.OnPurchase += SetPremiumDisplay;
		}
		
		ShowGemReward((account._level + 2) %5 == 0, true);

		NormalGoldReward.CurrentAmountCount = 0;
		if (NormalGoldReward.AmountText) NormalGoldReward.AmountText.text = "0";

		NormalXpReward.CurrentAmountCount = 0;
		if (NormalXpReward.AmountText) NormalXpReward.AmountText.text = "0";

		PremiumGoldReward.CurrentAmountCount = 0;
		if (PremiumGoldReward.AmountText) PremiumGoldReward.AmountText.text = "0";
		
		PremiumXpReward.CurrentAmountCount = 0;
		if (PremiumXpReward.AmountText) PremiumXpReward.AmountText.text = "0";

		Singleton<Account>.Instance.OnXpGain += AddXp;

		if (FailType != eFailType.Failed)
		{
			SetPremiumDisplay(true);
			UpdateRewardText();
			SetXPBarsAndProgress(0);
		}
		
		// Rewards, quest progress and difficulty changes apply only when an enemy record exists.
		// Without one, SetEndScreenResult hides the stats on a win.
		curData = PlayerData.CurrentEnemy;
		if (curData != null)
		{
			if (FailType == eFailType.Complete)
			{
				// Obtained loot goes straight into the ship inventory when the panel opens, before
				// anything is claimed.
				rewards = EventManager.RequestObtainedLoot();
				if (rewards != null)
				{
					for (int i = 0, cnt = rewards.Count; i < cnt; i++)
					{
						account.AddInventoryItem(InventoryType.ShipInventory, rewards[i]);
					}
				}

				QuestManager.HandleProgression(curData.Faction, 1);

				// A beaten legendary ship is saved as defeated, so the map spawns it no more, and counts
				// for the destroy-a-legendary achievement.
				if (curData is MissionMap.LegendaryEnemyShipData legendary)
				{
					var legendaryShips = MissionMap.LegendaryShipSaveDataHelper.LoadList();
					MissionMap.LegendaryShipSaveDataHelper.SetDefeat(legendaryShips, legendary.SaveData.Id);
					MissionMap.LegendaryShipSaveDataHelper.Save(legendaryShips);
					EventManager.LegendaryDestroyed(legendary.ShipType);
				}

				AnalyticsManager.CreateEvent("Combat_Complete", "Level " + curData.Level);

				if (curData.IsMainQuest)
				{
					AnalyticsManager.CreateEvent("Quests", "Completed Main Quest " + account.CurrentMainQuestIndex);
					account.ActiveTreasureMaps.Property.Add((TreasureID) account.CurrentMainQuestIndex);
					// The quest properties and the treasure map use CurrentMainQuestIndex before
					// the increment below, so these lines must stay above it.
					var mqp = Singleton<Database>.Instance.MainQuestline.MainQuestLineProperties[Singleton<Account>.Instance.CurrentMainQuestIndex];
					int reward = RewardManager.GetMainQuestReward(mqp.LevelRequired);
					
					NormalGoldReward.CurrentAmountCount += reward;
					// Premium gold is ceil(reward * 1.5). Example: a reward of 101 gives 151.5,
					// which becomes 152.
					PremiumGoldReward.CurrentAmountCount += Mathf.CeilToInt(reward * (float)1f * 1.5f);
					
					// Both windows take the quest's XP through FinalXp; the bool selects the
					// premium calculation.
					NormalXpReward.CurrentAmountCount += account.FinalXp((int)QuestManager.MainQuest.QuestData.Experience, false);
					PremiumXpReward.CurrentAmountCount += account.FinalXp((int)QuestManager.MainQuest.QuestData.Experience, true);

					account.CurrentMainQuestIndex++;
					HubEvents.QuestCompleted();
					NotificationLogUI.RemoveNotification("startMainQuest");
					
					PlayerPrefs.SetInt("AcceptedMainQuest", 0);
					PlayerPrefs.Save();
					
					QuestManager.ClearMainQuest();
				}
				else if(curData.IsStoryQuest)
				{
					AnalyticsManager.CreateEvent("Quests", "Completed Story Quest " + account.CurrentStoryQuestIndex);
					NotificationLogUI.RemoveNotification("startStoryQuest");
					
					PlayerPrefs.SetInt("AcceptedStoryQuest", 0);
					PlayerPrefs.Save();

					// Read before CurrentStoryQuestIndex is incremented, so the reward matches the
					// quest just finished.
					var smqp = Singleton<Database>.Instance.StoryQuestline.StoryQuestLineProperties[Singleton<Account>.Instance.CurrentStoryQuestIndex];
					int reward = RewardManager.GetMainQuestReward(smqp.LevelRequired);
					
					NormalGoldReward.CurrentAmountCount += reward;
					PremiumGoldReward.CurrentAmountCount += Mathf.CeilToInt(reward * (float) 1 * 1.5f);
					
					NormalXpReward.CurrentAmountCount += account.FinalXp((int)QuestManager.StoryQuest.QuestData.Experience, false);
					PremiumXpReward.CurrentAmountCount += account.FinalXp((int)QuestManager.StoryQuest.QuestData.Experience, true);

					account.CurrentStoryQuestIndex++;
					HubEvents.QuestCompleted();
					QuestManager.CheckStoryQuest();
				}
				else
				{
					// Ordinary wins increment a stored counter under the AskToRate key.
					PlayerPrefs.SetInt("AskToRate", PlayerPrefs.GetInt("AskToRate", 0) + 1);
					
					NormalXpReward.CurrentAmountCount += account.FinalXp(curData.Experience, false);
					PremiumXpReward.CurrentAmountCount += account.FinalXp(curData.Experience, true);
					
					if (curData.GoldReward != null)
					{
						NormalGoldReward.CurrentAmountCount += (int) curData.GoldReward.Amount;
						PremiumGoldReward.CurrentAmountCount += Mathf.CeilToInt(curData.GoldReward.Amount * (float) 1.5f);
					}
					
					// On an ordinary win a negative modifier resets to 2, and DynamicDifficulty
					// always rises by exactly 1 regardless of the modifier.
					if(account.DynamicDifficultyModifier < 0) account.DynamicDifficultyModifier = 2;

					account.DynamicDifficulty++;
				}
				
				// Registered only on a win with an enemy record; OnDisable unregisters the same
				// key whenever curData is set.
				Singleton<EscapeHandler>.Instance.Register(8, delegate { Singleton<LoadInScenes>.Instance.LoadMissionMap(); });
			}
			else
			{
				AnalyticsManager.CreateEvent("Combat_Failed", "Level " + curData.Level);

				var StoryQuestData = QuestManager.GetQuest<StoryQuestData>();
				
				if (curData.IsStoryQuest)
				{
					// Losing StoryQuest1 to StoryQuest3 leaves for the mission map at once. The
					// return skips the currency display, SetEndScreenResult and the time-scale
					// pause.
					switch (StoryQuestData.StoryQuestID)
					{
						case StoryQuestID.StoryQuest1:
						case StoryQuestID.StoryQuest2:
						case StoryQuestID.StoryQuest3:
							Singleton<LoadInScenes>.Instance.LoadMissionMap();
							return;
					}
				}

				if (!curData.IsMainQuest)
				{
					// On a non-main-quest loss, a positive modifier flips to -2, otherwise it
					// drops by 1, and it is then added to the difficulty. Example: 2 becomes -2,
					// so difficulty falls by 2; a second loss makes it -3 and difficulty falls by
					// 3 more.
					if(account.DynamicDifficultyModifier > 0) account.DynamicDifficultyModifier = -2;
					else account.DynamicDifficultyModifier--;
					
					account.DynamicDifficulty += account.DynamicDifficultyModifier;
				}
			}
		}

		CurrentCurrency.AmountText.text = account.HardCurrencyProperty.Property.ToString();
		CurrentCurrency.CurrentAmountCount = account.HardCurrencyProperty.Property;

		SetEndScreenResult();

		PlayerHealth playerHealth = FindObjectOfType<PlayerHealth>();
		// FailType is checked first, so playerHealth is only dereferenced on a loss; the saved
		// health is then set to 0.1 when the player is not alive.
		if (FailType == eFailType.Failed && !playerHealth.IsAlive())
		{
			PlayerData.SetHealth(0.1f);
		}

        // Pauses gameplay; every tween on this panel runs on unscaled time and keeps animating.
        Time.timeScale = 0;
        
        AnalyticsManager.CreateScreen("End_Result");
	}

	/// <summary>
	/// Undoes the OnEnable subscriptions. OnDestroy removes the product handlers again; removing a
	/// delegate that is not attached does nothing in C#.
	/// </summary>
	protected virtual void OnDisable()
	{
		Singleton<Account>.Instance.OnXpGain -= AddXp;
		
		foreach (IAPProduct p in Singleton<IAPManager>.Instance.GetProductGroup("subscription"))
		{
			p.OnPurchase -= SetPremiumDisplay;
		}

		if (curData != null)
		{
			Singleton<EscapeHandler>.Instance.UnRegister(8);
		}
	}

	private void OnDestroy()
	{
		foreach (IAPProduct p in Singleton<IAPManager>.Instance.GetProductGroup("subscription"))
		{
			p.OnPurchase -= SetPremiumDisplay;
		}
		
		Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnPurchase);
	}

	/// <summary>
	/// The IAPManager listener lives for the object's whole lifetime and is removed only in
	/// OnDestroy, unlike the per-enable subscriptions.
	/// </summary>
	protected virtual void Awake()
	{
		if (RewardVideo != null)
		{
			RewardVideo.onClick.AddListener(OnClick);
		}

		Singleton<IAPManager>.Instance.OnPurchase.AddListener(OnPurchase);
	}

	private void OnPurchase(IAPProduct product)
	{
		SetPremiumDisplay();
	}

	/// <summary>
	/// A win with an enemy counts both windows up from zero, one second per bar, and reveals the
	/// subscription-specific buttons only after counting ends. A loss hides the loot bar.
	/// </summary>
	protected virtual void SetEndScreenResult()
	{
		switch (FailType)
		{
			case eFailType.Complete:
			{
				if (curData == null)
				{
					if (MissionStats != null) MissionStats.SetActive(false);
				}
				else
				{
					UpdateRewardText(false, 1, 1, false, false).OnComplete(() =>
					{
						bool isPremium = Singleton<Account>.Instance.IsPremium;

						if (GetPremiumButton != null) GetPremiumButton.SetActive(!isPremium);
						if (NormalDoubleReward != null) NormalDoubleReward.SetActive(!isPremium);
						if (NormalClaimButton != null) NormalClaimButton.SetActive(!isPremium);
						if (PremiumClaimButton != null) PremiumClaimButton.SetActive(isPremium);
					});
				}

				EventManager.MissionWon();
			}
				break;
			case eFailType.Failed:
			{
				if (LootBar != null) LootBar.SetActive(false);

				EventManager.MissionLost();
			}
				break;
		}
	}

	/// <summary>
	/// intVar is captured by the closures and counts from its start value to the counter as it
	/// stood when the tween was built. With drain there is no sound and no punch; otherwise the
	/// object punches CurrentAmountCount / 3 times, each loop lasting duration / count * 3.
	/// Example: 30 over 1 second gives 10 loops of 0.1 seconds, followed by one larger punch.
	/// </summary>
	protected Tween TextTween(int intVar,float duration, StatsBar statbar, bool drain, AudioClip clip)
	{
		return DOTween.To(() => intVar, x => intVar = x, (int) statbar.CurrentAmountCount, duration)
			.SetUpdate(true)
				.OnUpdate(() =>
				{
					statbar.AmountText.text = intVar.ToString();
					
				})
					.OnStart(() =>
						{
							if (!drain)
							{
								audioSouce.clip = clip;
								audioSouce.Play();

								statbar.AmountObject.DOPunchScale(new Vector3(.4f, .4f, .4f), duration / statbar.CurrentAmountCount * 3f).SetUpdate(true)
									.SetLoops((int)statbar.CurrentAmountCount/3, LoopType.Incremental)
										.OnComplete(() =>
										{
											statbar.AmountObject.DOPunchScale(new Vector3(.6f, .6f, .6f), 0.6f).SetUpdate(true);
										});


							}
						});
	}

	/// <summary>
	/// Builds a fresh sequence that runs sequentially through normal gold, normal XP, premium gold
	/// and premium XP. Only labels that differ from their counter are appended. Without drain, both
	/// windows animate. With drain, only the window matching the subscription animates, unless a
	/// force flag is set; because of precedence, each force flag is checked on its own. The
	/// sequence is returned so callers can attach OnComplete.
	/// </summary>
	public Sequence UpdateRewardText(bool drain = false, float goldDuration = 1, float xpDuration = 1, bool forceNormal = false, bool forcePremium = false)
	{
		UpdateRewardSequence = DOTween.Sequence();

		bool isPremium = Singleton<Account>.Instance.IsPremium;
		
		if (!drain || (drain && !isPremium || forceNormal))
		{
			if (NormalGoldReward.AmountText)
			{
				int attempt = int.Parse(NormalGoldReward.AmountText.text);

				if (attempt != (int)NormalGoldReward.CurrentAmountCount)
				{
					UpdateRewardSequence.Append(TextTween(attempt, goldDuration, NormalGoldReward, drain, GoldCountClip));
				}
			}

			if (NormalXpReward.AmountText)
			{
				int attempt = int.Parse(NormalXpReward.AmountText.text);
				if (attempt != (int)NormalXpReward.CurrentAmountCount)
				{
					UpdateRewardSequence.Append(TextTween(attempt, xpDuration, NormalXpReward, drain, XpCountClip));
				}
			}
		}
		
		if (!drain || (drain && isPremium || forcePremium))
		{
			if (PremiumGoldReward.AmountText)
			{
				int attempt = int.Parse(PremiumGoldReward.AmountText.text);

				if (attempt != (int)PremiumGoldReward.CurrentAmountCount)
				{
					UpdateRewardSequence.Append(TextTween(attempt, goldDuration, PremiumGoldReward, drain, GoldCountClip));
				}
			}

			if (PremiumXpReward.AmountText)
			{
				int attempt = int.Parse(PremiumXpReward.AmountText.text);

				if (attempt != (int)PremiumXpReward.CurrentAmountCount)
				{
					UpdateRewardSequence.Append(TextTween(attempt, xpDuration, PremiumXpReward, drain, XpCountClip));
				}
			}
		}

		// Count-ups play audio and drains do not, so the stop is needed only for count-ups.
		if(!drain) UpdateRewardSequence.AppendCallback(() => { audioSouce.Stop(); });
		UpdateRewardSequence.SetUpdate(true);
		return UpdateRewardSequence;
	}

	/// <summary>
	/// Tweens the counter from its current value to the gold argument over Speed seconds and writes
	/// it as "+ n". The tween goes into _tweenPool. With fade, the group is set to transparent
	/// immediately and fades in after the same delay.
	/// </summary>
	protected void SetBarStats(StatsBar statsBar, float delay, float cash = 0, float gold = 0, bool invert = false, bool fade = true)
	{
		if (statsBar.AmountText != null)
		{
			Tween animation = DOVirtual.Float(statsBar.CurrentAmountCount, gold, Speed, a =>
			{
				statsBar.CurrentAmountCount = a;
				statsBar.AmountText.text = "+ " + Mathf.Round(a);
			}).SetUpdate(true).SetDelay(delay);
			
			_tweenPool.Add(animation);
		}

		if (statsBar.CanvasGroup != null && fade)
		{
			statsBar.CanvasGroup.alpha = 0;
			statsBar.CanvasGroup.DOFade(1, 0.5f).SetUpdate(true).SetDelay(delay);
		}
	}

	/// <summary>
	/// Shows the counter's current value, then punches the object with 5 vibrations after the
	/// delay. The tween is pooled for KillAllTweens.
	/// </summary>
	protected void PulseEffect(StatsBar CurrentAmount, float delay)
	{
		if (CurrentAmount.AmountObject != null)
		{
			if (CurrentAmount.AmountText != null)
			{
				CurrentAmount.AmountText.text = CurrentAmount.CurrentAmountCount.ToString();
			}
			
			Tween beat = CurrentAmount.AmountObject.DOPunchScale(new Vector3(.4f, .4f, .4f), 0.6f, 5).SetUpdate(true).SetDelay(delay);
			_tweenPool.Add(beat);
		}
	}

	/// <summary>
	/// A watched rewarded video ends in RewardVideoComplete.
	/// </summary>
	protected void OnClick()
	{
		AnalyticsManager.CreateEvent("VideoRewards", "Watch Double Reward after Win");
		VideoAdHandler.ShowRewardVideo(RewardVideoComplete);
	}
	
	/// <summary>
	/// Uses ?. so null entries are skipped, then empties the pool so killed tweens are not kept.
	/// </summary>
	public void KillAllTweens()
	{
		foreach (Tween tw in _tweenPool)
		{
			tw?.Kill();
		}
		
		_tweenPool.Clear();
	}

	/// <summary>
	/// Only the normal window grows, by ceil(x * 1.5): 75 gold becomes 113. The labels then count
	/// up from their shown values. The button is disabled so the bonus cannot be taken twice.
	/// </summary>
	protected virtual void RewardVideoComplete()
	{
		NormalGoldReward.CurrentAmountCount = Mathf.CeilToInt((NormalGoldReward.CurrentAmountCount * 1.5f));
		NormalXpReward.CurrentAmountCount = Mathf.CeilToInt((NormalXpReward.CurrentAmountCount * 1.5f));
		UpdateRewardText();

		RewardVideo.Interactable = false;
		Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
		
		AnalyticsManager.CreateEvent("VideoRewards", "Complete Double Reward after Win");
	}

	/// <summary>
	/// Pays only the window that matches the subscription, then zeroes its counters so the
	/// following drain counts its labels down to 0. The XP drain lasts 1 second plus 1 per level
	/// the gain would cross. Every claim and purchase button is hidden so a second claim can't
	/// start, and navigation appears only once draining ends.
	/// </summary>
	public void DoClaim()
	{
		float duration = 1;
		interuptable = false;

		if (Account.Instance.IsPremium)
		{
			Account.Instance.HardCurrencyProperty.AddCurrency((int)PremiumGoldReward.CurrentAmountCount, PremiumGoldReward.AmountText.transform.position);
			CurrentCurrency.CurrentAmountCount = Account.Instance.HardCurrencyProperty.Property;
			PulseEffect(CurrentCurrency, 0);
			duration += Account.Instance.WouldGainXLevelForXP((int)PremiumXpReward.CurrentAmountCount);
			Account.Instance.GainExperience((int)PremiumXpReward.CurrentAmountCount);
			
			PremiumGoldReward.CurrentAmountCount = 0;
			PremiumXpReward.CurrentAmountCount = 0;
		}
		else
		{
			Account.Instance.HardCurrencyProperty.AddCurrency((int)NormalGoldReward.CurrentAmountCount, NormalGoldReward.AmountText.transform.position);
			CurrentCurrency.CurrentAmountCount = Account.Instance.HardCurrencyProperty.Property;
			PulseEffect(CurrentCurrency, 0);
			duration += Account.Instance.WouldGainXLevelForXP((int)NormalXpReward.CurrentAmountCount);
			Account.Instance.GainExperience((int)NormalXpReward.CurrentAmountCount);
			
			RewardVideo.Interactable = false;
			NormalGoldReward.CurrentAmountCount = 0;
			NormalXpReward.CurrentAmountCount = 0;
		}

		NormalClaimButton.SetActive(false);
		PremiumClaimButton.SetActive(false);
		NormalDoubleReward.SetActive(false);
		GetPremiumButton.SetActive(false);
		
		UpdateRewardText(true, 1f, duration).OnComplete(()=> { ButtomNavButtons.SetActive(true); });
	}

	/// <summary>
	/// A watched rewarded video ends in GoToPort.
	/// </summary>
	public void OnPortClick()
	{
		AnalyticsManager.CreateEvent("VideoRewards", "Watch Fast Travel");
		VideoAdHandler.ShowRewardVideo(GoToPort);
	}

	/// <summary>
	/// A running convoy settlement quest saves ally health before the scene changes. A loss drops
	/// the inventory on death; a win turns off the advertisement and logs the fast travel. Both
	/// then load the menu.
	/// </summary>
	public void GoToPort()
	{
		Quest currentSqd = QuestManager.GetCurrentSettlementQuestData();
		
		if (currentSqd != null)
		{
			var qd = currentSqd.QuestData as SettlementQuestMissionData;
			if (qd != null && qd.SettlementQuestData.GetType() == typeof(SettlementConvoyQuest))
			{
				EventManager.SaveAllyHealth();
			}
		}

		if (FailType == eFailType.Failed)
		{
			Singleton<Account>.Instance.DropInventoryOnDeath();
		}
		else
		{
			Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
			
			AnalyticsManager.CreateEvent("VideoRewards", "Complete Fast Travel");
		}
		
		Singleton<LoadInScenes>.Instance.LoadMenu();
	}

	public void OnKeepCargoClick()
	{
		AnalyticsManager.CreateEvent("VideoRewards", "Watch Keep Cargo after Death");
		VideoAdHandler.ShowRewardVideo(KeepCargo);
	}

	/// <summary>
	/// Same exit as a loss in GoToPort, but without DropInventoryOnDeath, so the cargo stays.
	/// </summary>
	protected void KeepCargo()
	{
		Quest currentSqd = QuestManager.GetCurrentSettlementQuestData();
		if (currentSqd != null)
		{
			var qd = currentSqd.QuestData as SettlementQuestMissionData;
			if (qd != null && qd.SettlementQuestData.GetType() == typeof(SettlementConvoyQuest))
			{
				EventManager.SaveAllyHealth();
			}
		}
		AnalyticsManager.CreateEvent("VideoRewards", "Complete Keep Cargo after Death");

		Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
		Singleton<LoadInScenes>.Instance.LoadMenu();
	}

	/// <summary>
	/// Only non-premium accounts get the IAP menu, opened on a fixed tab.
	/// </summary>
	protected void OpenShop()
	{
		if (!Singleton<Account>.Instance.IsPremium)
		{
			MenuInfo menuInfo = MenuManager.Instance.OpenMenu("Global/IAP");
			Transform obj = menuInfo.MenuRect;
			UISwitchMenu menu = obj.GetComponent<UISwitchMenu>();
			menu.SetSelection(5);

		}
	}

	/// <summary>
	/// Failed is the default value 0, so a panel left unset in the inspector takes the loss path.
	/// </summary>
	public enum eFailType{Failed, Complete}
}
