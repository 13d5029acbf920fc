using UnityEngine;
using DG.Tweening;
using WelbeVel;

/// <summary>
/// Gives a ship its own runtime sail material whose _Dissolve follows health through a damage
/// curve.
/// </summary>
public class SailFX : MonoBehaviour
{
    [SerializeField] public Material DefaultDamageMat;
    
    public AnimationCurve DamageCurve;
    public GameObject ShipObject;
    public Material SailDamageMat { get; protected set; }
    
    protected Health _health;
    protected CharacterShip _characterShip;
    protected ShipObject _shipObject;
    protected AnimationCurve _sailsDamageCurve;

    protected virtual void Awake()
    {
        // Both components are optional; when missing, the matching events are never subscribed.
        _health = GetComponent<Health>();
        _characterShip = GetComponent<CharacterShip>();

        if (_characterShip != null)
        {
            // Subscribe to relevant events.
            _characterShip.OnShipInitialize += OnShipInitialize;
            _characterShip.OnShipStatsChanged += OnShipStatsChanged;
        }
        
        if (_health != null)
        {
            _health.OnHit += OnHealthChange;
            _health.OnDeath += OnDeath;
        }

        // Default values.
        DefaultDamageMat.SetFloat("_Dissolve", 0);
    }

    protected virtual void Start()
    {
        OnShipInitialize();
    }
	    
    /// <summary>
    /// Called when the object is destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        // UnSubscribe to relevant events.
        if (_health != null)
        {
            _health.OnHit -= OnHealthChange;
        }

        // Clean up runtime instances.
        if (SailDamageMat != null)
        {
            // Materials built with new Material are not freed with the object and must be
            // destroyed here.
            Destroy(SailDamageMat);
        }
    }
    
    /// <summary>
    /// After a player or an AI initializes itself. Just like a load. 
    /// </summary>
    protected virtual void OnShipInitialize()
    {
        Renderer[] renderers = null;

        var shipInfo = ShipObject.GetComponentInChildren<ShipInfo>();

        // Create the sail damage mat.
        if (SailDamageMat == null)
        {
            if (shipInfo != null)
            {
                // The ship's own sails material is the preferred template, falling back to the
                // default one.
                SailDamageMat = shipInfo.DefaultSailsMaterial != null ? new Material(shipInfo.DefaultSailsMaterial) : new Material(DefaultDamageMat);
            }
            else
            {
                SailDamageMat = new Material(DefaultDamageMat);
            }
        }

        var shipObject = ShipObject.GetComponentInChildren<ShipObject>();
        if (shipObject != null)
        {
            // Curve precedence is ship data, then enemy data, then the inspector curve.
            if (shipObject.ShipData != null)
            {
                _sailsDamageCurve = shipObject.ShipData.SailsDamageCurve;
            }
            else if (shipObject.EnemyData)
            {
                _sailsDamageCurve = shipObject.EnemyData.SailsDamageCurve;
            }
            else
            {
                _sailsDamageCurve = DamageCurve;
            }

            if (_health != null)
            {
                // Refresh mat using healthpercent
                SailDamageMat.SetFloat("_Dissolve", Mathf.Clamp01(_sailsDamageCurve.Evaluate(_health.CurrentHealth01)));
            }
        }
        
        if (shipInfo != null)
        {
            renderers = shipInfo.MeshSails;
        }
        else
        {
            renderers = ShipObject.GetComponentsInChildren<Renderer>();
        }

        // Apply new mat.
        if (renderers != null)
        {
            foreach (var r in renderers)
            {
                // With ShipInfo every listed sail mesh is used; otherwise only child renderers
                // tagged Sail.
                if (shipInfo != null || r.CompareTag("Sail"))
                {
                    if (r.sharedMaterial != null)
                    {
                        // Each sail's main texture is copied onto the shared material, so with
                        // several sails the last one wins.
                        SailDamageMat.SetTexture("_MainTex", r.sharedMaterial.GetTexture("_MainTex"));
                    }

                    // All sails share one instance and so dissolve together.
                    r.sharedMaterial = SailDamageMat;
                }
            }
        }

        // The decal is applied after the material is in place.
        OnShipStatsChanged();
    }

    /// <summary>
    /// Called when there is a stat change (difficulty, stats, upgrades, etc...). This is also called after initialization (a save/load).
    /// </summary>
    public virtual void OnShipStatsChanged()
    {
        // Create instance only if the original DamageMat hasn't been changed.
        if (SailDamageMat == null)
        {
            SailDamageMat = new Material(DefaultDamageMat);
        }

        // Set sails.
        var SailId = string.Empty;

        if (_characterShip != null && _characterShip.ShipSaveStats != null)
        {
            SailId = _characterShip.GetSailId();
        }

        // An empty id leaves the current decal untouched.
        if (!string.IsNullOrEmpty(SailId))
        {
            // Overwrite the sail parameters with the ones chosen.
            var icon = Singleton<Database>.Instance.GetSail(SailId);

            if (icon != null)
            {
                SailDamageMat.SetTexture("_Decal", icon.Texture);
            }
            else
            {
                // An id the database does not know clears the decal.
                SailDamageMat.SetTexture("_Decal", null);
            }            
        }
    }

    /// <summary>
    /// Called when character takes a hit.
    /// </summary>
    /// <param name="damageInfo"></param>
    protected virtual void OnHealthChange(DamageInfo damageInfo)
    {
        // Every hit rebuilds the material assignment and decal before refreshing the dissolve.
        OnShipInitialize();

        if (_health != null && SailDamageMat != null && _health.IsAlive())
        {
            // Refresh mat using healthpercent
            SailDamageMat.SetFloat("_Dissolve", Mathf.Clamp01((_sailsDamageCurve ?? DamageCurve).Evaluate(_health.CurrentHealth01)));
        }
    }

    /// <summary>
    /// Called when character dies.
    /// </summary>
    protected virtual void OnDeath()
    {
        if (SailDamageMat != null)
        {
            // Tweens to fully dissolved over seven seconds.
            SailDamageMat.DOFloat(1, "_Dissolve", 7f);
        }
    }
}
