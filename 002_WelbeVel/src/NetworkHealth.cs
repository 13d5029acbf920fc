/*
 * Keeps a client-side prediction of health in step with server-confirmed damage. TakeLocalDamage
 * appends a predicted NetworkInfo to history, chaining each prediction off the previous entry's
 * CurrentHealth, and raises OnLocalHit. TakeServerDamage later matches the server's timestamp
 * against that history and shifts the predictions made after it by the gap between predicted and
 * confirmed amounts. It then drops the matched entry, stores the server's value as currentHealth
 * and runs HitCallback.
 */
using DaldeRio.Networking;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DamageInfo plus the timestamp that pairs a local prediction with its server reply, and the
/// health predicted after that hit.
/// </summary>
public class NetworkInfo : DamageInfo
{
    public long TimeStamp;
    public float CurrentHealth = -1;
}

public class NetworkHealth : Health
{
    public System.Action<NetworkInfo> OnLocalHit;

    /// <summary>
    /// Pending local predictions in arrival order; an entry leaves only when the server confirms
    /// its timestamp.
    /// </summary>
    List<NetworkInfo> history = new List<NetworkInfo>();


    public override void TakeDamage(float amount, ProjectileType type, Vector3 hitLocation, Transform damageGiver)
    {
        currentHealth = amount;

        DamageInfo info = new DamageInfo
        {
            Amount = amount,
            Type = type,
            HitLocation = hitLocation,
            DamageGiver = damageGiver,
        };
        HitCallback(info);
    }

    public void TakeLocalDamage(float amount, long timestamp)
    {
        // Starts from the newest prediction when one exists, so two quick hits of 10 from 100
        // record 90 and then 80.
        float currentHealth = this.currentHealth;
        int count = history.Count;
        if (count > 0)
        {
            currentHealth = history[count - 1].CurrentHealth;
        }
        NetworkInfo info = new NetworkInfo
        {
            TimeStamp = timestamp,
            CurrentHealth = currentHealth - amount,
            Amount = amount,
            Type = ProjectileType.Cannonball,
            HitLocation = Vector3.zero,
            DamageGiver = null
        };

        history.Add(info);
        if (OnLocalHit != null)
        {
            OnLocalHit(info);
        }
    }

    public void TakeServerDamage(float amount, long timestamp)
    {
        int count = history.Count;
        // A timestamp of -1 skips reconciliation and leaves history untouched.
        if (timestamp != -1)
        {
            bool found = false;
            float incrementHealth = 0.0f;
            int foundIndex = -1;
            for (int i = 0; i < count; i++)
            {
                NetworkInfo X = history[i];
                if (!found)
                {
                    if (X.TimeStamp == timestamp)
                    {
                        found = true;
                        foundIndex = i;
                        // Example: predicted 10, server 8 gives 2, so a later entry at health 80
                        // with amount 10 becomes health 82 with amount 8.
                        incrementHealth = X.Amount - amount;
                    }
                }
                else
                {
                    // NetworkInfo is a class, so these edits change the stored history entries in
                    // place.
                    X.CurrentHealth += incrementHealth;
                    X.Amount -= incrementHealth;
                }
            }
            if (foundIndex != -1)
            {
                history.RemoveAt(foundIndex);
            }
        }
        currentHealth = amount;
        NetworkInfo info = new NetworkInfo
        {
            TimeStamp = timestamp,
            Amount = amount,
            Type = ProjectileType.Cannonball,
            HitLocation = Vector3.zero,
            DamageGiver = null
        };
        HitCallback(info);
    }
}
