/*
 * Shows a gun's muzzle flashes two ways: Fire(Transform) spawns an object through EventManager,
 * places it at the gun plus the FirePosition offset with the gun's rotation, and despawns it 4.5
 * seconds later. Fire() replays the attached particle systems and hides them after 4.5 seconds.
 * Both rely on _transform, which is cached in OnEnable.
 */
using UnityEngine;
using DG.Tweening;

public class Gun : MonoBehaviour 
{
	public GameObject Barrel; 
	public Transform[] FirePositions;

	//offset
	public Vector3 FirePosition;

	public Vector3 GetFirePosition
	{
		get
		{
			// The offset is added per axis without rotating it, so a gun at (1,0,0) with offset
			// (0,2,0) gives (1,2,0).
			_position = _transform.position;
			_position.x += FirePosition.x;
			_position.y += FirePosition.y;
			_position.z += FirePosition.z;

			return _position; 
		}
	}

	public ParticleSystem[] MuzzleFlashes; 

	public bool DoDebug;

	Vector3 _position; 
	Transform _transform;
	Transform _flash;

	void OnEnable()
	{
		//cache this
		_transform = transform; 
	}


	public void Fire(Transform muzzleFlash)
	{
		_flash = EventManager.RequestSpawnProjectile(muzzleFlash);
		Transform flash = _flash;
		_flash.localPosition = GetFirePosition;
		_flash.localEulerAngles = _transform.eulerAngles; 


		// Each delayed call despawns the flash spawned by its own Fire call.
		DOVirtual.DelayedCall (4.5f, () => EventManager.DespawnProjectile (flash)); 
	}

	void DespawnFlash()
	{
		EventManager.DespawnProjectile (_flash);
	}

	public void Fire()
	{
		// Cancelling first restarts the hide timer, so repeated shots keep the flashes visible.
		CancelInvoke("DisableFX"); 
		for (int i = 0; i < MuzzleFlashes.Length; i++) 
		{
			MuzzleFlashes[i].gameObject.SetActive(true);
			MuzzleFlashes[i].Play();
		}
	
		Invoke ("DisableFX", 4.5f);
	}
	
	void DisableFX()
	{
		for (int i = 0; i < MuzzleFlashes.Length; i++) 
		{
			MuzzleFlashes[i].gameObject.SetActive(false);
		}
	}
}
