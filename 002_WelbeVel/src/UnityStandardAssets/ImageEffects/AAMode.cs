/*
 * Antialiasing choices: FXAA variants, NFAA, SSAA and DLAA; FXAA2 is 0, so it is the default.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public enum AAMode
	{
		FXAA2,
		FXAA3Console,
		FXAA1PresetA,
		FXAA1PresetB,
		NFAA,
		SSAA,
		DLAA
	}
}
