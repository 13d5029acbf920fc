/*
 * Fireable for a special power that fires when EventManager announces a matching special type,
 * scales its damage from the main weapon, and puts its projectiles on a power-specific layer.
 */
using WelbeVel.Utility;
using UnityEngine;


public class SpecialFireable : Fireable
{
    [Header("Special Power variables")]
    public SpecialType SpecialPowerType;

    /// <summary>
    /// Subscription is paired with removal in OnDisable; damage resets to 100 on each enable until
    /// InitializeSpecial sets it.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
        damage = 100;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    void EventManager_OnSpecialUsed(SpecialType type)
    {
        if (type == SpecialPowerType)
        {
            FireSpecial();
        }
    }

    /// <summary>
    /// Torpedo gets 1.5 times the main damage (40 gives 60), Missile the same value; other types
    /// keep their current damage.
    /// </summary>
    public void InitializeSpecial(float mainDamage)
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                damage = mainDamage * 1.5f;
                break;

            case SpecialType.Missile:
                damage = mainDamage * 1f;
                break;
        }
    }

    void FireSpecial()
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                Transform parent = Camera.main.transform;
                Vector3 dir = Camera.main.transform.forward;
                break;

            case SpecialType.Missile:
                break;
        }
    }

    protected override Transform SpawnProjectile()
    {
        Transform g = EventManager.RequestSpawnProjectile(shell);
        SetLayer(g.gameObject);
        return g;
    }

    /// <summary>
    /// Missile projectiles go on the EnemyDetection layer; Torpedo, Airstrike and any other type
    /// use SpecialPower, applied to the whole hierarchy.
    /// </summary>
    protected override void SetLayer(GameObject go)
    {
        string name = "SpecialPower";


        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                name = "SpecialPower";
                break;

            case SpecialType.Airstrike:
                name = "SpecialPower";
                break;

            case SpecialType.Missile:
                name = "EnemyDetection";
                break;
        }

        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer(name), -1);
    }

    /// <summary>
    /// No cooldown or ammo check here: this returns true in every case.
    /// </summary>
    public override bool CanAttack()
    {
        return true;
    }
}
