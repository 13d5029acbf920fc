/*
 * Fills the mission details panel from Database mission data whenever EventManager announces a
 * campaign or a mission. A campaign change sets the episode title and shows that episode's first
 * mission. A mission change writes the number, title, description and the reward for the current
 * LoadInScenes difficulty. Enabling the component subscribes and immediately shows episode one;
 * disabling it unsubscribes.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class MissionDescriptions : MonoBehaviour
{
    /// <summary>
    /// The handlers write to each of these Text fields without null checks, so all of them must be
    /// assigned.
    /// </summary>
    [SerializeField]
    public Components DescriptionComponents;

    [Serializable]
    public class MissionReward
    {
        public int moneyReward;
        public int goldReward;
    }

    [Serializable]
    public class missiondata
    {
        public string missionNumber;
        public string missionTitle;
        [TextArea]
        public string description;
        [TextArea]
        public string missionOverview;

        public MissionReward Normal;
        public MissionReward Hard;
        public MissionReward Veteran;
    }

    private Localize localise;

    [Serializable]
    public class Components
    {
        public Text episodeTitle;
        public Text missionNumber;
        public Text missionTitle;
        public Text missionDescription;
        public Text missionOverview;
        public Text gold;
        public Text money;
    }

    [SerializeField]
    public List<string> episodeTitlesData = new List<string>();

    private void OnEnable()
    {
        EventManager.OnSetCampaign += EventManager_SetCampaign;
        EventManager.OnSetMission += EventManager_SetMission;

        // Shows episode one straight away instead of waiting for the first campaign event.
        EventManager_SetCampaign(0);
    }

    private void OnDisable()
    {
        EventManager.OnSetCampaign -= EventManager_SetCampaign;
        EventManager.OnSetMission -= EventManager_SetMission;
    }

    private void Awake()
    {
        localise = GetComponent<Localize>();
    }

    private void EventManager_SetMission(int item)
    {
        // item is the one-based mission number sent by CanPlayMission.SetMission.
        var missionData = Singleton<Database>.Instance.GetMission(item);

        DescriptionComponents.missionNumber.text = ScriptLocalization.Get("Missions Screen/Mission Text").Replace("%", item.ToString());

        // A localisation ID, when present, takes priority over the raw text stored on the mission.
        if (string.IsNullOrEmpty(missionData.TitleLocalisationID))
        {
            DescriptionComponents.missionTitle.text = missionData.SubTitle;
        }
        else
        {
            DescriptionComponents.missionTitle.text = ScriptLocalization.Get(missionData.TitleLocalisationID);
        }

        if (string.IsNullOrEmpty(missionData.DescriptionLocalisationID))
        {
            DescriptionComponents.missionDescription.text = missionData.Description;
        }
        else
        {
            DescriptionComponents.missionDescription.text = ScriptLocalization.Get(missionData.DescriptionLocalisationID);
        }

        DescriptionComponents.missionOverview.text = string.Empty;

        int gold, coin;
        missionData.GetReward(Singleton<LoadInScenes>.Instance.Difficulty, out gold, out coin);

        // A mission already completed on this difficulty pays half gold and no coin. The halving
        // is integer division, so 7 becomes 3.
        if (LevelManager.IsLevelCompleted(item, Singleton<LoadInScenes>.Instance.Difficulty))
        {
            gold = gold / 2;
            coin = 0;
        }

        DescriptionComponents.gold.text = coin.ToString();
        DescriptionComponents.money.text = gold.ToString();
    }

    private void EventManager_SetCampaign(int item)
    {
        // The key is built from the one-based episode; for example, item 0 gives Episodes/Episode
        // 01 Title.
        DescriptionComponents.episodeTitle.text = ScriptLocalization.Get("Episodes/Episode 0" + (item + 1) + " Title");

        // Maps each episode to its first mission number, matching the episode ranges in
        // CanPlayMission. Other values change only the title.
        switch (item + 1)
        {
            case 1:
                EventManager_SetMission(1);
                break;
            case 2:
                EventManager_SetMission(4);
                break;
            case 3:
                EventManager_SetMission(9);
                break;
            case 4:
                EventManager_SetMission(14);
                break;
            case 5:
                EventManager_SetMission(19);
                break;
        }
    }
}
