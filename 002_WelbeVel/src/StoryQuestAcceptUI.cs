/*
 * Fills a panel for the account's current story quest with its title, description and reward. It
 * shows the accept button only once the account level reaches the quest's required level.
 * Accepting stores a PlayerPrefs flag, removes the start-quest notification and asks the quest
 * manager to check story quests.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using System;
using WelbeVel;
using DG.Tweening;

public class StoryQuestAcceptUI : MonoBehaviour
{
    public Text Title;
    public Text DescriptionText;
    public Text Reward;
    public GameObject AcceptButton;

    public static Action OnQuestAccept;

    private void Awake()
    {
        int currentIndex = Account.Instance.CurrentStoryQuestIndex;
        StoryQuestline storyQuestline = Database.Instance.StoryQuestline;

        // Past the last quest the panel keeps its texts and does not subscribe to language
        // changes.
        if (currentIndex >= storyQuestline.StoryQuestLineProperties.Length)
        {
            return;
        }

        StoryQuestProperties currentQuest = storyQuestline.StoryQuestLineProperties[currentIndex];
        Title.text = storyQuestline.GetQuestTitle(currentQuest.ID);
        DescriptionText.text = storyQuestline.GetQuestDescription(currentQuest.ID);
        Reward.text = RewardManager.GetMainQuestReward(currentQuest.LevelRequired).ToString();

        AcceptButton.SetActive(currentQuest.LevelRequired <= Account.Instance.Level);
        EventManager.OnLanguageChanged += this.LanguageChanged;
    }

    /// <summary>
    /// Each time the panel opens, the start-quest notification is marked as no longer new.
    /// </summary>
    private void OnEnable()
    {
        NotificationLogUI.instance.SetNotificationNewState("startStoryQuest", false);
    }

    private void OnDestroy()
    {
        EventManager.OnLanguageChanged -= this.LanguageChanged;
    }

    /// <summary>
    /// Re-reads the current index and refreshes only the title and description; the reward text is
    /// left alone.
    /// </summary>
    public void LanguageChanged()
    {
        int currentIndex = Account.Instance.CurrentStoryQuestIndex;
        StoryQuestProperties currentQuest = Database.Instance.StoryQuestline.StoryQuestLineProperties[currentIndex];
        Title.text = Database.Instance.StoryQuestline.GetQuestTitle(currentQuest.ID);
        DescriptionText.text = Database.Instance.StoryQuestline.GetQuestDescription(currentQuest.ID);
    }

    public void Accept()
    {
        PlayerPrefs.SetInt("AcceptedStoryQuest", 1);
        PlayerPrefs.Save();

        NotificationLogUI.RemoveNotification("startStoryQuest");
        WelbeVel.Quests.QuestManager.CheckStoryQuest();
        NotificationLogUI.instance.ShowAndHideNotificationItems(true);
    }
}
