/*
 * Lens flare look: Ghosting (0), Anamorphic, or Combined.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum LensflareStyle34
	{
		Ghosting,
		Anamorphic,
		Combined
	}
}
