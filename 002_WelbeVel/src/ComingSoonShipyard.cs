/*
 * Fades this CanvasGroup in when GarageMenu's current item is an unreleased ship matching ShipID,
 * and out otherwise, rechecking on each item change.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;

public class ComingSoonShipYard : MonoBehaviour 
{
	public GarageMenu GarageMenu;
	public string ShipID;
	private CanvasGroup canvasGroup;

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		GarageMenu.OnItemChanged += OnItemChanged;
	}

	private void OnDestroy()
	{
		GarageMenu.OnItemChanged -= OnItemChanged;
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
		canvasGroup.alpha = 0;
	}

	void OnItemChanged()
	{
		if (GarageMenu.CurrentItem != null)
		{
			bool flag1 = !GarageMenu.CurrentItem.PlayerShipData.Released;
			bool flag2 = GarageMenu.CurrentShipId == ShipID;
			canvasGroup.DOKill();
			// Speed-based, so 1 means one alpha unit per second, ignoring timeScale.
			canvasGroup.DOFade(flag1 && flag2 ? 1 : 0, 1f).SetUpdate(true).SetSpeedBased(true);
		}
	}
}
