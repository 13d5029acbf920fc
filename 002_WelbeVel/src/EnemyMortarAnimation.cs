/*
 * Each time it is enabled, this plays one telegraphed mortar strike. A ground marker grows and
 * turns from green to red while the mortar falls from y 1000 toward -5 over secondsBeforeImpact.
 * On impact it plays sound and splash, hides the marker and damages the target if it is within 20
 * units. Once the splash finishes, the object deactivates itself so it can be re-enabled.
 */
using UnityEngine;

public class EnemyMortarAnimation : MonoBehaviour {
	public GameObject mortar;
	public ParticleSystem splash;
	public ParticleSystem hit;

	public GameObject mortarTarget;
	public AudioClip sound;

	public GameObject target;
	public float damage;

	public float secondsBeforeImpact;

	SpriteRenderer mortarTargetSprite;

	Vector3 mortarPosition;
	bool destroyCheck;
	float startTime;
	Color green;
	Color red;

	private void Awake() {
		green = new Color(0, 1, 0, 0.2f);
		red = new Color(1, 0, 0, 0.2f);
		mortarTargetSprite = mortarTarget.GetComponentInChildren<SpriteRenderer>();
	}

	/// <summary>
	/// Resets timing, marker and effects so a pooled instance can replay the strike from the start.
	/// </summary>
	private void OnEnable() {
		startTime = Time.time;
		mortarTargetSprite.color = green;
		mortarTarget.transform.localScale = new Vector3(1, 1, 1);
		mortarTarget.SetActive(true);
		mortar.SetActive(false);
		splash.Stop();
		hit.Stop();
		destroyCheck = false;
	}

	void Update() {
		// This position is read before this frame's move, so the impact check below uses last
		// frame's height.
		mortarPosition = mortar.transform.position;
		if (destroyCheck && !splash.isPlaying) //Display the mortar then destroy 
			gameObject.SetActive(false);

		// On the first Update after enabling, the mortar is placed high and shown; falling starts
		// on the next frame.
		if (!mortar.activeInHierarchy) {
			mortar.transform.position = new Vector3(mortarPosition.x, 1000, mortarPosition.z);
			mortar.SetActive(true);
		} else if (mortar.activeInHierarchy) {
			var endY = -5f;
			// Lerp clamps at -5, and the -2 threshold is crossed at about t = 1002/1005. With 2
			// seconds, impact comes near 1.994 s.
			mortar.transform.position = new Vector3(mortarPosition.x, Mathf.Lerp(1000, endY, (Time.time - startTime) / secondsBeforeImpact), mortarPosition.z);
			if (mortarPosition.y < -2f && !destroyCheck) { //On mortar hitting the ground
				if (sound != null)
					WelbeVel.Singleton<WelbeVel.Audio.AudioManager>.Instance.PlayOneShot(sound, 1, WelbeVel.Audio.SoundType.FX, Random.Range(0.5f, 1.4f));
				splash.Play();
				destroyCheck = true;
				mortarTarget.SetActive(false);
				// The distance is measured from this object, not from the mortar itself.
				if (Vector3.Distance(gameObject.transform.position, target.transform.position) < 20f) {
					var playerHealth = target.GetComponent<PlayerHealth>();

					if (playerHealth != null)
						playerHealth.TakeDamage(damage, ProjectileType.MortarBall, mortarPosition, mortar.transform);

					hit.Play();
				}
			}
		}

		if (mortarTargetSprite.gameObject.activeInHierarchy) {
			mortarTargetSprite.color = Color.Lerp(green, red, (Time.time - startTime) / secondsBeforeImpact);
			mortarTarget.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(3, 3, 3), (Time.time - startTime) / secondsBeforeImpact);
		}
	}
}
