/*
 * Hides the fire particle systems at start, then shows and plays them when the root object's
 * Health raises OnDeath; ResetFX hides and stops them again.
 */
using UnityEngine;

public class PlayDeathFX: MonoBehaviour {
    public ParticleSystem[] fire;
    void Start() {
        Health h = transform.root.GetComponent<Health>();
        if (h != null) {
            h.OnDeath += PlayDeathFX_onDeath;
        }
        for (int i =0; i < fire.Length; i++) {
            fire[i].gameObject.SetActive(false);
        }
    }
    void OnDestroy() {
        Health h = transform.root.GetComponent<Health>();
        if (h != null) {
            // Unsubscribes so a destroyed component is not left as an OnDeath handler on the root
            // Health.
            h.OnDeath -= PlayDeathFX_onDeath;
        }
    }
    public void ResetFX() {
        for (int i = 0; i < fire.Length; i++) {
            fire[i].gameObject.SetActive(false);
            // Stops the systems as well as hiding them, so the next death plays them afresh.
            fire[i].Stop();
        }
    }

    void PlayDeathFX_onDeath() {
        for (int i = 0; i < fire.Length; i++) {
            fire[i].gameObject.SetActive(true);
            fire[i].Play();
        }
    }
}
