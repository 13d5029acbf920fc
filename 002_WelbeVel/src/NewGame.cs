/*
 * Starts a fresh game while keeping the player's purchases. Pressing the button only shows a
 * warning panel. Confirming calls DoRestart, which shows the loading screen and, after half a
 * second, wipes SecurePlayerPrefs, re-applies bought products and purchased currency, reloads the
 * account and quests, then loads gameplay. If the first story quest is active, its enemy is
 * prepared before the scene loads.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Notification;
using WelbeVel.Quests;
using WelbeVel.Serialize;

/// <summary>
/// Class for handling NewGame button press
/// </summary>
public class NewGame : MonoBehaviour
{
    public GameObject NewGameWarning;
    public GameObject NewGameButton;



    /// <summary>
    /// Disables the button if the player is in the mission map
    /// </summary>
    private void Start()
    {
        // The button is hidden whenever the Essentials scene is loaded.
        NewGameButton.SetActive(!SceneManager.GetSceneByName("Essentials").isLoaded);
    }

    public void PressNewGame()
    {
        NewGameWarning.SetActive(true);
    }

    /// <summary>
    /// Method for resetting all stats and game events
    /// </summary>
    public void DoRestart()
    {
        Singleton<WelbeVel.LoadingScreen.LoadingScreen>.Instance.ShowLoadingScreen();
        // SetUpdate(true) runs the delay on unscaled time, so it still fires when Time.timeScale
        // is 0.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            RestartGame();
            LoadGame();
        }).SetUpdate(true);
    }
    /// <summary>
    /// Resets player prefs and others
    /// </summary>
    void RestartGame()
    {
        ResetPlayerPrefs();
    }

    void LoadGame()
    {
        // Kills every running tween left over from the previous session before the scene switch.
        DG.Tweening.DOTween.KillAll();
        Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
        Singleton<WelbeVel.LoadingScreen.LoadingScreen>.Instance.SetAdCooldown();
        FixShowAd();

        QuestManager.CheckStoryQuest();
        StoryQuestData questData = QuestManager.GetQuest<StoryQuestData>();

        // Only the first story quest gets a preset enemy, built from the database entry at the
        // account's current story quest index; both branches then load gameplay.
        if (questData != null && questData.StoryQuestID == StoryQuestID.StoryQuest1)
        {
            StoryQuestProperties storyQuestLevelProperties = 
                Singleton<Database>.Instance.StoryQuestline.StoryQuestLineProperties[Singleton<Account>.Instance.CurrentStoryQuestIndex];

            PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(storyQuestLevelProperties);
            PlayerData.CurrentEnemy.StoryQuestEnemy = true;

            Singleton<LoadInScenes>.Instance.LoadGameplay();
        }
        else
        {
            Singleton<LoadInScenes>.Instance.LoadGameplay();
        }
    }

    /// <summary>
    /// This part is shared code that can be used to reset PlayerPrefs.
    /// </summary>
    public void ResetPlayerPrefs()
    {
        // Both purchased currency amounts are read before DeleteAll wipes them, then written back
        // afterwards.
        int buyAmount = SecurePlayerPrefs.GetInt("PurchasedCurrency", 0);
        int iapAmount = SecurePlayerPrefs.GetInt("PurchasedIAPCurrency", 0);
        IAPProduct[] products = Singleton<IAPManager>.Instance.GetAllProducts();
        bool[] bList = new bool[products.Length];
        bool purchased = false;

        PushNotification.RemoveAllLocalNotifications();

        SecurePlayerPrefs.DeleteAll();

        // Purchase flags are copied into bList so products can be replayed after the wipe.
        for (int i = 0; i < products.Length; i++)
        {
            bList[i] = products[i].IsPurchased;
            if (products[i].IsPurchased) purchased = true;
        }

        // Any purchased currency also counts as a purchase, which turns ads off below.
        if (buyAmount > 0 || iapAmount > 0) purchased = true;

        string collectedTreasureMaps = SecurePlayerPrefs.GetString("CollectedTreasureMaps", string.Empty);
        if (collectedTreasureMaps != string.Empty)
        {
            List<int> collectedMaps = SerializeToString.XmlDeserializeFromString<List<int>>(collectedTreasureMaps);
        }

        // Treasure scene loading is blocked while OnProductPurchase replays each owned product,
        // and allowed again afterwards.
        TreasureSceneLoaderUI.CanLoadTreasureScene = false;
        for (int i = 0; i < products.Length; i++)
        {
            if (bList[i])
            {
                products[i].OnProductPurchase();
            }
        }

       
        TreasureSceneLoaderUI.CanLoadTreasureScene = true;

        SecurePlayerPrefs.SetInt("PurchasedCurrency", buyAmount);
        SecurePlayerPrefs.SetInt("HardCurrency", buyAmount);
        // IAP currency is restored with a floor of 5, so 0 becomes 5 while 12 stays 12.
        SecurePlayerPrefs.SetInt("PurchasedIAPCurrency", Mathf.Max(iapAmount, 5));
        SecurePlayerPrefs.SetInt("IAPCurrency", Mathf.Max(iapAmount, 5));
        // 0 turns ads off for paying players, and 1 leaves them on.
        SecurePlayerPrefs.SetInt("CanShowAd", purchased ? 0 : 1);

        Account acc = Singleton<Account>.Instance;
        // The account is loaded only after the prefs are rewritten, so it reads the reset values.
        acc.Load();

        QuestManager.Initialise();
    }

    private void FixShowAd()
    {
        // Ads are only ever switched off here, never back on; a stored 0 returns at once.
        if (SecurePlayerPrefs.GetInt("CanShowAd", 1) == 0) return;
        if(SecurePlayerPrefs.GetInt("PurchasedCurrency", 0) > 0)
        {
            SecurePlayerPrefs.SetInt("CanShowAd", 0);
            return;
        }

        IAPProduct[] products = Singleton<IAPManager>.Instance.GetAllProducts();

        for (int i = 0; i < products.Length; i++)
        {
            if (products[i].IsPurchased)
            {
                SecurePlayerPrefs.SetInt("CanShowAd", 0);
                break;
            }
        }
    }
}
