/*
 * Listens for Firebase push messages and turns each key/value pair in a message's data into a
 * stored reward record, skipping pairs already stored. Records live in one static list that is
 * loaded lazily from SecurePlayerPrefs and saved back as JSON after each message. After a message,
 * and on every active-scene change, PushRewardData.CheckRewards decides whether the
 * "PushNotificationReward" menu opens.
 */
using System;
using UnityEngine;
using Firebase.Messaging;
using WelbeVel.UI;
using System.Collections.Generic;
using WelbeVel.Serialize;
using Firebase.Analytics;
using WelbeVel;
using WelbeVel.PushNotificationRewards;

public class PushNotificationRewardManager : Singleton<PushNotificationRewardManager>{
    /// <summary>
    /// Raised after each message with the whole stored list, not just the newly added pairs.
    /// </summary>
    public static Action<List<PushNotificationRewardData>> OnNotificationReward;
    public static List<PushNotificationRewardData> RewardData;

    public PushRewardData PushRewardData;

    /// <summary>
    /// Handlers added here are removed in OnDestroy.
    /// </summary>
    protected override void Ini(){
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += ActiveSceneChanged;
    }

    public override void OnDestroy(){
        base.OnDestroy();
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= ActiveSceneChanged;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
    }

    protected void ActiveSceneChanged(UnityEngine.SceneManagement.Scene scene0, UnityEngine.SceneManagement.Scene scene1){
        Load();
        // RewardData is passed by ref, so CheckRewards may replace the list that later Save calls
        // write.
        if(MenuManager.Instance != null && PushRewardData!=null && PushRewardData.CheckRewards(ref RewardData)){
            MenuManager.Instance.OpenMenu("PushNotificationReward", false, true);
        }
    }

    public static void Load(){

        // Reads storage only while the list is null, so later calls reuse the in-memory list; a
        // null deserialization result falls back to an empty list.
        if(RewardData==null)
            RewardData = SecurePlayerPrefs.GetString("PushNotificationReward", string.Empty).JsonDeserializeFromString<List<PushNotificationRewardData>>() ?? new List<PushNotificationRewardData>();
    }

    public static void Save(){
        SecurePlayerPrefs.SetString("PushNotificationReward", RewardData.JsonSerializeToString());
    }

    public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e){
        Load();
        foreach (var data in e.Message.Data){

            // A pair counts as a duplicate only if both key and value match, so the same key with
            // a new value adds another entry.
            if(RewardData.Find((a)=>a.Key==data.Key && a.Value==data.Value)!=null)
                continue;

            FirebaseAnalytics.LogEvent("notification_gifts", new Parameter[]
            {
                new Parameter("key_value", data.Key+" "+data.Value)
            });

            PushNotificationRewardData pushData = new PushNotificationRewardData();
            pushData.Value = data.Value;
            pushData.Key = data.Key;
            RewardData.Add(pushData);
        }

        // Subscribers are notified before the list is saved.
        if(OnNotificationReward!=null)OnNotificationReward(RewardData);
        Save();

        if (MenuManager.Instance != null && PushRewardData!=null && PushRewardData.CheckRewards(ref RewardData))
        {
            MenuManager.Instance.OpenMenu("PushNotificationReward", false, true);
        }
    }
}
