using UnityEngine;

namespace WelbeVel.UI
{
	/// <summary>
	/// Settable, so the transform being followed can change at runtime.
	/// </summary>
	public interface IWorldUITarget
	{
		/// <summary>
		/// The transform which the prefab should follow.
		/// </summary>
		Transform Target { get; set; }
	}
}
