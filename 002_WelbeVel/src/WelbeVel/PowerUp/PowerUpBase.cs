/*
 * Empty abstract MonoBehaviour that serves only as a shared base type.
 */
using UnityEngine;

namespace WelbeVel.PowerUp
{
	public abstract class PowerUpBase : MonoBehaviour
	{
		
	}
}
