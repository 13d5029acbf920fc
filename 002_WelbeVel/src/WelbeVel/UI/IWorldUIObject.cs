using UnityEngine;

namespace WelbeVel.UI
{
	/// <summary>
	/// Pairs the prefab to show with the transform of the object it belongs to.
	/// </summary>
	public interface IWorldUIObject
	{
		/// <summary>
		/// The prefab shown in the world UI.
		/// </summary>
		GameObject UIPrefab { get; }

		/// <summary>
		/// The transform of the object.
		/// </summary>
		Transform ObjTransform { get; }
	}
}
