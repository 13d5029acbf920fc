/*
 * Runs a Hidden Treasure mission. It shows the quest's map sprite, toggles the collect prompt as
 * the player enters or leaves the treasure area, and shows the distance through bars, a ship icon
 * and a sound. Collecting the treasure records it on the account, then opens the completion menu
 * after the victory animation. All behaviour is driven by EventManager events, subscribed while
 * the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeVel;
using WelbeVel.Audio;
using DG.Tweening;
using UnityEngine.UI;

// The level manager for Hidden Treasure missions
public class HiddenTreasureMission : MonoBehaviour
{
    /// <summary>
    /// None is the default value, so the first distance event of any band always applies.
    /// </summary>
    private enum TreasureDistance
    {
        None,
        Far,
        Medium,
        Close
    }
    public GameObject ShowTreasureUI;

    public Image TreasureMapImage;
	public GameObject TreasureMapObject;

    public AudioClip CloseSound;
    public AudioClip MediumFarSound;
    public GameObject BarClose;
    public GameObject BarMedium;
    public GameObject BarFar;

    public GameObject ShipClose;
    public GameObject ShipMedium;
    public GameObject ShipFar;


    private TreasureDistance treasureDistance;

    private float ClosePitch = 1f;
    private float MediumPitch = 1.25f;
    private float FarPitch = 1f;

    private void Awake()
    {
		// The collect prompt stays hidden until the player enters the treasure area.
		ShowTreasureUI.SetActive(false);

		var treasureQuest = Database.Instance.GetTreasureQuest(PlayerData.CurrentTreasureID);
		// When no quest matches the current ID, the map image and object keep their scene state.
		if( treasureQuest != null)
        {
			TreasureMapImage.sprite = Database.Instance.GetTreasureQuest(PlayerData.CurrentTreasureID).TreasureData.TreasureLocationSprite;
			TreasureMapObject.SetActive(true);
        }
    }

    private void OnEnable()
    {
        EventManager.OnPlayerTreasureEnter += OnPlayerTreasureEnter;
        EventManager.OnPlayerTreasureExit += OnPlayerTreasureExit;
        EventManager.OnTreasureCloseDistance += EventManager_OnTreasureCloseDistance;
        EventManager.OnTreasureMediumDistance += EventManager_OnTreasureMediumDistance;
        EventManager.OnTreasureFarDistance += EventManager_OnTreasureFarDistance;
    }

    private void OnDisable()
    {   
        EventManager.OnPlayerTreasureEnter -= OnPlayerTreasureEnter;
        EventManager.OnPlayerTreasureExit -= OnPlayerTreasureExit;
        EventManager.OnTreasureCloseDistance -= EventManager_OnTreasureCloseDistance;
        EventManager.OnTreasureMediumDistance -= EventManager_OnTreasureMediumDistance;
        EventManager.OnTreasureFarDistance -= EventManager_OnTreasureFarDistance;
    }

    private void Start()
    {
        EventManager.StartTreasureMission();
    }

    private void OnPlayerTreasureEnter()
    {
        if(ShowTreasureUI != null)
        {
            ShowTreasureUI.SetActive(true);
        }
    }

    private void OnPlayerTreasureExit()
    {
        if (ShowTreasureUI != null)
        {
            ShowTreasureUI.SetActive(false);
        }
    }

    public void OnCollectTreasure()
    {
        // The treasure moves from the active maps to the collected set before any delay, so the
        // account change does not wait for the animation.
        Account.Instance.CollectedTreasures.Property.Add(PlayerData.CurrentTreasureID);
        Account.Instance.ActiveTreasureMaps.Property.Remove(PlayerData.CurrentTreasureID);

        // Waits one second, plays the victory animation, and opens the MissionComplete menu only
        // once the animation callback runs.
        DOVirtual.DelayedCall(1, () =>
        {
            EventManager.ShowVictoryAnimation(() =>
            {
                WelbeVel.UI.MenuManager.Instance.OpenMenu("MissionComplete", true, true);
            });           
        });
    }

    private void EventManager_OnTreasureFarDistance()
    {
        // Repeated events in the same band return early, so the sound plays only when the band
        // changes.
        if(treasureDistance == TreasureDistance.Far)
        {
            return;
        }

        treasureDistance = TreasureDistance.Far;

        BarClose.SetActive(false);
        BarMedium.SetActive(false);
        // Far lights one bar, medium two and close three, while exactly one ship icon is shown per
        // band.
        BarFar.SetActive(true);

        ShipClose.SetActive(false);
        ShipMedium.SetActive(false);
        ShipFar.SetActive(true);

        AudioManager.Instance.PlayOneShot(MediumFarSound, 2.5f, SoundType.FX, FarPitch);
    }

    private void EventManager_OnTreasureMediumDistance()
    {
        if (treasureDistance == TreasureDistance.Medium)
        {
            return;
        }

        treasureDistance = TreasureDistance.Medium;

        BarClose.SetActive(false);
        BarMedium.SetActive(true);
        BarFar.SetActive(true);

        ShipClose.SetActive(false);
        ShipMedium.SetActive(true);
        ShipFar.SetActive(false);


        // Far and medium share a clip, and the higher medium pitch of 1.25 lets the player hear
        // the difference.
        AudioManager.Instance.PlayOneShot(MediumFarSound, 2.5f, SoundType.FX, MediumPitch);
    }

    private void EventManager_OnTreasureCloseDistance()
    {
        if (treasureDistance == TreasureDistance.Close)
        {
            return;
        }

        treasureDistance = TreasureDistance.Close;

        BarClose.SetActive(true);
        BarMedium.SetActive(true);
        BarFar.SetActive(true);

        ShipClose.SetActive(true);
        ShipMedium.SetActive(false);
        ShipFar.SetActive(false);


        // The close band has its own clip.
        AudioManager.Instance.PlayOneShot(CloseSound, 1.5f, SoundType.FX, ClosePitch);
    }
}
