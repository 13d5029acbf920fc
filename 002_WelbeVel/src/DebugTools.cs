using UnityEngine;
using System;

/// <summary>
/// Collection of debugging tools that are useful in development
/// </summary>
public class DebugTools
{
	#region Colours

	/// <summary>
	/// Each read gives a new random colour.
	/// </summary>
	static Color randomColor
	{
		get
		{
			return new Color (UnityEngine.Random.Range (0, 1f), UnityEngine.Random.Range (0, 1f), UnityEngine.Random.Range (0, 1f));
		}
	}

	/// <summary>
	/// Values outside 0..15 clamp to 0 or F instead of throwing.
	/// </summary>
	static string DenaryToHex (int denary)
	{
		string[] hex = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F" };
		string num = hex[Mathf.Clamp (denary, 0, 15)];
		return num;
	}

	/// <summary>
	/// Returns six hex digits without a leading '#'. For example, r = 0.5 gives 127.5, which is 7
	/// and round(15.5) = 16, clamped to F, so "7F".
	/// </summary>
	public static string RGBToHex (Color color)
	{
		// Calculate base10 rgb values
		float red = color.r * 255;
		float green = color.g * 255;
		float blue = color.b * 255;

		// Calculate hex from the spaded values
		string red1 = DenaryToHex ((int) Mathf.Floor (red / 16));
		string red2 = DenaryToHex ((int) Mathf.Round (red % 16));

		string green1 = DenaryToHex ((int) Mathf.Floor (green / 16));
		string green2 = DenaryToHex ((int) Mathf.Round (green % 16));

		string blue1 = DenaryToHex ((int) Mathf.Floor (blue / 16));
		string blue2 = DenaryToHex ((int) Mathf.Round (blue % 16));

		// Build the hex string
		string hex = red1 + red2 + green1 + green2 + blue1 + blue2;
		return hex;
	}

	#endregion

	#region Debugging

	public static string PANIC_RAINBOW (string message)
	{
		// The appended "FF" is the alpha, making an eight-digit colour tag for rich-text logs.
		return "<b><color=#" + RGBToHex (randomColor) + "FF>OH SHIT SON! YOU'VE REALLY FUCKED IT THIS TIME!</color></b> (；ﾟДﾟ) - " + message;
	}

	public static string PANIC_ERROR (string message)
	{
		return "<b>OH SHIT SON! YOU'VE REALLY FUCKED IT THIS TIME!</b> (；ﾟДﾟ) - " + message;
	}

	public static string Todo (string message)
	{
		return "<color=yellow>Todo</color> " + message;
	}

	public static string Warning (string message)
	{
		return "<color=red>" + message + "</color>";
	}

	/// <summary>
	/// Log formatting for when a field hasn't been set.
	/// Mostly used for prefabs that have default values.
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_gameObject">Game object.</param>
	/// <param name="p_fieldName">P field name.</param>
	public static string UnsetField (Type _type, GameObject _gameObject, string p_fieldName, object p_defaultVariable)
	{
		// ToString is called on the default value and on the object's name, so neither argument
		// may be null.
		return "Using <color=cyan> " + p_defaultVariable.ToString() + " </color>. " + p_fieldName + " not set in component <color=yellow>" + _type.ToString () + "</color> on GameObject  <color=yellow> " + _gameObject.name.ToString () + "</color>.";
	}

	#endregion
}
