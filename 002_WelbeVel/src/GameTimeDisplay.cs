/*
 * Shows a countdown in a UI Text. Depending on Type, it listens to either the match time-left
 * event or the restart time-left event, and writes each received value using the MMSS format.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Utility;

public class GameTimeDisplay : MonoBehaviour
{
	public enum TimerType
	{
		None,
		MatchTimer,
		RestartTimer
	}
	
	public TimerType Type;
	Text text;

	void Awake()
	{
		text = GetComponent<Text>();
		
		// Type is read here and again in OnDestroy, so it must not change in between or the wrong
		// event would be unsubscribed. With None, nothing is subscribed and the text is never
		// updated.
		if (Type == TimerType.MatchTimer)
		{
			NetworkEventManager.NetworkMatchOnTimeLeftUpdated += NetworkEvents_OnTimeLeftUpdated;

		} else if (Type == TimerType.RestartTimer)
		{
			NetworkEventManager.NetworkMatchOnRestartTimeLeftUpdated += NetworkEvents_OnTimeLeftUpdated;
		}
	}

	void OnDestroy()
	{
		if (Type == TimerType.MatchTimer)
		{
			NetworkEventManager.NetworkMatchOnTimeLeftUpdated -= NetworkEvents_OnTimeLeftUpdated;

		} else if (Type == TimerType.RestartTimer)
		{
			NetworkEventManager.NetworkMatchOnRestartTimeLeftUpdated -= NetworkEvents_OnTimeLeftUpdated;
		}
	}

	void NetworkEvents_OnTimeLeftUpdated(int time)
	{
		text.text = UtilityFunctions.FormatToTime(time, TimeFormat.MMSS);
	}
}
