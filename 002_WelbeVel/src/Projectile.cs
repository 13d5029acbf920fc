/*
 * Base projectile. SetProjectile records the owner, damage, type, callback and the root of the
 * launching transform, and OnEnable schedules SelfDestruct after selfDestructTime seconds. On
 * collision it ignores the launching root object and looks for Health on the hit object, then its
 * root, then its parents. With Health found it applies damage and plays the hit effects; otherwise
 * it plays the destroy effects. It then despawns through EventManager.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	public Transform DestroyFX;
	public AudioClip HitClip, DestroyClip;

	protected Vector3 inertia = Vector3.zero;
	public float selfDestructTime = 10f;

	ProjectileType type;
	protected float damage;
	protected System.Action<Vector3> onHitEnemyCallback;

	public Transform shipOrigin;
	public bool FiredByPlayer;

	protected Transform _transform;
	protected Vector3 right;
	protected Vector3 zero;

	GameObject _firedByGameObject;

	public Transform ProjectileOwner {
		get;
		set;
	}

	protected virtual void Awake () {
		right = Vector3.right;
		zero = Vector3.zero;
		_transform = transform;
	}

	protected virtual void OnEnable () {
		// The timer restarts on every enable of a pooled object; SelfDestruct cancels it so an
		// early despawn leaves no pending call.
		Invoke ("SelfDestruct", selfDestructTime);
	}

	public Transform HitFX;
	public virtual void SetProjectile (Transform start, Vector3 target, Vector3 inertia, float dam, ProjectileType type, Transform projectileOwner, System.Action<Vector3> callback = null, Vector3 customStart=default(Vector3)) {
		ProjectileOwner = projectileOwner;
		damage = dam;
		this.inertia = inertia;
		this.type = type;
		shipOrigin = start.root;
		onHitEnemyCallback = callback;
		_firedByGameObject = shipOrigin.gameObject;

		// Player ownership comes from the "Player" tag on the root of the launch transform.
		FiredByPlayer = shipOrigin.tag == "Player";
	}

	protected virtual void OnCollisionEnter (Collision collision) {
		float targetID = collision.gameObject.GetInstanceID ();
		float firedByID = _firedByGameObject.GetInstanceID ();
		// Only the exact root object is skipped; a child collider of the firing ship has a
		// different instance ID and still takes damage.
		if (collision.gameObject.GetInstanceID () == _firedByGameObject.GetInstanceID ()) {
			return;
		}
		Health health = collision.gameObject.GetComponent<Health> ();
		if (health == null) {
			health = collision.transform.root.GetComponent<Health> ();
		}
		if (health == null) {
			health = collision.transform.GetComponentInParent<Health> ();
		}
		if (health != null) {
			HealthDoDamage (collision, health);
			if (HitFX != null) {
				PlayFX (HitFX);
			}
			if (HitClip != null) {
				GameSounds.Instance.PlayHitFX (HitClip);
			}
		} else {
			if (DestroyFX != null) {
				PlayFX (DestroyFX);
			}
			if (DestroyClip != null) {
				GameSounds.Instance.PlayDestroyFX (DestroyClip);
			}
		}
		SelfDestruct ();
	}

	void HealthDoDamage (Collision collision, Health health) {
		health.TakeDamage (damage, type, _transform.localPosition, ProjectileOwner);
		health.lastAttacker = shipOrigin;
		if (onHitEnemyCallback != null) {
			// The callback receives the first contact point of the collision.
			onHitEnemyCallback (collision.contacts [0].point);
		}
	}

	protected virtual void PlayFX (Transform fx) {
		Transform t = EventManager.RequestSpawnProjectile (fx);
		t.localPosition = _transform.localPosition;
		t.localRotation = fx.localRotation;
	}

	protected virtual void SelfDestruct () {
		CancelInvoke ("SelfDestruct");
		EventManager.DespawnProjectile (_transform);
	}

	public void DoSelfDestruct () {
		SelfDestruct ();
	}
}
