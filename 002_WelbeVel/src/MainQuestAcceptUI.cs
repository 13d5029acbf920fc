/*
 * Fills the accept panel for the account's current main quest with its title, description and a
 * reward based on the quest's required level. The accept button is shown only when the account
 * level meets that requirement. Texts refresh on language change. Accept records acceptance in
 * PlayerPrefs, clears the start notification and hands off to the quest manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainQuestAcceptUI : MonoBehaviour {
    public Text Title;
    public Text DescriptionText;
    public Text Reward;

    public static Action OnQuestAccept;

    public GameObject AcceptButton;



    void Awake()
    {
        int questId = Account.Instance.CurrentMainQuestIndex;
        var mainQuestLine = Database.Instance.MainQuestline;

        // Past the end of the quest line the panel is left unfilled and the language handler is
        // not added.
        if (questId >= mainQuestLine.MainQuestLineProperties.Length)
            return;

        MainQuestProperties mq = mainQuestLine.MainQuestLineProperties[questId];

        Title.text = mainQuestLine.GetQuestTitle(mq.ID);
        DescriptionText.text = mainQuestLine.GetQuestDescription(mq.ID);
        Reward.text = RewardManager.GetMainQuestReward( mq.LevelRequired ).ToString();

        // With a required level of 10 and an account level of 8, the button stays hidden.
        AcceptButton.SetActive(mq.LevelRequired <= Account.Instance.Level);

        EventManager.OnLanguageChanged += LanguageChanged;
    }

    void OnEnable()
    {
        NotificationLogUI.instance.SetNotificationNewState("startMainQuest", false);
    }

    void OnDestroy(){
        EventManager.OnLanguageChanged -= LanguageChanged;
    }

    public void LanguageChanged(){
        // Reads the current quest again, so the texts follow the index at the time the language
        // changes.
        MainQuestProperties mq = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];
        Title.text = Database.Instance.MainQuestline.GetQuestTitle(mq.ID);
        DescriptionText.text = Database.Instance.MainQuestline.GetQuestDescription(mq.ID);
        Reward.text = RewardManager.GetMainQuestReward( mq.LevelRequired ).ToString();
    }

    public void Accept()
    {
        PlayerPrefs.SetInt("AcceptedMainQuest", 1 );
	    // Save writes the acceptance flag to storage at once.
	    PlayerPrefs.Save();
        NotificationLogUI.RemoveNotification("startMainQuest");
        WelbeVel.Quests.QuestManager.CheckMainQuest();
        NotificationLogUI.instance.ShowAndHideNotificationItems(true);
    }
}
