using UnityEngine;

/// <summary>
/// The attribute argument alone decides whether the dropdown lists only active scenes or any scene.
/// </summary>
public class SceneNameExample : ScriptableObject
{
    /// <summary>
    ///     Our scene name that will be a dropdown menu.
    /// </summary>
    [SceneNameAttribute(true)] 
    public string oneActiveScene;

    // Allows you to do any scene, not just active scenes. True by default.
    [SceneNameAttribute(false)] 
    public string anyScene;
}
