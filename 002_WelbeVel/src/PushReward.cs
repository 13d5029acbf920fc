/*
 * Abstract ScriptableObject base for a push reward: display properties default to empty or null,
 * Key defaults to the concrete type name, and subclasses must implement ClaimReward.
 */
using System;
using UnityEngine;

public abstract class PushReward : ScriptableObject
{
    public virtual Sprite Icon => null;
    public virtual string Name => String.Empty;
    public virtual string Amount => String.Empty;
    public virtual string Key => GetType().Name;
    public virtual float ImageScale => 1;

    /// <summary>
    /// The base ignores key and amount and returns the fixed Icon.
    /// </summary>
    public virtual Sprite GetIcon(string key, int amount = 0)
    {
        return Icon;
    }

    public virtual string GetName(string key, int amount = 0)
    {
        return Name;
    }

    public abstract void ClaimReward(Vector3 UILocation, int amount, string key = "", Action onComplete = null);

}
