/*
 * Runs a projectile that despawns each frame once it comes within about 5.9 units of EndPostion.
 * Impacts that land later than a short window after launch have their damage cut by up to half.
 */
using UnityEngine;

public class PathShell : Projectile {
	[HideInInspector]
	public Vector3 EndPostion;

	Vector3 startpos;

	float startTime;

	protected override void Awake () {
		base.Awake ();
	}

	float startRotationInertia;

	public void Update () {
		DestroyDistance ();
	}

		public override void SetProjectile (Transform start, Vector3 target, Vector3 inertia, float dam, ProjectileType type, Transform projectileOwner, System.Action<Vector3> onHitCallback = null,Vector3 customStart=default(Vector3)) {

        base.SetProjectile (start, target, inertia, dam, type, projectileOwner, onHitCallback, default(Vector3));
		// A zero-vector customStart counts as not given, so the launch transform's position is
		// used.
		startpos = customStart != default(Vector3)? customStart : start.position;
		startTime = Time.time;
		startRotationInertia = 20f;
	}

	public void DestroyDistance () {
		float distance = Vector3.SqrMagnitude(transform.position - EndPostion);
		// Squared distance, so 35 means about 5.92 units.
		if (distance < 35f) {
			Complete ();
		}
	}

	protected override void OnCollisionEnter (Collision collision) {
		float minimalSpeedTime = 0.015f;
		float fullSpeedTime = 0.02f;
		float timeDif = Time.time - startTime;
		timeDif = Mathf.Max (timeDif - minimalSpeedTime, 0f);
		// Damage is cut in place: no cut before 0.015 s, half after 0.02 s. At 0.0175 s,
		// (0.0175-0.015)/0.005 = 0.5, which gives a 25% cut.
		damage -= damage * (Mathf.Clamp01 (timeDif / (fullSpeedTime - minimalSpeedTime)) * 0.5f);
		if (FiredByPlayer) {
			EventManager.EnemyHit (collision.transform);
		}
		base.OnCollisionEnter (collision);
	}

	void Complete () {
		SelfDestruct ();
	}
}
