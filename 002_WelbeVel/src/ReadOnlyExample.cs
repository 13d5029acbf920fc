using UnityEngine;

/// <summary>
///     In this class we have seperate private and public variables.
///     Each has the same attributes but serialized or not does not
///     effect the ReadOnly attribute.
/// </summary>
public class ReadOnlyExample : ScriptableObject
{
    [Header("Public Fields")] public string _public;

    [Header("Private Serialized Fields")] [SerializeField]
    private string _private;

    // These fields are meant to by READ ONLY!  
    [ReadOnly] public string publicReadOnly = "You Cannot Edit This In The Inspector";

    /// <summary>
    /// A private field needs SerializeField to appear at all. ReadOnly only blocks editing and
    /// leaves serialization unchanged.
    /// </summary>
    [ReadOnly] [SerializeField] private string _privateReadOnly = "Cannot Edit This Either";
}
