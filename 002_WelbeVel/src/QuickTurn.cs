/*
 * Rotates Anchor around Z by the camera yaw minus the registered player's Y rotation, unless the
 * user locks rotation. Direction buttons request fixed camera yaws. The lock state is read from
 * PlayerPrefs in Awake and written back in OnDestroy, where the event handlers subscribed in Awake
 * are also removed.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

public class QuickTurn : MonoBehaviour
{
    public Transform Anchor;
    public Toggle LockToggle;
    public GameObject ToggleLocked;
    public GameObject ToggleUnlocked;
    public UIButton[] DirectionButtons;
    /// <summary>
    /// Indexed by the SlotType cast from a button's index, so it needs an entry for every button.
    /// </summary>
    public float[] Yaw;

    Transform player;
    bool rotationUnlocked = true;
    void Awake()
    {
        EventManager.OnCameraYawChanged += EventManager_OnCameraYawChanged;
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;

        // A missing key reads as 0, so on a first run rotation starts locked and the field's
        // initial true is overwritten.
        rotationUnlocked = PlayerPrefs.GetInt("RotationUnlocked") == 0 ? false : true;

        if (LockToggle != null)
        {
            LockToggle.onValueChanged.AddListener(OnLockRotation);

            LockToggle.isOn = rotationUnlocked;
            // Called directly so the anchor reset and toggle visuals apply even when setting isOn
            // raised no change event.
            OnLockRotation(rotationUnlocked);
        }

        Init();
    }

    void OnDestroy()
    {
        EventManager.OnCameraYawChanged -= EventManager_OnCameraYawChanged;
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;

        PlayerPrefs.SetInt("RotationUnlocked", rotationUnlocked ? 1 : 0);
    }

    void EventManager_OnRegisterPlayer(Transform item)
    {
        player = item;
    }

    void EventManager_OnCameraYawChanged(float yaw)
    {
        if (rotationUnlocked && player != null)
        {
            // Example: camera yaw 90 and player yaw 30 give a Z angle of 60.
            Anchor.localEulerAngles = new Vector3(0, 0, yaw - player.localEulerAngles.y);
        }
    }

    void Init()
    {
        for (int i = 0, length = DirectionButtons.Length; i < length; i++)
        {
            var tempI = i;
            // tempI gives each lambda its own index, so button 2 requests Yaw[2].
            DirectionButtons[i].onClick.AddListener(() => SwitchCamera((SlotType)tempI));
        }
    }

    public void OnLockRotation(bool state)
    {
        rotationUnlocked = state;
        if (!rotationUnlocked)
        {
            Anchor.localEulerAngles = new Vector3(0, 0, 0);
        }

        ToggleLocked.SetActive(!state);
        ToggleUnlocked.SetActive(state);
    }

    void SwitchCamera(SlotType type)
    {
        EventManager.SetCameraYaw(Yaw[(int)type]);
    }
}
