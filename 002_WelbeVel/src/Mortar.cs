/*
 * Runs one area strike at this object's position. Fire or FireAgain starts tweens on the target
 * circle that recolour it along TargetCircleColor and grow it from scale 1 to 3 over ETA seconds.
 * When they complete, the circle hides, ten shells are spawned for show, every Health on a layer
 * in HitLayer within AreaDamageRange takes distance-scaled MortarBall damage, and the object
 * deactivates. OnEnable resets the circle to unit scale and the first gradient colour and stops
 * both effects.
 */
using BehaviorDesigner.Runtime.Tactical;
using DG.Tweening;
using System;
using UnityEngine;
using TelveVan.BoundsBox;
using WelbeVel;
using WelbeVel.Audio;

public class Mortar : MonoBehaviour
{
    [Header("References")]
    public GameObject MortarObj;

    protected Transform MortarTransform;

    public ParticleSystem SplashEffect;

    public ParticleSystem HitEffect;

    public GameObject MortarTarget;

    protected Transform MortarTargetTransform;

    public AudioClip Sound;

    [Header("Mortar Properties")]
    public AnimationCurve DamageFallOff;

    public Gradient TargetCircleColor;

    private float _damage;

    protected SpriteRenderer MortarTargetSprite;

    protected Vector3 currentMortarPosition;

    /// <summary>
    /// These defaults hold until Fire overwrites them; FireAgain reuses whatever Fire stored last.
    /// </summary>
    protected float AreaDamageRange = 20f;

    protected float ETA = 3f;

    protected LayerMask HitLayer;

    protected bool destroyCheck;

    protected float startTime;

    protected bool fired;

    protected float Damage
    {
        get
        {
            return this._damage;
        }
    }

    private void Awake()
    {
        this.MortarTargetSprite = this.MortarTarget.GetComponentInChildren<SpriteRenderer>();
        this.MortarTargetTransform = this.MortarTarget.transform;
        this.MortarTransform = this.MortarObj.transform;
        this.MortarObj.SetActive(false);
        this.fired = false;
    }

    [ContextMenu("Fire Test")]
    public void FireTest()
    {
        // A default LayerMask is empty, so no Health passes the layer test and only the visuals
        // and shells play.
        this.Fire(default(LayerMask), 1f, null, 4f, 20f);
    }

    public void Fire(LayerMask layer, float damage = 1f, Transform target = null, float flyTime = 4f, float area = 20f)
    {
        this.HitLayer = layer;
        if (target != null)
        {
            // With a target the strike jumps to it; with null it stays where UpdatePosition last
            // put it.
            base.transform.position = target.position;
        }
        this._damage = damage;
        Debug.Log("Max Damage: " + damage);
        this.ETA = flyTime;
        this.AreaDamageRange = area;
        this.startTime = Time.time;
        this.fired = true;
        this.DoFire();
    }

    public void FireAgain()
    {
        this.startTime = Time.time;
        this.fired = true;
        this.DoFire();
    }

    protected void DoFire()
    {
        base.gameObject.SetActive(true);
        this.MortarTarget.SetActive(true);
        this.MortarTargetTransform.localScale = Vector3.one;
        // SetUpdate(true) runs both tweens on unscaled time, so the countdown continues while
        // Time.timeScale is 0.
        this.MortarTargetSprite.DOGradientColor(this.TargetCircleColor, this.ETA).SetUpdate(true);
        this.MortarTargetTransform.DOScale(new Vector3(3f, 3f, 3f), this.ETA).SetUpdate(true).OnComplete(delegate
        {
            this.MortarTarget.SetActive(false);
            this.SpawnMortarShells();
            // Damage is applied here, when the countdown ends, not when the spawned shells land.
            Health[] array = UnityEngine.Object.FindObjectsOfType<Health>();
            Health[] array2 = array;
            foreach (Health health in array2)
            {
                // OR-ing the object's layer bit into the mask leaves the mask unchanged only if
                // that bit is already set, e.g. layer 9 passes a mask containing bit 9.
                if ((this.HitLayer.value | 1 << health.gameObject.layer) == this.HitLayer.value)
                {
                    BoundsBox componentInChildren = health.GetComponentInChildren<BoundsBox>();
                    float num = 0f;
                    if ((bool)componentInChildren)
                    {
                        // Measuring to the closest point of a BoundsBox lets a large object be hit
                        // at its edge; without one, its pivot is used.
                        num = Vector3.Distance(componentInChildren.ClosestPoint(base.transform.position), base.transform.position);
                    }
                    else
                    {
                        num = Vector3.Distance(health.transform.position, base.transform.position);
                    }
                    if (num <= this.AreaDamageRange)
                    {
                        // The curve is sampled at distance over range, in 0..1; e.g. with damage
                        // 80, range 15 and distance 7.5 the curve is sampled at 0.5.
                        float amount = this.Damage * this.DamageFallOff.Evaluate(num / this.AreaDamageRange);
                        health.TakeDamage(amount, ProjectileType.MortarBall, base.transform.position, base.transform);
                        // The same hit effect is restarted for each damaged object.
                        this.HitEffect.Play();
                    }
                }
            }
            base.gameObject.SetActive(false);
        });
    }

    public void UpdateTarget(Transform target)
    {
        this.UpdatePosition(target.position);
    }

    public void UpdatePosition(Vector3 pos)
    {
        base.transform.position = pos;
    }

    public void SetReachableColor(bool canReach)
    {
        if (this.MortarTargetSprite != null)
        {
            // Reachable uses the gradient's start colour, unreachable its end colour.
            this.MortarTargetSprite.color = this.TargetCircleColor.Evaluate((float)((!canReach) ? 1 : 0));
        }
    }

    private void OnEnable()
    {
        if (this.MortarTargetSprite != null)
        {
            this.MortarTargetSprite.color = this.TargetCircleColor.Evaluate(0f);
        }
        this.MortarTarget.transform.localScale = new Vector3(1f, 1f, 1f);
        this.MortarTarget.SetActive(true);
        this.MortarObj.SetActive(false);
        this.SplashEffect.Stop();
        this.HitEffect.Stop();
        this.destroyCheck = false;
        this.fired = false;
    }

    protected void SpawnMortarShells()
    {
        ProjectileData projectile = Singleton<Database>.Instance.GetProjectile(ProjectileType.MortarBall);
        // Ten shells drop onto random points in a disc of radius AreaDamageRange at height -10,
        // each starting 20 units higher than the last, from 100 up to 280 above its point.
        for (int i = 0; i < 10; i++)
        {
            Projectile component = EventManager.RequestSpawnProjectile(projectile.Shell).GetComponent<Projectile>();
            Vector2 vector = UnityEngine.Random.insideUnitCircle;
            Vector3 vector2 = new Vector3(base.transform.position.x + vector.x * this.AreaDamageRange, -10f, base.transform.position.z + vector.y * this.AreaDamageRange);
            Vector3 position = new Vector3(vector2.x, vector2.y + 100f + (float)(20 * i), vector2.z);
            component.transform.position = position;
            component.SetProjectile(base.transform, vector2, Vector3.zero, 0f, ProjectileType.MortarBall, base.transform, Splash, position);
        }
    }

    public void Splash(Vector3 point)
    {
        this.SplashEffect.Play();
    }
}
