/*
 * Exposes a settable MenuBaseData through the MenuData property.
 */
using UnityEngine;

namespace WelbeVel.Hub
{
	public interface IMenuData
	{
		MenuBaseData MenuData { get; set; }
	}

}
