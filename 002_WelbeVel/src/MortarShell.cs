/*
 * Moves a shell along a linear DOTween path through the given points over the given time. When the
 * path ends, the shell hides, spawns HitFX at its position and runs the callback. Init caches the
 * transform and gameObject, and runs from whichever of Awake or SetProjectile comes first.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class MortarShell : MonoBehaviour {
	public Transform HitFX;

	public Action OnCompleteCallback;

    private Transform _transform;
    private GameObject _gameObject;

    private bool init = false;

    private void Awake()
    {
        if (!init)
        {
            Init();
        }
    }

    void Init()
    {
        init = true;
        _transform = transform;
        _gameObject = gameObject;
    }

	public void SetProjectile(Vector3[] points, float time, Action callback)
    {
        if (!init)
        {
            Init();
        }
		OnCompleteCallback = callback;
		_gameObject.SetActive (true);
		// Snaps to the first point so the path starts there, not where the shell was last
		// disabled.
		_transform.position = points [0];
		_transform.DOPath (points, time, PathType.Linear, PathMode.Full3D, 0).OnComplete(OnComplete);
	}

	void OnComplete()
    {
		_gameObject.SetActive (false);
		Transform t = EventManager.RequestSpawnProjectile(HitFX);
		t.localPosition = _transform.localPosition;
		t.localRotation = HitFX.localRotation;
		OnCompleteCallback ();
	}

}
