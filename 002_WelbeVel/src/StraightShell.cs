/*
 * Aims a projectile at the target on launch, then each physics step sets its velocity to forward
 * speed plus the launch inertia. A tween slows speed from CompleteSpeed to half over 5 seconds.
 * Past about 22.4 units from the start, the shell pitches steadily about its local right axis.
 */
using DG.Tweening;
using UnityEngine;

public class StraightShell : Projectile {
	public float CompleteSpeed = 25f;
	public Ease EaseType;

	Rigidbody rbody;
	Tween tween;

	Vector3 startpos;
	float speed;

	float startTime;
	float startRotationInertia;

	protected override void Awake () {
		base.Awake ();
		speed = CompleteSpeed;
		rbody = GetComponent<Rigidbody>();
	}

	protected override void OnEnable () {
		base.OnEnable ();
		// Clears velocity left over from a previous pooled use.
		rbody.velocity = zero;
		rbody.angularVelocity = zero;
		speed = CompleteSpeed;
	}

	public override void SetProjectile (Transform start, Vector3 target, Vector3 inertia, float dam, ProjectileType type, Transform projectileOwner, System.Action<Vector3> onHitCallback = null,Vector3 customStart = default(Vector3)) {
		base.SetProjectile (start, target, inertia, dam, type, projectileOwner, onHitCallback);
		startpos = customStart != default(Vector3)? customStart : start.position;
		// Kills any earlier speed tween so that two tweens never write speed at once.
		if (tween != null) {
			tween.Kill ();
		}
		_transform.LookAt (target);
		tween = DOTween.To (() => speed, x => speed = x, CompleteSpeed / 2f, 5f);
		startTime = Time.time;
		startRotationInertia = 20f;
	}

	void FixedUpdate () {
		rbody.velocity = (_transform.forward * speed) + inertia;

		Vector3 startPos = startpos - _transform.position;
		float sqrMagnitude = startPos.sqrMagnitude;
		if (sqrMagnitude > 500f) {
			// Rotate defaults to local space, so this pitches 2.5 degrees per second about the
			// shell's own x axis.
			base.transform.Rotate (right * Time.deltaTime * 2.5f);
		}
	}

	protected override void OnCollisionEnter (Collision collision) {
		float minimalSpeedTime = 0.015f;
		float fullSpeedTime = 0.02f;
		float timeDif = Time.time - startTime;
		timeDif = Mathf.Max (timeDif - minimalSpeedTime, 0f);
		// Cuts damage by elapsed time: none within 0.015 s, half after 0.02 s, and 25% at 0.0175
		// s.
		damage -= damage * (Mathf.Clamp01 (timeDif / (fullSpeedTime - minimalSpeedTime)) * 0.5f);
		if (FiredByPlayer) {
			EventManager.EnemyHit (collision.transform);
		}
		base.OnCollisionEnter (collision);
	}

	void Complete () {
		tween.Kill ();
		SelfDestruct ();
	}
}
