/*
 * Empty Unity PropertyAttribute subclass that marks serialized fields by its type.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Tools;

public class TreasureChestIdAttribute : PropertyAttribute
{
}
