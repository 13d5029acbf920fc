/*
 * Counts down timeActive and then explodes once: it hides the crate and range marker, plays
 * splash, explosion and sound, and deactivates after the explosion ends. Touching any collider
 * other than self sets off the explosion early and damages the Health found above that collider.
 */
using UnityEngine;

public class ExplosiveCrate : MonoBehaviour {
	public ParticleSystem explosion;
	public GameObject targetRange;
	public GameObject crate;
	public ParticleSystem splash;
	public ParticleSystem smoke;
	public AudioClip explosionSound;
	public GameObject self;

	public float timeActive;

	float currentTime;
	bool explode;
	bool destroy;

	private void OnEnable() {
		crate.SetActive(true);
		targetRange.SetActive(true);
		smoke.gameObject.SetActive(true);
		currentTime = timeActive;
		explosion.Stop();
		explode = false;
		destroy = false;
	}

	/// <summary>
	/// Both fields are set so that a later OnEnable restarts with this same time.
	/// </summary>
	public void SetCurrentActiveTime(float time) {
		currentTime = time;
		timeActive = time;
	}

	void Update() {
		// Explodes once the time reaches zero or less, so timeActive 0 explodes on the first
		// Update.
		if (currentTime > 0)
			currentTime -= Time.deltaTime;
		else
			explode = true;
		// destroy keeps the effects and sound from playing more than once.
		if (explode && !destroy) {
			crate.SetActive(false);
			targetRange.SetActive(false);
			splash.Play();
			explosion.Play();
			smoke.gameObject.SetActive(false);
			if (explosionSound != null)
				WelbeVel.Singleton<WelbeVel.Audio.AudioManager>.Instance.PlayOneShot(explosionSound, 1, WelbeVel.Audio.SoundType.FX, Random.Range(0.5f, 1.4f));
			destroy = true;
		}
		if (destroy && !explosion.isPlaying)
			gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject != self && !explode) {
			explode = true;
			// The damage amount comes from the Enemy on self's root object.
			var health = other.gameObject.GetComponentInParent<Health>();
			if (health != null)
				health.TakeDamage(self.gameObject.transform.root.GetComponent<Enemy>().ExplosiveCrateDamage, ProjectileType.None, transform.position, transform);
		}
	}
}
