/*
 * Shows the player's division, rank and score from GameSparks. It reports wins and losses as plus
 * or minus 750 score events and refreshes the display after each report. While enabled it also
 * updates the division name when a NEW_DIVISION script message arrives.
 */
using DG.Tweening;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using DaldeRio.Networking;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;

public class DivisionUI : MonoBehaviour {

    [Header("UI")]
    public Text CurrentScore;
    public Text CurrentRank;
    public Text CurrentDivision;
    public Slider EloSlider;

    public DivisionCategory[] DivisionCategories;

    int score;

    private void OnEnable()
    {
        NetworkEvents.OnScriptMessageReceived += OnScriptMessageReceived;
    }

    private void OnDisable()
    {
        NetworkEvents.OnScriptMessageReceived -= OnScriptMessageReceived;
    }

    private void OnScriptMessageReceived(ScriptMessage message)
    {
        if (message.ExtCode == "NEW_DIVISION")
        {
            string division = message.Data.GetString("Division");
            CurrentDivision.text = division;
        }
    }

    private void Start()
    {
        RequestScores();

        // Needs at least four categories assigned, or indexing throws; each one starts collapsed.
        for (int i = 0; i < 4; i++)
        {
            DivisionCategories[i].Close();
        }
    }

    public void WinBattle()
    {
        ReportScore(750);
    }

    public void LoseBattle()
    {
        ReportScore(-750);
    }

    private void ReportScore(int change)
    {
        new LogEventRequest().SetEventKey("DIVISION_SCORE").SetEventAttribute("score", change).Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.Log(response.Errors.JSON);
            }
        });
        // The fetch is sent without waiting for the report's callback.
        RequestScores();
    }

    public void RequestScores()
    {
        new LogEventRequest().SetEventKey("DIVISION_FETCH_SCORE").Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.Log(response.Errors.JSON);
                NetworkEvents.ErrorOccurred(response.Errors);
            }
            else
            {
                var _data = response.ScriptData;

                if (_data == null)
                {
                    // A response with no script data leaves every field unchanged.
                    return;
                }

                // GetInt returns a nullable int, so a missing rank prints as an empty string.
                CurrentRank.text = _data.GetInt("Rank").ToString();
                CurrentDivision.text = _data.GetString("Division");

                // A missing Elo shows as 0 and also moves the slider to 0.
                int _elo = _data.GetInt("Elo") ?? 0;
                CurrentScore.text = _elo.ToString();
                EloSlider.value = _elo;

                // -1 marks "no reward", so only a returned value is logged.
                int _reward = _data.GetInt("SeasonReward") ?? -1;
                if (_reward != -1)
                {
                    Debug.Log("I got a season reward: " + _reward);
                }
            }
        });
    }
}
