/*
 * Fires a volley from every gun of a networked weapon slot, with each gun shooting once after its
 * own random delay. Only the master instance raises the shared guns-fired event. FireGuns works
 * out damage and direction, then starts one FireAtRandom coroutine per gun. Those coroutines share
 * lastFireTime and randomWait, which limit how often OnGunFired runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkFireable : Fireable
{
	float lastFireTime = -5f;
	List<Transform> gunAimLocations;
	NetworkFiringCone firingCone;
	public bool isMaster;
	float randomWait;

	protected override void Awake()
	{
		base.Awake ();
	}

	protected override void Start() 
	{
		base.Start();
		gunAimLocations = new List<Transform>();
		firingCone = GetComponentInChildren<NetworkFiringCone>();
	}

	protected override List<Gun> GetGunsToFire() 
	{
		return new List<Gun>(Guns);
	}

	public override bool CanAttack ()
	{
		return true;
	}

	protected override void OnAttackComplete()
	{
	}

	protected override void OnGunFired()
	{
		// The strength passed on is fireRate over 12, held to 0.1–0.25; a fireRate of 6 gives 0.5,
		// which is clamped to 0.25.
		if(isMaster)
			EventManager.GunsFired(Mathf.Clamp(fireRate / 12f, 0.1f, 0.25f));
	}

	protected override Transform SpawnProjectile() 
	{
		Transform go = EventManager.RequestSpawnProjectile(shell);
		SetLayer(go.gameObject);
		return go;
	}

	protected override IEnumerator FireGuns() 
	{
		gunAimLocations.Clear();
		var gunCount = GetGunsToFire().Count;
		var shipCount = 1;
		curTarget = null;

		var gunFired = false;

		fireing = true;

		// Damage 10 plus an increase of 2 as a Fireball gives 24, so with four guns each
		// projectile carries 6.
		float dam = damage + damageIncrease;
		if (ProjectileType == ProjectileType.Fireball)
			dam *= 2;
		else if (ProjectileType == ProjectileType.MortarBall)
			dam *= 10;
		Vector3 dir = GetDirection ();
		Vector3 multipliedDir = new Vector3 (dir.x * 100, dir.y * 100, dir.z * 100);

		List<Gun> gunsToFire = GetGunsToFire ();
		int totalGunCount = gunCount;
		float projectileDamage = dam / gunCount;
		if (!controller)
			controller = Controller.transform;
		Vector3 forward = controller.forward;
		var sign = SlotType == SlotType.Left ? -1 : 1;
		Vector3 inertia = forward * Controller.CurrentSpeed;
		float minWait = Mathf.Clamp(2f / gunCount, 0.01f, 0.3f);
		float maxWait = Mathf.Clamp(4f / gunCount, 0.05f, 0.5f);

		// Resetting this to -5 means the first shot of each volley always raises OnGunFired, since
		// Time.time is never below zero.
		lastFireTime = -5f;
		randomWait = UnityEngine.Random.Range(0.1f, 0.25f);
		while (gunCount > 0) 
		{
			// Guns are drawn at random and removed below, so each gun fires exactly once per
			// volley.
			var curGun = gunsToFire[UnityEngine.Random.Range(0, gunsToFire.Count)];

			dir = GetDirection ();
			multipliedDir = new Vector3 (dir.x * 100, dir.y * 100, dir.z * 100);
			forward = controller.forward;
			inertia = forward * Controller.CurrentSpeed;

			if (gunAimLocations.Count > gunCount)
			{
				curTarget = gunAimLocations[gunCount];
				projectileDamage = dam / totalGunCount * shipCount;
			} 
			else 
			{
				curTarget = null;
			}
			
			gunCount--;
			StartCoroutine(FireAtRandom(curGun, multipliedDir, inertia, projectileDamage, totalGunCount, curTarget));
			gunFired = true;
			gunsToFire.Remove (curGun);
		}
		// AttackDone runs as soon as every coroutine has started, while the shots themselves land
		// up to a second later.
		fireing = false;
		AttackDone();
		yield return null;
	}

	protected override void PlaySound (float volume, float pitch) {}

	protected virtual IEnumerator FireAtRandom(Gun curGun, Vector3 multipliedDir, Vector3 inertia, 
		float projectileDamage, int totalGunCount, Transform curTarget)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
		curGun.Fire ();
		// A shot that lands within randomWait of the last trigger skips OnGunFired; each trigger
		// draws a fresh window of 0.1–0.25 s.
		if (lastFireTime + randomWait <= Time.time) 
		{
			OnGunFired();
			lastFireTime = Time.time;
			randomWait = UnityEngine.Random.Range(0.1f, 0.25f);
		}
	}
}
