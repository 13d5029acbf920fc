using UnityEngine;

/// <summary>
/// Holds one public Active flag, false unless set elsewhere.
/// </summary>
public class DisableQuitButton : MonoBehaviour {

	public bool Active = false;
}
