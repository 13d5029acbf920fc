/*
 * Provides a debug menu that works only when the store manager reports test mode, letting a tester
 * change quests, treasure maps, faction affinity, player level, mission outcome, time scale, a
 * time offset and remote config values. Awake builds the faction and remote-config dropdowns and
 * hooks scene changes so the time-scale label stays current. The public methods serve as UI
 * callbacks, and each acts directly on singletons or on the first matching object in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;
using WelbeVel.RemoteConfig;
using WelbeVel.TimeTools;
using WelbeVel.IAP;
using WelbeVel.SocialPlatforms;


public class CheatMenu : MonoBehaviour 
{
    public GameObject CheatMenuObj;
    public Text TimeScaleText;
    public Dropdown FactionsDropdown;
    [Header("RemoteConfig")]
    public Dropdown RemoteConfigDropdown;
    public InputField RemoteConfigInputField;

    protected Factions _Currentfaction;
    
    protected void Awake() 
    {
        // Outside test mode the menu object is hidden and none of the setup or subscription below
        // runs.
        bool IsTestMode = IAPManager.Instance.TestMode;
        CheatMenuObj.SetActive(IsTestMode);

        if (IsTestMode)
        {
            // The menu survives scene loads, so the scene-change hook below refreshes its label in
            // each new scene.
            DontDestroyOnLoad(gameObject);

            InitAffinity();
            UpdateTimeScaleText();
            InitRemoteConfig();
            SceneManager.activeSceneChanged += ChangedActiveScene;
        }
    }

    private void ChangedActiveScene(Scene current, Scene next)
    {
        UpdateTimeScaleText();
    }

    protected void OnDestroy()
    {
        // This runs even if Awake never subscribed, and removing a handler that was never added
        // does nothing in C#.
        SceneManager.activeSceneChanged -= ChangedActiveScene;
    }

    [ContextMenu("UnLock Quest Cheat")]
    public void UnLockQuestCheat()
    {

        // Each quest cheat goes to the first SettlementQuestsUI in the scene and does nothing if
        // none is loaded.
        SettlementQuestsUI questUI = FindObjectOfType<SettlementQuestsUI>();
        if (questUI != null)
            questUI.UnLockQuestCheat();
    }


    [ContextMenu("UnLock All Quest Cheat")]
    public void UnLockAllQuestCheat()
    {

        SettlementQuestsUI questUI = FindObjectOfType<SettlementQuestsUI>();
        if (questUI != null)
            questUI.UnLockAllQuestCheat();
    }

    public void UnlockTreasureMaps()
    {
        // Both lists are cleared first so that IDs 0 to 9 end up exactly once in each.
        Account.Instance.CollectedTreasures.Property.Clear();
        Account.Instance.ActiveTreasureMaps.Property.Clear();

        for (int i = 0; i < 10; ++i)
        {
            Account.Instance.ActiveTreasureMaps.Property.Add((TreasureID)i);
            Account.Instance.CollectedTreasures.Property.Add((TreasureID)i);
        }
    }

    public void CompleteParentSettlementQuest()
    {
        SettlementQuestsUI questUI = FindObjectOfType<SettlementQuestsUI>();
        if (questUI != null)
            questUI.UnLockParentSettlementCheat();
    }

    protected void InitAffinity()
    {
        string[] factionsEnum = Enum.GetNames(typeof(Factions));
        List<Dropdown.OptionData> items = new List<Dropdown.OptionData>();
        // Options are added in enum-name order, and the affinity buttons cast the dropdown index
        // straight to Factions, so that order must match the enum's values.
        for (int i = 0; i < factionsEnum.Length; i++)
        {
            Dropdown.OptionData item = new Dropdown.OptionData(factionsEnum[i]);
            items.Add(item);
        }
        FactionsDropdown.AddOptions(items);
    }

    public void AddAffinity()
    {
        _Currentfaction = (Factions)FactionsDropdown.value;
        // Each press moves the chosen faction's affinity by 0.2 and saves at once.
        NationsManager.AddAffinity(_Currentfaction, 0.2f);

        NationsManager.Save();
    }

    public void SubtractAffinity()
    {
        _Currentfaction = (Factions)FactionsDropdown.value;
        NationsManager.AddAffinity(_Currentfaction, -0.2f);
       
        NationsManager.Save();
    }

    public void AddLevel()
    {
        SetLevel(1);
    }

    public void SubtractLevel()
    {
        SetLevel(-1);
    }

    protected void SetLevel(int lvl)
    {
        // A change that would leave the level at zero or below is ignored: at level 1, subtracting
        // 1 gives 0, so nothing happens.
        if (Account.Instance.Level + lvl > 0)
        {
            Account.Instance.Level += lvl;
            // The header is given one more than the stored level, and stats are incremented by
            // lvl, so lowering the level passes -1.
            HeaderUI.UpdateLevel(Account.Instance.Level + 1);
            PlayerStatsManager.Instance.IncrementStat(PlayerStatsUpdater.Leveled_Up, lvl);
            SocialStatsManager.Instance.IncrementCollection(PlayerStatsUpdater.Leveled_Up, lvl);
            QuestManager.CheckMainQuest();
            QuestManager.CheckStoryQuest();
            SecurePlayerPrefs.Save();
        }
    }
	
	public void CompleteMission()
	{
        WelbeVel.Quests.Quest questData = WelbeVel.Quests.QuestManager.GetCurrentSettlementQuestData();
        if (questData != null && questData.QuestData != null)
        {
            SettlementQuestMissionData settlementMission = questData.QuestData as SettlementQuestMissionData;
            if (settlementMission != null)
            {
                // Adding a large amount and setting the complete flag forces the current
                // settlement mission to count as done.
                settlementMission.CurrentAmount += 10000000u;
                settlementMission.QuestIsComplete = true;
            }
        }

        // With an EndlessManager present, only the current wave is finished. Otherwise a default
        // enemy is created if none is set, completion is raised, and the complete menu opens from
        // the victory animation's callback.
        EndlessManager endlessManager = FindObjectOfType<EndlessManager>();
        if (endlessManager != null)
        {
            endlessManager.WaveFinished();
        }
        else
        {
            if (PlayerData.CurrentEnemy == null)
                PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(10, false);

            EventManager.MissionComplete();
            EventManager.ShowVictoryAnimation(delegate
            {
                WelbeVel.UI.MenuManager.Instance.OpenMenu(PlayerData.MissionCompleteMenu, true, false);
            });
        }
	}

    public void FailOnObjective()
    {
        Mission miss = FindObjectOfType<Mission>();
        if (miss != null)
        {
            miss.OnObjectiveFail();
        }
    }

    protected void UpdateTimeScaleText()
    {
        if(TimeScaleText != null)
            TimeScaleText.text = "TimeScale(" + Time.timeScale+")";
    }

    public void AddTimeScale()
    {
        Time.timeScale = Mathf.Max(Time.timeScale + 0.5f, 0f);
        UpdateTimeScaleText();
    }

    public void SubtractTimeScale()
    {
        // Steps are 0.5 and the clamp stops the scale going negative: 0.5 minus 0.5 gives 0, and a
        // further press stays at 0.
        Time.timeScale = Mathf.Max(Time.timeScale - 0.5f, 0f);
        UpdateTimeScaleText();
    }

    public void ChangeCheatTime(string amount)
    {
        int value = 0;
        // Text that is not a whole number leaves CheatTime unchanged.
        if(int.TryParse(amount, out value))
        {
            ProtectedTime.Instance.CheatTime = value;
        }
    }

    protected void InitRemoteConfig()
    {
        List<Dropdown.OptionData> items = new List<Dropdown.OptionData>();
        for (int i = 0; i < RemoteConfig.Keys.Length; i++)
        {
            Dropdown.OptionData item = new Dropdown.OptionData(RemoteConfig.Keys[i]);
            items.Add(item);
        }
        RemoteConfigDropdown.AddOptions(items);

        // With no keys the field is left as it is; otherwise it shows the first key's value, or
        // empty text when that key is unset.
        if (RemoteConfigDropdown.options.Count > 0)
        {
            RemoteConfigInputField.text = RemoteConfig.GetString(RemoteConfigDropdown.options[0].text, string.Empty);
        }

        // A finished edit is written to whichever key is selected when editing ends, and picking
        // another key reloads the field with that key's value.
        RemoteConfigInputField.onEndEdit.AddListener(delegate(string value)
        {
            var optionData = RemoteConfigDropdown.options[RemoteConfigDropdown.value];
            RemoteConfig.SetKeyCheat(optionData.text, value);
        });

        RemoteConfigDropdown.onValueChanged.AddListener(delegate(int index)
        {
            RemoteConfigInputField.text = RemoteConfig.GetString(RemoteConfigDropdown.options[index].text, string.Empty);
        });
    }
}
