/*
 * An empty field attribute that Unity property drawers can target; it carries no data.
 */
using UnityEngine;
namespace WelbeVel.Tools {
    public class SceneAttribute : PropertyAttribute {
    }
}
