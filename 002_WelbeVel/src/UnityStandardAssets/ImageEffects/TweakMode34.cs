/*
 * Two tweak modes, Basic (0, the default) and Complex.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum TweakMode34
	{
		Basic,
		Complex
	}
}
