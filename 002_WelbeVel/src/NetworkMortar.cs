/*
 * Aims a mortar. The master sets the ground target by raycasting touch input and reports its x and
 * z through OnUpdate, while other instances receive the target through RemoteUpdate. Between
 * Activate and Deactivate, a coroutine redraws the arc and moves the blast zone every frame.
 */
using UnityEngine;
using System.Collections;

public class NetworkMortar : MonoBehaviour 
{
	public System.Action<float, float> OnUpdate;

	public Transform BlastZone;
	public CurvedLine Line;
	public Transform Projectile;
	public LayerMask LayerMask;

	Vector3 hitPos = new Vector3 (0, 0.5f, 0);
	public Vector3 HitPos { get { return hitPos; } }

	bool isMaster, subscribed;
	int _layerMask;
	Transform _transform;
	GameObject _blastZoneGameObject;

	void Awake()
	{
		// Unparented so the blast zone keeps its world position instead of following the mortar.
		BlastZone.parent = null;
		_transform = transform;
		_blastZoneGameObject = BlastZone.gameObject;
	}

	public void Activate (bool _isMaster)
	{
		isMaster = _isMaster;
		if (isMaster) 
		{
			EventManager.OnTouchPanelInput += OnTouchPanelInput;
			subscribed = true;
		}
		_blastZoneGameObject.SetActive(true);
		hitPos = _transform.localPosition;
		hitPos.y = 0;
		_layerMask = LayerMask.value;
		// Started by name so that Deactivate can stop it by name.
		StartCoroutine ("UpdateTarget");
	}

	public void Fire()
	{
		var item = EventManager.RequestSpawnProjectile (Projectile).GetComponent<MortarShell>();
		// The shell follows the line's points, takes the target distance divided by 223, and is
		// given Deactivate as its callback.
		item.SetProjectile (Line.GetPoints, Vector3.Distance (_transform.localPosition, hitPos) / 223, Deactivate);
		if (isMaster) 
		{
			EventManager.OnTouchPanelInput -= OnTouchPanelInput;
			subscribed = false;
		}
	}
		
	public void Deactivate()
	{
		_blastZoneGameObject.SetActive(false);
		StopCoroutine ("UpdateTarget");
		Line.Clear ();
	}

	void OnDestroy()
	{
		if (subscribed) 
		{
			EventManager.OnTouchPanelInput -= OnTouchPanelInput;
			subscribed = false;
		}
	}

	public void RemoteUpdate(float x, float z)
	{
		hitPos.x = x;
		hitPos.z = z;
		Line.SetLine (transform.position, hitPos);
		BlastZone.position = hitPos;
	}

	IEnumerator UpdateTarget()
	{
		while (true) 
		{
			Line.SetLine (transform.position, hitPos);
			BlastZone.position = hitPos;
			yield return null;
		}
	}

	void OnTouchPanelInput(Vector3 pos)
	{
		Ray ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit hit;
		// Only hits on the chosen layers move the target, which is flattened to y = 0.
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, _layerMask)) {
			hitPos = hit.point;
			hitPos.y = 0;
			if (OnUpdate != null)
				OnUpdate (hitPos.x, hitPos.z);
		} 
	}
}
