/*
 * Kinds of localized term, Text (0) through Object, covering fonts, textures, audio, game objects,
 * sprites and materials.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
	public enum eTermType
	{
		Text,
		Font,
		Texture,
		AudioClip,
		GameObject,
		Sprite,
		Material,
		Object
	}
}
