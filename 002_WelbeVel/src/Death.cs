/*
 * Turns the Health component's death event into a shutdown of the ship. The ship behaviour, every
 * Fireable and all child colliders are disabled. The object is then destroyed if allowed, recycled
 * if it has an IsShipVisibleListener, and OnComplete is raised.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Health))]
public class Death : MonoBehaviour
{
    public Action OnComplete;
    public bool CanDestroyObject = true;


    protected Collider[] _shipColliders;
    protected Health _health;

    protected virtual void Awake()
    {
        _health = GetComponent<Health>();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled object ignores death, and
    /// re-enabling never stacks a second handler.
    /// </summary>
    protected virtual void OnEnable()
    {
        _health.OnDeath += DoDeath;
    }

    protected virtual void OnDisable()
    {
        _health.OnDeath -= DoDeath;
    }

    public virtual void DoDeath()
    {
        DisableColliders();
        Complete();
    }

    protected virtual void Complete()
    {
        if (CanDestroyObject)
        {
            // Unity defers Destroy to the end of the frame, so the lookup and callback below still
            // run on this object.
            Destroy(gameObject);
        }

        var remotelySetActive = GetComponent<IsShipVisibleListener>();
        if (remotelySetActive != null)
        {
            remotelySetActive.Recycle();
        }

        if (OnComplete != null)
        {
            OnComplete();
        }

        // Cleared after invoking, so if Complete runs again the same listeners are not called
        // twice.
        OnComplete = null;
    }

    protected virtual void DisableColliders()
    {
        var ship = GetComponent<CharacterShip>();
        ship.enabled = false;

        var guns = GetComponents<Fireable>();
        foreach (var gun in guns)
        {
            gun.enabled = false;
        }


        _shipColliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < _shipColliders.Length; i++)
        {
            _shipColliders[i].enabled = false;
        }
    }
}
