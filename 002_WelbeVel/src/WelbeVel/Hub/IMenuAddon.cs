/*
 * Implementers receive a MenuAddon through UpdateAddon.
 */
using UnityEngine;

namespace WelbeVel.Hub
{
	public interface IMenuAddon
	{
		void UpdateAddon(MenuAddon addon);
	}
}
