using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of targets of a mission (ships, forts, props). Pre-placed targets are the children of
/// Parent; spawned ones are handed in with SetDestructibles(list).
/// </summary>
[Serializable]
public class MissionDestructibles
{
    [Tooltip("The targets are this object's children")]
    public Transform Parent;

    public Transform[] DestructibleItems = new Transform[0];

    /// <summary>
    /// Fills DestructibleItems with the direct children of Parent; without a Parent the list is
    /// left as set in the inspector.
    /// </summary>
    public void SetDestructibles()
    {
        if (Parent == null)
        {
            return;
        }
        Transform[] items = new Transform[Parent.childCount];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Parent.GetChild(i);
        }
        DestructibleItems = items;
    }

    public void SetDestructibles(List<Transform> items)
    {
        DestructibleItems = items.ToArray();
    }

    /// <summary>
    /// A target counts as destroyed once its object is gone or disabled, or its Health is no
    /// longer alive.
    /// </summary>
    public static bool IsDestroyed(Transform item)
    {
        if (item == null || !item.gameObject.activeInHierarchy)
        {
            return true;
        }
        Health health = item.GetComponent<Health>();
        return health != null && !health.IsAlive();
    }

    public int DestroyedCount()
    {
        int count = 0;
        if (DestructibleItems == null)
        {
            return count;
        }
        foreach (Transform item in DestructibleItems)
        {
            if (IsDestroyed(item))
            {
                count++;
            }
        }
        return count;
    }

    public int Count
    {
        get
        {
            return DestructibleItems == null ? 0 : DestructibleItems.Length;
        }
    }
}
