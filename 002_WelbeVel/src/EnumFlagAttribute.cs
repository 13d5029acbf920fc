/*
 * Property attribute for enum fields that can optionally store an enum name.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
	public string enumName;

	public EnumFlagAttribute() { }

	public EnumFlagAttribute(string name)
	{ enumName = name; }
}
