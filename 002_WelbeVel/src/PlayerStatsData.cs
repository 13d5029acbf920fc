using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class PlayerStatsData : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		
		((PlayGamesLocalUser)Social.localUser).GetStats((CommonStatusCodes rc, PlayerStats stats) => {
		   
			// Any code at or below Success counts as a success. The day count is read only when
			// the stats carry it.
			if(rc <= CommonStatusCodes.Success && stats.HasDaysSinceLastPlayed()) {

				Debug.Log("It has been "+stats.DaysSinceLastPlayed + " days");
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
