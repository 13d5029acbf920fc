/*
 * Gives ResourceProperty concrete, serializable forms for sprites and materials.
 */
using System;
using UnityEngine;
using WelbeVel.Utility;

[Serializable]
public class ResourceSprite : ResourceProperty<Sprite>
{

}

[Serializable]
public class ResourceMaterial : ResourceProperty<Material>
{

}
