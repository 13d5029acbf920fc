/*
 * Drives the pickup HUD: a compass arrow that turns toward Target relative to the main camera, a
 * current/total counter label, an icon and button pair chosen by type, and a collect button whose
 * progress image PickupMission fills. Button presses are forwarded to subscribers through
 * LoadCollect.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickupMissionUIBehaviour : MonoBehaviour
{

	public GameObject compassIndicator;
	public GameObject[] gameTypeIcons;
	public Text collectText;
	public Button collectButton;
	public GameObject[] gameTypeButtons;
	public Image loadingImage;
	public System.Action LoadCollect;

	[HideInInspector]
	public Transform Target;
	[HideInInspector]
	public Transform player;

	Transform MainCamera, indicatorTransform;
	Vector3 targetPosLocal, pointDirection;
	float targetAngle;
	int gameTypeIconsLength;
	int totalPickupAmount;
	int currentPickupAmount;

	public void Awake()
	{
		MainCamera = Camera.main.transform;
		indicatorTransform = compassIndicator.transform;
		pointDirection = new Vector3(0, 180, 0);
		gameTypeIconsLength = gameTypeIcons.Length;
	}

	public void Update()
	{
		if (Target != null)
		{
			compassIndicator.SetActive(true);
			PointCompass(Target);
		}
		else
		{
			compassIndicator.SetActive(false);
		}
	}

	public void SetTotalPickupAmount(int value)
	{
		totalPickupAmount = value;
		SetPickupUI();
	}

	public void AddCurrentPickupAmount(int value)
	{
		currentPickupAmount += value;
		SetPickupUI();
	}

	void SetPickupUI()
	{
		collectText.text = string.Empty + currentPickupAmount + "/" + totalPickupAmount;
	}

	/// <summary>
	/// Ignores an out-of-range type; otherwise it shows only the icon and button at that index, so
	/// gameTypeButtons must be at least as long as gameTypeIcons.
	/// </summary>
	public void SetIcon(int type)
	{
		if (type < gameTypeIconsLength)
		{
			for (int i = 0; i < gameTypeIconsLength; i++)
			{
				gameTypeIcons[i].SetActive(false);
				gameTypeButtons[i].SetActive(false);
			}
			gameTypeIcons[type].SetActive(true);
			gameTypeButtons[type].SetActive(true);
		}
	}

	void PointCompass(Transform target)
	{
		// Atan2(x, z) in camera space gives the angle from the camera's forward axis. A target
		// straight to the right gives 90 degrees, which becomes the arrow's z rotation while y
		// stays at 180.
		targetPosLocal = MainCamera.InverseTransformPoint(target.position);
		targetAngle = Mathf.Atan2(targetPosLocal.x, targetPosLocal.z) * Mathf.Rad2Deg;
		pointDirection.z = targetAngle;
		indicatorTransform.localEulerAngles = pointDirection;
	}

	/// <summary>
	/// Also clears the progress fill, so a button shown later starts from empty.
	/// </summary>
	public void HideButton()
	{
		loadingImage.fillAmount = 0;
		collectButton.gameObject.SetActive(false);
	}

	public void ShowButton()
	{
		collectButton.gameObject.SetActive(true);
	}

	public void OnLoadCollect()
	{
		if (LoadCollect != null)
			LoadCollect.Invoke();
	}

}
