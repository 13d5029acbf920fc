/*
 * Shows a left or right firing cone for a networked ship and tracks which player ships are inside
 * each side. Trigger events from the two side triggers are grouped by player id, so a player's
 * several colliders count as one presence. OnPlayerEntered fires when the first collider enters a
 * side, and OnPlayerExited fires when the last one leaves or the player is destroyed. SetFadeValue
 * drives a None/Left/Right state, and while a side shows, FixedUpdate requests damage data each
 * physics step to tint the cone. The sniper-shot special scales and recolours the cone through its
 * material.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class NetworkFiringCone : FiringConeFx
{
	/// <summary>
	/// Both callbacks receive the player and the side as a SlotType value cast to int.
	/// </summary>
	public System.Action<NetworkPlayerShip, int> OnPlayerEntered, OnPlayerExited;

	public enum ConeState
	{
		None, Left, Right
	}

	/// <summary>
	/// Holds one player's colliders currently inside one side; an empty list means the player has
	/// left, but the record is kept.
	/// </summary>
	public class PlayerObject
	{
		public List<Transform> Colliders = new List<Transform>();
	}

	/// <summary>
	/// endScale is the size the cone reaches at full sniper-shot progress in UpdateSpecial.
	/// </summary>
	Vector3 originalScale, endScale = new Vector3(2, 1f, 0.15f);
	Transform _transform;

	Color originalColor, startColor = new Color(1, 1, 0), endColor = new Color(1, 0, 0);
	MeshRenderer LeftRenderer;
	MeshRenderer RightRenderer;
	ConeState _coneState = ConeState.None;

	/// <summary>
	/// One map per side, keyed by the player id string.
	/// </summary>
	Dictionary<string, PlayerObject> rightPlayerObjects = new Dictionary<string, PlayerObject>();
	Dictionary<string, PlayerObject> leftPlayerObjects = new Dictionary<string, PlayerObject>();

	protected override void Awake()
	{
		_transform = transform;
		originalScale = _transform.localScale;
		originalColor = ConeMaterial.GetColor ("_Color");
		// Both cone objects are switched on so their renderers can be fetched; SetCone then
		// chooses which one shows by enabling renderers.
		LeftCone.SetActive(true);
		RightCone.SetActive(true);
		LeftRenderer = LeftCone.GetComponent<MeshRenderer> ();
		RightRenderer = RightCone.GetComponent<MeshRenderer> ();
		SetCone(_curFireDirection);
		// Each lambda tags events with the side they came from, so the shared handlers know which
		// map to use.
		LeftTrigger.OnObjectEnteredTriggerEvent.AddListener(value => OnTriggerEnterEvent(value, (int)SlotType.Left));
		LeftTrigger.OnObjectExitedTriggerEvent.AddListener(value => OnTriggerExitEvent(value, (int)SlotType.Left));
		RightTrigger.OnObjectEnteredTriggerEvent.AddListener(value => OnTriggerEnterEvent(value, (int)SlotType.Right));
		RightTrigger.OnObjectExitedTriggerEvent.AddListener(value => OnTriggerExitEvent(value, (int)SlotType.Right));

		NetworkEventManager.OnNetworkPlayerDestroyed += NetworkEventManager_OnNetworkPlayerDestroyed;

	}

	protected override void OnDestroy()
	{
		NetworkEventManager.OnNetworkPlayerDestroyed -= NetworkEventManager_OnNetworkPlayerDestroyed;
	}

	protected override void Initialize(){}

	protected virtual void FixedUpdate()
	{
		switch (_coneState) 
		{
		case ConeState.None:
			break;
		case ConeState.Left:
			// In Left state the request uses the Right slot value, and in Right state it uses
			// Left; the result goes to OnReceivedDamageData.
			NetworkEventManager.RequestDamageData(OnReceivedDamageData, (int)SlotType.Right);
			break;
		case ConeState.Right:
			NetworkEventManager.RequestDamageData(OnReceivedDamageData, (int)SlotType.Left);
			break;
		}
	}

	private void OnReceivedDamageData(List<AreaDamageData> damageData)
	{
		// Finds the largest width×height product and stops early at 1. For example, entries
		// 0.5×0.8 and 0.3×0.3 give 0.4, which moves the colour 40% from Color1 toward red. An
		// empty list leaves Color1.
		int count = damageData.Count;
		float mostPower = 0;
		for (int i = 0; i < count; i++) {
			var data = damageData [i];
			if (data.WidthPercentage * data.HeightPercentage > mostPower) 
			{
				mostPower = data.WidthPercentage * data.HeightPercentage;
				if(mostPower == 1)
					break;
			}
		}
		coneColor = Color.Lerp (Color1, endColor, mostPower);
	}
	
	public override float SetFadeValue(float angle)
	{
		var amount = base.SetFadeValue (angle);
		// Leaves None once the base fade is above zero, taking the side from _curFireDirection,
		// and returns to None only when the fade is exactly zero.
		switch (_coneState) 
		{
		case ConeState.None:
			if (amount > 0)
				_coneState = _curFireDirection == SlotType.Left ? ConeState.Left : ConeState.Right;
			break;
		case ConeState.Left:
		case ConeState.Right:
			if (amount == 0)
				_coneState = ConeState.None;
			break;
		}
		return amount;
	}

	public override void SetCone (SlotType slot)
	{
		_curFireDirection = slot;
		LeftRenderer.enabled = slot == SlotType.Left;
		RightRenderer.enabled = slot == SlotType.Right;
	}

	public void ActivateSpecial(SpecialAbility type, int direction)
	{
		if (type == SpecialAbility.SniperShot) 
		{
			// Direction 1 fades in at 90 and shows the right cone; any other value uses 270 and
			// the left cone.
			if (direction == 1) 
			{
				SetFadeValue(90);
				RightCone.gameObject.SetActive (true);
			} 
			else 
			{
				SetFadeValue(270);
				LeftCone.gameObject.SetActive (true);
			}
			ActivateSpecial (type);
		}
	}

	public void ActivateSpecial(SpecialAbility type)
	{
		if (type == SpecialAbility.SniperShot) 
		{
			ConeMaterial.SetColor ("_Color", startColor);
		}
	}
	
	public void UpdateSpecial(SpecialAbility type, float amount)
	{
		if (type == SpecialAbility.SniperShot) 
		{
			// With amount running 0 to 1, the cone grows from its Awake scale to endScale while
			// its colour goes from yellow to red.
			_transform.localScale = Vector3.Lerp(originalScale, endScale, amount);
			ConeMaterial.SetColor ("_Color", Color.Lerp (startColor, endColor, amount));
		}
	}

	public void EndSpecial(SpecialAbility type, bool isMaster = true)
	{
		if (type == SpecialAbility.SniperShot) 		
		{
			_transform.DOScale (originalScale, 0.3f);
			var color = ConeMaterial.GetColor ("_Color");
			// The tween animates a local copy of the colour and writes it back to the material on
			// every update.
			DOTween.To(()=> color, x=> color = x, startColor, 0.5f)
				.OnUpdate(()=> ConeMaterial.SetColor ("_Color", color));
			// Only non-master instances hide both cones when the special ends.
			if (!isMaster) 
			{
				LeftCone.SetActive (false);
				RightCone.SetActive (false);
			}
		}
	}

	protected void OnTriggerEnterEvent(Transform trans, int dir)
	{
		var player = trans.GetComponent<NetworkPlayerShip>();
		bool first = false;
		if (dir == (int)SlotType.Left)
			first = OnTriggerEnterEvent (trans, leftPlayerObjects, player);
		else
			first = OnTriggerEnterEvent (trans, rightPlayerObjects, player);

		if (first)
			OnPlayerEntered (player, dir);

	}

	protected void OnTriggerExitEvent(Transform trans, int dir)
	{
		var player = trans.GetComponent<NetworkPlayerShip>();
		bool last = false;

		if (dir == (int)SlotType.Left)
			last = OnTriggerExitEvent (trans, leftPlayerObjects, player);
		else
			last = OnTriggerExitEvent (trans, rightPlayerObjects, player);

		if (last)
			OnPlayerExited (player, dir);
	}

	protected bool OnTriggerEnterEvent(Transform trans, Dictionary<string, PlayerObject> dict, NetworkPlayerShip player)
	{
		PlayerObject po;
		string id = player.GetPlayerID;
		bool first = false;
		if (!dict.TryGetValue (id, out po)) 
		{
			po = new PlayerObject ();
			dict.Add (id, po);
			first = true;
		} 
		else 
		{
			// A known player whose list has emptied counts as entering afresh.
			first = po.Colliders.Count == 0;
		}

		po.Colliders.Add (trans);
		return first;
	}

	protected bool OnTriggerExitEvent(Transform trans, Dictionary<string, PlayerObject> dict, NetworkPlayerShip player)
	{
		PlayerObject po;
		string id = player.GetPlayerID;
		if (dict.TryGetValue (id, out po)) 
		{
			// Removes one matching entry and returns true only when this empties the list; a
			// player never seen on this side returns false.
			po.Colliders.Remove (trans);
			return po.Colliders.Count == 0;
		} 
		return false;
	}

	/// <summary>
	/// Drops the record on each side and reports an exit for every side whose record still holds
	/// colliders.
	/// </summary>
	void NetworkEventManager_OnNetworkPlayerDestroyed (Transform item)
	{
		var player = item.GetComponent<NetworkPlayerShip> ();
		var id = player.GetPlayerID;
		PlayerObject po;
		if (leftPlayerObjects.TryGetValue (id, out po)) {
			leftPlayerObjects.Remove (id);
			if (po.Colliders.Count > 0)
				OnPlayerExited (player, (int)SlotType.Left);
		}
		if (rightPlayerObjects.TryGetValue (id, out po)) {
			rightPlayerObjects.Remove (id);
			if (po.Colliders.Count > 0)
				OnPlayerExited (player, (int)SlotType.Right);
		}
	}

	/// <summary>
	/// These base hooks stay empty because presence is tracked through the trigger handlers above.
	/// </summary>
	protected override void OnObjectEntered(Transform trans){}
	protected override void OnObjectExit(Transform trans){}
	public override void SetPulse(bool value){}
	public override void SetFill(float value){}
	public override void SetFillActive(bool value){}

}
