/*
 * Forwards a faction index to EventManager.FactionChanged, ignoring calls that arrive before this
 * component's first OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

public class FactionToggle : MonoBehaviour 
{		
	UISwitchMenu switchMenu;

	bool hasInitialized = false;

	private void OnEnable()
	{
		if(switchMenu == null)
		{
			switchMenu = GetComponent<UISwitchMenu>();
		}

		hasInitialized = true;
	}

	public void ChangeFaction(int faction)
	{
		if(!hasInitialized) return;

		EventManager.FactionChanged(faction);
	}
}
