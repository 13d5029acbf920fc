/*
 * Plays the ship's particle effect only while the parent ship is moving faster than Treshold.
 * Awake finds the ship and particle system, then starts a coroutine that checks the speed once per
 * frame.
 */
using UnityEngine;
using System.Collections;

public class FXShipSpeed : MonoBehaviour
{
    Ship ship;
    ParticleSystem ps;
    public float Treshold = 20f;

    void Awake()
    {
        ship = GetComponentInParent<Ship>();

        // Ships that are enemies, or missing, get no effect, and the object is disabled.
        if (ship is Enemy || ship == null)
        {
            gameObject.SetActive(false);
            return;
        }

        ps = GetComponent<ParticleSystem>();

        if (ship != null && ps != null)
        {
            StartCoroutine("PlayEffect");
        }
    }

    void OnDestroy()
    {
        StopCoroutine("PlayEffect");
    }

    IEnumerator PlayEffect()
    {
        bool isPlaying = false;

        while (true)
        {
            // isPlaying keeps Play and Stop from being called every frame. A speed exactly equal
            // to Treshold changes nothing: at 20, the effect stays in whatever state it was in.
            if (!isPlaying && ship.CurrentSpeed > Treshold)
            {
                ps.Play();
                isPlaying = true;
            }
            else if (isPlaying && ship.CurrentSpeed < Treshold)
            {
                ps.Stop();
                isPlaying = false;
            }

            yield return null;
        }
    }
}
