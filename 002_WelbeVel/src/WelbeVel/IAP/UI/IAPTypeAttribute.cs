/*
 * A Unity property attribute with no fields or arguments, used only as a marker.
 */
using UnityEngine;

namespace WelbeVel.IAP.UI
{
	public class IAPTypeAttribute : PropertyAttribute
	{
		public IAPTypeAttribute()
		{
		}
	}
}
