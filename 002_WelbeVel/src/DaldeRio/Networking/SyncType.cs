/*
 * What an object syncs: nothing, local position, local euler angles, both, or a 2D or 3D
 * rigidbody.
 */
using UnityEngine;

namespace DaldeRio.Networking
{
	public enum SyncType
	{
		None,
		LocalPosition,
		LocalEuler,
		PositionAndEuler,
		Rigidbody2D,
		Rigidbody3D
	}
}
