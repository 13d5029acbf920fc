/*
 * Reloads the current area when the app regains focus after being away longer than MaxMinutes,
 * unless it is in the Hub or a video ad is playing.
 */
using UnityEngine;
using WelbeVel;
using System;
using WelbeVel.Ads;

public class RestartLevelAfterLostFocus : Singleton<RestartLevelAfterLostFocus> {
	public int MaxMinutes = 5;

	protected DateTime _time = DateTime.UtcNow;

	public void OnApplicationFocus(bool hasFocus)
	{
		if( hasFocus ) {
			// With MaxMinutes 5, losing focus at minute 0 and regaining it at minute 6 triggers a
			// reload; resetting _time makes it fire once.
			if ( _time.AddMinutes(MaxMinutes).Ticks < DateTime.UtcNow.Ticks && LoadInScenes.SceneState != SceneState.Hub && !VideoAdHandler.WachtingAd ) {
				_time = DateTime.UtcNow;
				// MissionMap reloads the mission map; every other non-Hub state falls back to the
				// menu.
				switch( LoadInScenes.SceneState )
				{

					case SceneState.MissionMap:
						LoadInScenes.Instance.LoadMissionMap();
						break;
						default:

						LoadInScenes.Instance.LoadMenu();
						break;
				}


			}
		} else {
			_time = DateTime.UtcNow;
		}

	}

	protected override void Ini ()
	{

	}
}
