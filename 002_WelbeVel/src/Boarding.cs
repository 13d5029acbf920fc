/*
 * Runs the boarding overlay. It keeps the player's Health from OnRegisterPlayer, which must arrive
 * before a boarding trigger because the labels read both ships. While active, a window is
 * positioned on screen between the two ships every physics step. InitiateCombat starts a coroutine
 * that removes one crew member at a time from one side until a side is empty or the enemy
 * surrenders, then passes the result to BoardingComplete. A win shows the end screen, whose
 * buttons take the loot, sink the enemy, or send it to the dock. A loss pre-kills the player.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Boarding : MonoBehaviour
{
	[System.Serializable]
	public class Stats
	{
		public RectTransform Frame;
		public Text Crew;
	}
	public Stats[] StatWindows;
	public RectTransform Window;
	public RectTransform EndScreen;

    public WelbeVel.UI.UIButton SendToDockButton;

    /// <summary>
    /// Set when boarding is triggered and read by the combat, label and dock-threshold code.
    /// </summary>
    private Health curEnemy;
	private Health player;

	private Transform _enemy;
	private Transform _player;

	private Camera mainCam;
	/// <summary>
	/// Gates the per-step window positioning. It is set by Initialize and cleared on a false
	/// trigger or on Close.
	/// </summary>
	private bool active = false;

	private CanvasGroup canvasGroup;
	private float screenHeight;
	private Vector3 up;
	private Vector3 upMultiplied;
	private Vector3 middle;
	private Vector3 screenPoint;
	private Vector3 playerDir;
	private Vector3 enemyDir;

	void OnEnable()
	{
		EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
		EventManager.OnBoardingTriggered += EventManager_OnBoardingTriggered;
		EventManager.OnBoardingIsOver += EventManager_OnBoardingIsOver;
        WarehouseEvents.OnBoardingDefeatedCrewTransferAmount += WarehouseEvents_OnBoardingDefeatedCrewTransferAmount;
	}

	void OnDisable()
	{
		EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
		EventManager.OnBoardingTriggered -= EventManager_OnBoardingTriggered;
		EventManager.OnBoardingIsOver -= EventManager_OnBoardingIsOver;
        WarehouseEvents.OnBoardingDefeatedCrewTransferAmount -= WarehouseEvents_OnBoardingDefeatedCrewTransferAmount;
	}

	void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		// This is a pixel offset, for example 1080 / 3.3 ≈ 327, that lifts the window and stat
		// frames above the ships.
		screenHeight = Screen.height / 3.3f;
		up = Vector3.up;
		upMultiplied = up;
		// Gives the vector (0, screenHeight, 0).
		upMultiplied.y = up.y * screenHeight;
	}

	// Use this for initialization
	void Start () 
	{
		Window.gameObject.SetActive(false);
	}
	
	void EventManager_OnRegisterPlayer (Transform item)
	{
		_player = item;
		player = item.GetComponent<Health>();
	}

	void EventManager_OnBoardingTriggered (bool state, Health enemy)
	{
		if (state)
		{
			curEnemy = enemy;
			_enemy = enemy.transform;
			Initialize();
		}
		else
		{
			active = false;
			ToggleWindow(false);
		}
	}

	void Initialize()
	{
		mainCam = Camera.main;
		active = true;
		SetCrewLabels(true, true);
		ToggleWindow(true);
	}


	void FixedUpdate()
	{
		if (active)
		{
			//Get the middle point between the two vessels
			middle = _player.position + ((_enemy.position - _player.position) / 4.0f);
			// The point converted here lies a quarter of the way from the player toward the enemy,
			// because the offset is divided by 4.
			screenPoint = mainCam.WorldToScreenPoint(middle);
			//Set window to that point
			Window.transform.position = new Vector3(screenPoint.x, screenPoint.y + screenHeight, 0);

			//Make the frame stats move away from each other in the direction of their owners.
			playerDir = (screenPoint - mainCam.WorldToScreenPoint(_player.position)).normalized;
			// Each direction points from a ship's screen position toward the window point. After
			// the scaling below, each is a 100-pixel offset.
			enemyDir = (screenPoint - mainCam.WorldToScreenPoint(_enemy.position)).normalized;
			playerDir.x *= 100;
			playerDir.y *= 100;
			playerDir.z *= 100;
			enemyDir.x *= 100;
			enemyDir.y *= 100;
			enemyDir.z *= 100;
			// enemyDir points away from the enemy, so frame 0, which shows the player's crew, is
			// pushed toward the player's side. Frame 1 gets the mirror offset.
			StatWindows[0].Frame.position = screenPoint + enemyDir + upMultiplied;
			StatWindows[1].Frame.position = screenPoint + playerDir + upMultiplied;
		}
	}

	//Update the numeric labels.
	void SetCrewLabels(bool updatePlayer, bool updateEnemy)
	{
		// Each label reads "Crew current/start", with the current count coloured green for the
		// player and red for the enemy.
		StringBuilder sb = new StringBuilder();
		//Player
		sb.Append("Crew <color=green>");
		sb.Append(player.CurrentCrew);
		sb.Append("</color>/");
		sb.Append(player.StartCrew);
		StatWindows[0].Crew.text = sb.ToString();
		//Enemy
		sb = new StringBuilder();
		sb.Append("Crew <color=red>");
		sb.Append(curEnemy.CurrentCrew);
		sb.Append("</color>/");
		sb.Append(curEnemy.StartCrew);
		StatWindows[1].Crew.text = sb.ToString();
	}
	
	void ToggleWindow(bool state)
	{
		// Fades take 0.3 s. On hide, the window is deactivated only after the fade out finishes.
		var time = 0.3f;
		if (state)
		{
			Window.gameObject.SetActive(state);
			// Alpha is reset first so the fade in always starts from fully transparent.
			canvasGroup.alpha = 0;
			canvasGroup.DOFade(1, time);
		}
		else
		{
			canvasGroup.DOFade(0, time).OnComplete (delegate () {
				Window.gameObject.SetActive(state);
			});
		}
	}

	#region BUTTON CALLS

	/// <summary>
	/// These are float copies of the crew counts, so the kill-rate ratios below use float division.
	/// </summary>
	float pcrew;
	float ecrew;
	//Call this from a UI button that you have to push to enter caprture and risk your own crew
	public void InitiateCombat()
	{
		pcrew = player.CurrentCrew;
		ecrew = curEnemy.CurrentCrew;
		StartCoroutine("PlayRisk");
	}

	private IEnumerator PlayRisk()
	{
		bool surrender = false;
		// The surrender threshold is a tenth of the enemy crew at the start, for example 50 gives
		// 5.
		float surrenderLimit = ecrew / 10;
		// The delay per exchange scales with total crew: 50 + 30 gives 0.08 s.
		WaitForSeconds wait = new WaitForSeconds((ecrew + pcrew) / 1000f);
		float lastEnemyCrew = -1f;

		while (!surrender && (pcrew > 0 && ecrew > 0)) //Loop till somebody dies or surrenders
		{
			yield return wait;
			float playerKillRate = ecrew / pcrew;
			float enemyKillRate = pcrew / ecrew;
			// For example, pcrew 30 and ecrew 50 give rates 1.67 and 0.6. Range(0, 22) excludes
			// 22, so kill runs from 0.0 to 2.1, and the enemy loses a man on the 7 of 22 outcomes
			// at or below 0.6.
			float kill = UnityEngine.Random.Range(0, (int)((playerKillRate + enemyKillRate) * 10)) / 10f;
			if (kill <= enemyKillRate)
			{
				curEnemy.TakeDamage(1, ProjectileType.Scatter, transform.position, transform);
				ecrew--;
				// The first enemy loss in a streak only sets the baseline, so surrender needs that
				// first loss plus surrenderLimit further consecutive losses.
				if (lastEnemyCrew == -1)
				{
					lastEnemyCrew = ecrew;
				}
				if (lastEnemyCrew - ecrew >= surrenderLimit)
				{
					surrender = true;
				}
				SetCrewLabels(false, true);
			}
			else
			{
				player.TakeDamage(1, ProjectileType.Scatter, transform.position, transform);
				pcrew--;
				// A player loss breaks the enemy's losing streak.
				lastEnemyCrew = -1f;
				SetCrewLabels(true, false);
			}
		}
		// Surrender counts as a win even while the enemy still has crew.
		bool won = surrender || ecrew <= 0;
		BoardingComplete(won);
		yield return null;
	}

	void EventManager_OnBoardingIsOver()
	{
		MissionEvents.ObjectiveComplete ();
	}

	//Call if risk succeded and you want to send them to the dock
	public void BoardingComplete(bool state)
	{
		// The result is broadcast before the local UI reacts to it.
		EventManager.BoardingComplete(state);
		if (state)
		{
			Window.gameObject.SetActive(false);
			EndScreen.gameObject.SetActive(true);
		}
		else
		{
			EventManager.PreKillPlayer();
		}
	}

	//Call to disengage from boarding and destroy the enemy vessel.
	//Use if your ship is viable and you should pick the plunder.
	public void LeaveShip()
	{
		WarehouseEvents.BoardingLeave();
		// Damage equal to the enemy's current health removes all of it.
		curEnemy.TakeDamage(curEnemy.CurrentHealth, ProjectileType.Cannonball, transform.position, transform);
		Close();
	}

	public void TakeAll()
	{
		WarehouseEvents.BoardingTakeAll();
	}

    void WarehouseEvents_OnBoardingDefeatedCrewTransferAmount(int curCrew, int maxCrew)
    {
        if (curEnemy == null)
        {
            return;
        }

        // The threshold depends only on the enemy's starting crew. The dock button is enabled
        // while the reported crew is at or below it.
        float crewPerc = 100 / curEnemy.StartCrew * (curEnemy.StartCrew / 3);
        if (curCrew <= crewPerc)
        {
            SendToDockButton.Interactable = true; ;
        } else
        {
            SendToDockButton.Interactable = false;
		}
    }

	//Call to disengage from boarding and send the defeated enemy to your dock
	public void SendToDock()
	{
		WarehouseEvents.BoardingSendToDock();
		// The enemy is unregistered before its object is destroyed, so listeners drop the
		// transform first.
		EventManager.UnregisterEnemy(_enemy);
		Destroy(curEnemy.gameObject);
		Close();
		MissionEvents.MissionComplete();
	}

	/// <summary>
	/// Hides both the window and the end screen, clears the target and stops positioning.
	/// </summary>
	void Close()
	{
		Window.gameObject.SetActive(false);
		EndScreen.gameObject.SetActive(false);
		EventManager.TargetChanged(null);
		active = false;
	}

	#endregion
}
