/*
 * Disables the main camera, cached in Awake, while enabled; re-enables it on disable.
 */
using UnityEngine;

public class DisableCameraOnEnable : MonoBehaviour 
{
	Camera cam;

	private void Awake()
	{		
		cam = Camera.main;
	}	

	private void OnEnable()
	{
		if(cam != null)
		{
			cam.enabled = false;
		}		
	}

	private void OnDisable()
	{
		if(cam != null)
		{
			cam.enabled = true;
		}	
	}
}
