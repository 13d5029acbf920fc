/*
 * Writes the red and blue scores into Text as rich text, each wrapped in its own team color, red
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using DaldeRio.Networking;

public class ObjectiveScore : MonoBehaviour {

	public Text Text;

	void OnEnable()
	{
    }

	void OnDisable()
	{
    }

	void EventManager_OnKingOfTheHillScoreUpdated (int redScore, int blueScore)
	{
		Text.text = "<color=#ff4d4dff>" + redScore + "</color> - <color=#6f6fffff>" + blueScore + "</color>";
	}
}
