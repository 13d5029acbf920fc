/*
 * Declares a serializable UnityEvent carrying a single bool value.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.UI;

namespace WelbeVel.NetworkHub
{
	[Serializable]
	public class BoolEvent : UnityEvent<bool> { }
}
