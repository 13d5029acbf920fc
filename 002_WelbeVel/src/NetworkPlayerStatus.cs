/*
 * A per-player HUD widget that shows a networked player's name, health bars and status effects.
 * Initialize binds it to a ship and subscribes to that ship's health, visibility and state events.
 * For a local player it also subscribes to server status-effect messages by player id. For remote
 * players, Update projects the ship into canvas space every frame. When the ship is off screen,
 * Update clamps the widget to the screen edge and rotates an arrow toward the ship.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

public class NetworkPlayerStatus : Status
{
	string networkID;
	Transform player;
	NetworkPlayerShip networkPlayer;
	NetworkHealth health;
	bool localPlayer;

	[SerializeField] GameObject OnScreenUI;
	[SerializeField] GameObject OffScreenUI;
	[SerializeField] RectTransform DirectionalArrow;

	public Text DisplayName;

	public StatusEffect StatusEffectPrefab;
	public Transform StatusEffectContainer;

	[Header("Network")]
	public Image ServerHealth;

	RectTransform thisRect;
	RectTransform canvasRect;
	Camera curCam;
	CanvasGroup canvasGroup;

	/// <summary>
	/// Shrinks the off-screen edge position toward the centre so the clamped widget stays inside
	/// the canvas.
	/// </summary>
	public Vector2 screenScale = new Vector2(0.89f, 0.67f);
	public Vector3 verticaloffset = new Vector3(0, -5f, 0);

	Vector3 screenPos = Vector3.zero, pos;
	Vector3 localScale = Vector3.one;

	/// <summary>
	/// Set in Start once canvasRect is known; Update does nothing until then.
	/// </summary>
	bool init;
	/// <summary>
	/// playerSet becomes true once a display name arrives, which stops Alive from requesting the
	/// score again.
	/// </summary>
	bool isVisible = true, playerSet;

	/// <summary>
	/// Holds one StatusEffect instance per type, reused on repeated inflictions.
	/// </summary>
	Dictionary<StatusEffectType, StatusEffect> statusEffects = new Dictionary<StatusEffectType, StatusEffect>();

	// Getters
	public string NetworkID { get { return networkID; } }

	protected override void Awake()
	{
		base.Awake();
	
		thisRect = GetComponent<RectTransform>();
		curCam = Camera.main;
		canvasGroup = GetComponent<CanvasGroup>();

		init = false;
		statusEffects.Clear();
	}

	protected virtual void Start()
	{
		// The root of this widget's hierarchy must carry a RectTransform, because its sizeDelta is
		// the canvas size used for positioning.
		canvasRect = thisRect.root.GetComponent<RectTransform>();
		init = true;
	}

	/// <summary>
	/// Must be called after instantiation. Until then player is null and Update returns early.
	/// </summary>
	public void Initialize(Transform _player, bool _localPlayer, string _id)
	{
		networkID = _id;
		player = _player;
		health = _player.GetComponent<NetworkHealth>();
		localPlayer = _localPlayer;

		health.OnHit += Health_OnHit;
		health.OnLocalHit += Health_OnLocalHit;

		networkPlayer = player.GetComponent<NetworkPlayerShip>();
		
		// Visibility and state events are only hooked for non-master ships. OnDestroy repeats this
		// same check to unhook them.
		if (!networkPlayer.IsMaster)
		{
			networkPlayer.OnVisibilityChanged += OnVisibilityChanged;
			networkPlayer.OnPlayerStateChanged += OnPlayerStateChanged;
		}

		if (localPlayer)
		{
			MessageHandler.SubscribeToPlayerMessages((int)OpCodes.StatusEffect_Add, _id, ServerMessage_InflictStatusEffect);
			MessageHandler.SubscribeToPlayerMessages((int)OpCodes.StatusEffect_Clear, _id, ServerMessage_ClearStatusEffect);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (health != null)
		{
			health.OnHit -= Health_OnHit;
			health.OnLocalHit -= Health_OnLocalHit;
		}

		if (networkPlayer != null && !networkPlayer.IsMaster)
		{
			networkPlayer.OnVisibilityChanged -= OnVisibilityChanged;
			networkPlayer.OnPlayerStateChanged -= OnPlayerStateChanged;
		}


		if (localPlayer)
		{
			MessageHandler.UnsubscribeFromPlayerMessages((int)OpCodes.StatusEffect_Add, networkID, ServerMessage_InflictStatusEffect);
			MessageHandler.UnsubscribeFromPlayerMessages((int)OpCodes.StatusEffect_Clear, networkID, ServerMessage_ClearStatusEffect);
		}
	}

	/// <summary>
	/// Levels 0 to 3 show the widget and fade it from alpha 1 down to 0.25. Level 4 hides it with
	/// alpha 0. Any other value sets alpha 0 without changing the active state.
	/// </summary>
	void OnVisibilityChanged(int value)
	{
		float alpha = 0;

		switch (value)
		{
			case 0:
				alpha = 1;
				OnTargetVisibilityChanged(true);
				break;
			case 1:
				alpha = 0.75f;
				OnTargetVisibilityChanged(true);
				break;
			case 2:
				alpha = 0.5f;
				OnTargetVisibilityChanged(true);
				break;
			case 3:
				alpha = 0.25f;
				OnTargetVisibilityChanged(true);
				break;
			case 4:
				OnTargetVisibilityChanged(false);
				break;
		}

		canvasGroup.alpha = alpha;
	}

	public void UpdateScore(NetworkScores score)
	{
		if (DisplayName != null)
		{
			DisplayName.text = score.DisplayName;
		}

		playerSet = true;
	}

	void Health_OnHit(DamageInfo info)
	{
		// The fill amount is the ratio of current health to start health.
		NetworkHealthChanged(health.CurrentHealth / health.StartHealth);
	}

	void Health_OnLocalHit(NetworkInfo info)
	{
		// A local hit takes the current health from the network info and updates only the
		// HealthBar images, leaving ServerHealth untouched.
		LocalHealthChanged(info.CurrentHealth / health.StartHealth);
	}

	void OnPlayerStateChanged(NetworkPlayerShip.PlayerState state)
	{
		switch (state)
		{
			case NetworkPlayerShip.PlayerState.None:
				break;
			case NetworkPlayerShip.PlayerState.Spectator:
				break;
			// A dead ship's widget is deactivated, and OnTargetVisibilityChanged refuses to
			// reactivate it while the state is still Dead.
			case NetworkPlayerShip.PlayerState.Dead:
				gameObject.SetActive(false);
				break;
			case NetworkPlayerShip.PlayerState.Dying:
				break;
			case NetworkPlayerShip.PlayerState.Alive:
				// On becoming alive, all bars refill to full. The name is requested only if no
				// score has arrived yet.
				NetworkHealthChanged(1f);

				if (!playerSet)
				{
					NetworkEventManager.RequestNetworkScore(networkID, (value) =>
					{
						if (value != null)
						{
							UpdateScore(value);
						}
					});
				}
				
				break;
		}
	}

	void NetworkHealthChanged(float value)
	{
		// healthbarCount and HealthBar are inherited from Status.
		for (int i = 0; i < healthbarCount; i++)
		{
			HealthBar[i].DOFillAmount(value, 0.2f);
		}

		ServerHealth.DOFillAmount(value, 0.2f);
	}

	void LocalHealthChanged(float value)
	{
		for (int i = 0; i < healthbarCount; i++)
		{
			HealthBar[i].DOFillAmount(value, 0.2f);
		}
	}

	void ServerMessage_InflictStatusEffect(GameSparks.RT.RTData data)
	{
		// The effect type is read from int field 2 of the server packet.
		StatusEffectType type = (StatusEffectType)data.GetInt(2).Value;

		if (type == StatusEffectType.SniperShot_Updated || type == StatusEffectType.Mortar_Updated)
		{
			return;
		}

		// Flaming shots last 10, a chain-shot slow lasts 6, and loaded types, like any unlisted
		// type, keep -1.
		float length = -1;

		switch (type)
		{
			case StatusEffectType.FlamingShotsDamage:
				length = 10;
				break;
			case StatusEffectType.ChainShot_Slowed:
				length = 6;
				break;
			case StatusEffectType.ChainShot_Loaded:
			case StatusEffectType.SniperShot_Loaded:
			case StatusEffectType.Mortar_Loaded:
				length = -1;
				break;
		}

		StatusEffect effect;
		// An already-present effect is re-initialized in place instead of being duplicated.
		if (!statusEffects.TryGetValue(type, out effect))
		{
			effect = Instantiate(StatusEffectPrefab, StatusEffectContainer);

			statusEffects.Add(type, effect);
		}
		
		effect.Init(type, length);
	}

	void ServerMessage_ClearStatusEffect(GameSparks.RT.RTData data)
	{
		StatusEffectType type = (StatusEffectType)data.GetInt(2).Value;
		
		StatusEffect effect;
		// The entry stays in statusEffects after Kill, so a later add of the same type calls Init
		// on the same instance.
		if (statusEffects.TryGetValue(type, out effect))
		{
			effect.Kill();
		}
	}

	void Update()
	{
		// Positioning runs only for initialized remote players that are not spectating.
		if (!init || localPlayer || player == null || networkPlayer.GetPlayerState == NetworkPlayerShip.PlayerState.Spectator)
		{
			return;
		}

		// Scale
		float distance = Vector3.Distance(curCam.transform.localPosition, player.localPosition);
		// Closer ships draw larger. At a distance of 30, scale is 1 - 0.4 = 0.6. From 45 onward,
		// the clamp holds the scale at 0.4.
		float scale = 1 - Mathf.Clamp((distance / 75f), 0, 0.6f);

		localScale.x = scale;
		localScale.y = scale;

		thisRect.localScale = localScale;

		// Move
		screenPos = new Vector2(0, 0);

		// The viewport point has x and y in 0..1 across the screen, and z is the depth in front of
		// the camera.
		pos = curCam.WorldToViewportPoint(player.position + verticaloffset);

		// A point behind the camera projects mirrored, so it is flipped back to keep the arrow
		// pointing the right way.
		if (pos.z < 0)
		{
			pos = new Vector3(1f - pos.x, 1f - pos.y, -pos.z);
		}
		// Recentres the point so the screen spans -0.5..0.5 on both axes.
		pos = new Vector3(pos.x - 0.5f, pos.y - 0.5f);

		if (Mathf.Abs(pos.x) > 0.5f || Mathf.Abs(pos.y) > 0.5f)
		{
			OffScreenUI.SetActive(true);
			OnScreenUI.SetActive(false);

			// Scales by the larger axis so the point lands on the edge. For example, (1.0, 0.25)
			// becomes (0.5, 0.125).
			if (Mathf.Abs(pos.x) > Mathf.Abs(pos.y))
			{
				float ratio = 0.5f / Mathf.Abs(pos.x);
				pos *= ratio;
			} else
			{
				float ratio = 0.5f / Mathf.Abs(pos.y);
				pos *= ratio;
			}

			pos = new Vector2(pos.x + 0.5f, pos.y + 0.5f);


			// Converts 0..1 into centre-origin canvas units. On a canvas 1920 wide, x of 1 gives
			// 960, which screenScale reduces to 854.4.
			screenPos = new Vector2((((pos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)) * screenScale.x),
				(((pos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)) * screenScale.y));

		} else
		{
			OffScreenUI.SetActive(false);
			OnScreenUI.SetActive(true);

			pos = new Vector2(pos.x + 0.5f, pos.y + 0.5f);

			screenPos = new Vector2((pos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f),
				(pos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));
		}

		thisRect.anchoredPosition = screenPos;

		// Gives the angle in degrees measured clockwise from up. An anchored position of (100, 0)
		// gives 90, and the negated z rotation then turns the arrow to point right.
		float angle = 360 / (2 * Mathf.PI) * Mathf.Atan2(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y);
		DirectionalArrow.eulerAngles = new Vector3(0, 0, -angle);
	}

	public void OnTargetVisibilityChanged(bool state)
	{
		// Visibility events cannot show a dead ship's widget.
		if (networkPlayer.GetPlayerState == NetworkPlayerShip.PlayerState.Dead)
		{
			return;
		}

		gameObject.SetActive(state);
	}
}
