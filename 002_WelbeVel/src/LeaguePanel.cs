/*
 * Shows the local player's league name and rank value while enabled, refreshing them after
 * authentication and whenever a player leaves the match.
 */
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;

using DaldeRio.Networking;

public class LeaguePanel : MonoBehaviour
{
    [SerializeField] private Text _leagueText;
    [SerializeField] private Text _skillText;
    
    void Awake()
    {
        if (_leagueText == null)
        {
            Debug.LogError("LeaguePanel: Component [LeagueText] not set !");
        }

        if (_skillText == null)
        {
            Debug.LogError("LeaguePanel: Component [SkillText] not set !");
        }
    }
    
    void OnAuthorized(AuthType type, bool isSuccessful)
    {
        // Runs on every authentication result, failed ones included, because isSuccessful is not
        // checked.
        UpdateSkillAndLeagueText();
    }

    void OnPlayerLeftTheMatch()
    {
        UpdateSkillAndLeagueText();
    }

    private void UpdateSkillAndLeagueText()
    {
        // Reads the local user's score from a newly created leaderboard as a GameSparksScore,
        // whose leagueName and value fill the two labels.
        GameSparksScore score = Social.CreateLeaderboard().localUserScore as GameSparksScore;
        _leagueText.text = "League: " + score.leagueName;
        _skillText.text = "Rank: " + score.value;
    }
    void OnEnable()
    {
        NetworkEvents.OnAuthenticated += OnAuthorized;
        NetworkEvents.OnPlayerLeftTheMatch += OnPlayerLeftTheMatch;
    }

    void OnDisable()
    {
        NetworkEvents.OnAuthenticated -= OnAuthorized;
        NetworkEvents.OnPlayerLeftTheMatch -= OnPlayerLeftTheMatch;
    }
}
