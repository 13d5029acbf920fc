/*
 * When its particle system stops, reports the root object's transform for despawn, then
 * deactivates that root.
 */
using UnityEngine;

public class DespawnProjectile : MonoBehaviour {

    public GameObject RootObject;
    private Transform rootTransform;

    private void Awake()
    {
        rootTransform = RootObject.transform;
    }

    public void OnParticleSystemStopped ()
    {
        EventManager.DespawnProjectile(rootTransform);
        RootObject.SetActive(false);
    }

}
