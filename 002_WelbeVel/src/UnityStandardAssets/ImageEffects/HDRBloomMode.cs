/*
 * HDR bloom setting: Auto (0, the default), On or Off.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum HDRBloomMode
	{
		Auto,
		On,
		Off
	}
}
