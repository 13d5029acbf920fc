/*
 * Holds one player's match statistics together with the scoreboard row that shows the name, kills,
 * assists and deaths from them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WelbeVel;

public class ScoreEntry : MonoBehaviour
{
    public Image StatusIcon;
    public Image PlayerLogo;
    public Text DisplayName;
    public Text Kills;
    public Text Assists;
    public Text Deaths;

    public Image RankIcon;
    public Text RankText;

    public GameObject[] Placement;

    /// <summary>
    /// Only the name, kills, assists and deaths are written to the row, so steals, rank and
    /// placement never appear through this method.
    /// </summary>
    public void SetValues(NetworkScores score)
    {
        DisplayName.text = score.DisplayName;
        Kills.text = score.Kills.ToString();
        Assists.text = score.Assists.ToString();
        Deaths.text = score.Deaths.ToString();
    }
}

public class NetworkScores
{
    public string PlayerID;
    public string DisplayName;
    public int Kills;
    public int Steals;
    public int Assists;
    public int Deaths;
    public int Rank;
    public int RankChange;
    public int Placement;

    public NetworkScores(string _playerID, string _displayName, int rank)
    {
        PlayerID = _playerID;
        DisplayName = _displayName;
        Rank = rank;
        Kills = 0;
        Steals = 0;
        Assists = 0;
        Deaths = 0;
        // RankChange starts at -500, the same value ScoreScreen writes back when a new game
        // starts.
        RankChange = -500;
        Placement = -1;
    }

    public NetworkScores(string _playerID, string _displayName, int rank, int _kills, int _steals, int _assists, int _deaths)
    {
        PlayerID = _playerID;
        DisplayName = _displayName;
        Rank = rank;
        Kills = _kills;
        Steals = _steals;
        Assists = _assists;
        Deaths = _deaths;
        RankChange = -500;
        Placement = -1;
    }
}
