/*
 * Fills one lobby row with a player's display name and, in the Elo field, the score's Rank value.
 */
using UnityEngine;
using DaldeRio.Networking;
using UnityEngine.UI;

public class LobbyLoadingEntry : MonoBehaviour
{
    public Text DisplayName;
    public Text Elo;

    public void SetValues(NetworkScores score)
    {
        DisplayName.text = score.DisplayName;
        Elo.text = score.Rank.ToString();
    }
}
