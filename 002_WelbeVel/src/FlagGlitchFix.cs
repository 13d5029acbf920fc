/*
 * Restarts the Cloth on awake and enable: an enabled cloth is switched off, then turned back on
 * after 0.5 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class FlagGlitchFix : MonoBehaviour {
	Cloth cloth;
	void Awake() {
		cloth = GetComponent<Cloth>();
		ResetFlagPhysics();
	}

	private void OnEnable() 
	{
		ResetFlagPhysics();
	}

	public void ResetFlagPhysics() {
		if (cloth.enabled) {
			cloth.enabled = false;
			DOVirtual.DelayedCall(0.5f, () => { ResetFlagPhysics(); });
		}
		else
			cloth.enabled = true;
	}
}
