/*
 * Abstract generic base over SlotSelect<T> that adds only a protected constructor.
 */
using UnityEngine;
using WelbeVel.UI.SK;

namespace WelbeVel.UI.SK
{
	public abstract class ItemSlot<T> : SlotSelect<T>
	{
	    protected ItemSlot()
	    {
	    }
	}
}
