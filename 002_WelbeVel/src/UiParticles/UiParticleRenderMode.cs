using UnityEngine;
using UnityEngine.UI;

namespace UiParticles
{
	/// <summary>
	/// Billboard is 0 and StreachedBillboard is 1. Reordering them changes what saved settings
	/// select.
	/// </summary>
	public enum UiParticleRenderMode
	{
		/// <summary>
		/// Use one quad for all particles. It will change its orientation constantly.
		/// </summary>
		Billboard,

		/// <summary>
		/// Use one quad for all particles. It will stretch according to velocity.
		/// </summary>
		StreachedBillboard,
	}
}
