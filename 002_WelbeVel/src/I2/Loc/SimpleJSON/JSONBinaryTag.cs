/*
 * Binary JSON node tags, numbered from 1, so 0 is not a member.
 */
using System;
using UnityEngine;

namespace I2.Loc.SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7
	}
}
