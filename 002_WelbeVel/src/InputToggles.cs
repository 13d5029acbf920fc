/*
 * Each physics step, turns off every listed toggle that is on while nothing touches the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputToggles : MonoBehaviour 
{
	public Toggle[] Toggles;

	private void FixedUpdate()
	{
		foreach(Toggle toggle in Toggles)
		{		
			if(toggle == null) continue;

			if(toggle.isOn && Input.touchCount == 0)
			{
				toggle.isOn = false;
			}
		}
	}
}
