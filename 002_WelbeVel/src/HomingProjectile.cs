/*
 * Launches a projectile along two straight DOTween legs and then steers it toward an enemy.
 * SetProjectile starts a 1-second move 24 units along the right-plus-up diagonal. WaterComplete
 * chains a 1.2-second move 100 units further along the same diagonal. AirComplete then sets
 * airComplete, so Update turns toward the target and ramps Speed up. FixedUpdate drives the
 * Rigidbody forward at Speed whenever any target is set. SelfDestruct resets speed, velocity and
 * the tween before the base despawn, so a pooled object starts clean.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class HomingProjectile : Projectile {
	Tween tween;
	public Ease EaseType;

	public float Speed;
	public float Acceleration;
	public float RotationSpeed;

	public Rigidbody Rigidbody {
		get;
		protected set;
	}

	Transform target;
	Health targetHealth;
	float startSpeed;
	Quaternion targetRotation;
	bool airComplete;

	protected override void Awake () {
		base.Awake ();
		Rigidbody = GetComponent<Rigidbody>();
	}

	protected override void OnEnable () {
		base.OnEnable ();
		// The value on enable becomes the base speed; the homing phase ramps toward double it, and
		// SelfDestruct restores it.
		startSpeed = Speed;
	}

	public override void SetProjectile (Transform start, Vector3 target, Vector3 inertia, float dam, ProjectileType type, Transform projectileOwner, System.Action<Vector3> onHitCallback = null,Vector3 customStart = default(Vector3)) {
		base.SetProjectile (start, target, inertia, dam, type, projectileOwner, onHitCallback);
		Vector3 move = start.position + ((Vector3.right + Vector3.up) * 24f);
		tween = transform.DOMove(move, 1f).SetEase(Ease.Linear).OnComplete (WaterComplete);
		transform.LookAt (move);
		EventManager.RequestTarget (SetTarget);
		airComplete = false;
	}

	void WaterComplete () {
		tween = transform.DOMove (transform.position + ((Vector3.right + Vector3.up) * 100f), 1.2f).SetEase(Ease.Linear).OnComplete (AirComplete);
	}

	void AirComplete () {
		if (target == null) {
			EventManager.RequestTarget (SetTarget);
			// If the request has not set a target by the time it returns, the code falls back to
			// scanning the scene.
			if (target == null) {
				FindTarget ();
			}
		}
		airComplete = true;
	}

	void FixedUpdate () {
		if (target != null) {
			Rigidbody.velocity = transform.forward * Speed;
		}
	}

	void Update () {
		if (target != null && airComplete) {

			// When the current target has died, FindTarget picks a different enemy, or despawns
			// the projectile if none is left.
			if (targetHealth != null && !targetHealth.IsAlive()) {
				FindTarget ();
			}

			if (startSpeed * 2f != Speed) {
				// At 10 units per second, a base speed of 10 reaches 20 in about one second.
				Speed = Mathf.MoveTowards (Speed, startSpeed * 2f, Time.deltaTime * 10f);
			}

			Vector3 dir = target.position - transform.position;
			targetRotation = Quaternion.LookRotation (dir);
			transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, Time.deltaTime * RotationSpeed);
		}
	}

	void FindTarget () {
		if (target != null) {
			Enemy[] enemies = FindObjectsOfType<Enemy>();
			// Takes the first Enemy in FindObjectsOfType order that is not the current target.
			Enemy enemy = enemies.Where (e => e.transform != target).FirstOrDefault ();
			if (enemy != null) {
				SetTarget (enemy.transform);
			} else {
				SelfDestruct ();
			}
		} else {
			Enemy enemy = FindObjectOfType<Enemy> ();
			if (enemy != null) {
				SetTarget (enemy.transform);
			} else {
				SelfDestruct ();
			}
		}
	}

	void SetTarget (Transform t) {
		target = t;
		if (target != null) {
			targetHealth = target.GetComponent<Health> ();
			Vector3 dir = t.position - transform.position;
			targetRotation = Quaternion.LookRotation (dir);
		}
	}

	protected override void SelfDestruct () {
		target = null;
		Rigidbody.velocity = Vector3.zero;
		Rigidbody.angularVelocity = Vector3.zero;
		targetRotation = Quaternion.identity;
		Speed = startSpeed;
		tween.Kill ();
		base.SelfDestruct ();
	}
}
