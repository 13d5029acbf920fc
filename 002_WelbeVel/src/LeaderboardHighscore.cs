/*
 * Shows either a logged-out or a logged-in panel depending on social authentication. When logged
 * in, it loads the player's world and social ranks from the Google Play Games leaderboard. If the
 * locally stored endless checkpoint beats the leaderboard value, that checkpoint is posted as a
 * new score. LogIn runs the same path once authentication succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using WelbeVel.Ads;
using WelbeVel.UI;
using WelbeVel.Analytics;

public class LeaderboardHighscore : MonoBehaviour
{
    public string LeaderboardID;

    [Header("Not Logged In State")]
    public GameObject NotLoggedInState;

    [Header("Logged In State")]
    public GameObject LoggedInState;
    public Text WorldRank;
    public Text SocialRank;

    private void Awake()
    {
        bool isAuthenticated = Social.localUser.authenticated;

        NotLoggedInState.SetActive(!isAuthenticated);
        LoggedInState.SetActive(isAuthenticated);

        if (isAuthenticated)
        {
            FetchScore();
        }
    }

    public void LogIn()
    {
        // Authentication finishes in LoggedIn. On failure the logged-out panel stays visible.
        Social.localUser.Authenticate(LoggedIn);
    }

    void LoggedIn(bool state)
    {
        if (state)
        {
            NotLoggedInState.SetActive(false);
            LoggedInState.SetActive(true);
            FetchScore();
        }
    }

    public void ShowLeaderboard()
    {
        Debug.Log("SHOW");
        Social.ShowLeaderboardUI();
    }

    public void PostScore(int score)
    {
        // An empty ID is only logged; the report is still sent.
        if (String.IsNullOrEmpty(LeaderboardID))
        {
            Debug.LogError("Leaderboard ID is empty!");
        }

        Social.ReportScore(score, LeaderboardID, (bool success) =>
        {
            Debug.Log("Post score success: " + success);
        });
    }

    void FetchScore()
    {
        // Loads 100 all-time public scores centered on the player. A rank of 0 is shown as "-".
        PlayGamesPlatform.Instance.LoadScores(LeaderboardID, LeaderboardStart.PlayerCentered, 100, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => {
            WorldRank.text = data.PlayerScore.rank == 0 ? "-" : data.PlayerScore.rank.ToString();
            Debug.Log("Load global rank success");

            int currentHighscore = SecurePlayerPrefs.GetInt("CurrentEndlessCheckpoint", 0);
            // Keeps the leaderboard in step with local progress: a local 120 against a posted 80
            // reports 120.
            if (currentHighscore > data.PlayerScore.value){
                PostScore(currentHighscore);
            }
        });
        // A separate social-collection query. The two callbacks can finish in either order.
        PlayGamesPlatform.Instance.LoadScores(LeaderboardID, LeaderboardStart.PlayerCentered, 100, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, data => {
            SocialRank.text = data.PlayerScore.rank == 0 ? "-" : data.PlayerScore.rank.ToString();
            Debug.Log("Load social rank success");
        });
    }
}
