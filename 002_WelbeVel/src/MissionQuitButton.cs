/*
 * Drives the in-mission quit button through three states. It starts as MissionNotComplete, becomes
 * TreasureMission when a treasure mission starts, and becomes MissionComplete on the
 * pre-completion event, which also swaps the label to the leave-area term. OnClick acts on the
 * state: it opens the abandon menu, plays the victory animation and then opens the completion
 * menu, or loads the mission map. While the mission is not complete, a DisableQuitButton in the
 * scene decides whether ButtonParent is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Audio;
using DG.Tweening;

[RequireComponent(typeof(UIButton))]
public class MissionQuitButton : MonoBehaviour
{
    [MenuName]
    public string AbandonBattleMenu = "AbandonBattle";

    [I2.Loc.TermsPopup]
    [Header("Localization")]
    public string LeaveAreaLocalized = "AbandonBattle/Leave Area";
    [I2.Loc.TermsPopup]
    public string AbandonBattleLocalization = "AbandonBattle/Abandon battle";

    public Image CompleteFx;
    public DG.Tweening.DOTweenAnimation DOTweenAnimation;

    public AudioClip QuitReadySound;

    public GameObject ButtonParent;

    protected UIButton _button;
    protected Tween _tween;
    protected int _tweenCount;

    protected bool _missionComplete;
    protected MissionState _state;

    protected virtual void Awake()
    {
        _button = GetComponent<UIButton>();
        _button.onClick.AddListener(OnClick);

        if (CompleteFx != null)
            CompleteFx.gameObject.SetActive(false);

        EventManager.OnStartTreasureMission += EventManager_OnStartTreasureMission;
        EventManager.OnPreMissionComplete += EventManager_OnPreMissionComplete;
        EventManager.OnRegisterPlayer += CheckToBeActive;

        SetLocalizationText();
    }

    /// <summary>
    /// Picks the term from _missionComplete, so it runs after that flag changes and, while enabled,
    /// after every language change.
    /// </summary>
    protected void SetLocalizationText()
    {
        if (_button.Text != null)
        {
            if (_missionComplete)
            {
                _button.Text.text = I2.Loc.ScriptLocalization.Get(LeaveAreaLocalized);
            }
            else
            {
                _button.Text.text = I2.Loc.ScriptLocalization.Get(AbandonBattleLocalization);
            }
        }
    }

    protected void CheckToBeActive(Transform trans)
    {
        // Once the mission is complete or a treasure mission has started, visibility is left as it
        // is.
        if (_state == MissionState.MissionNotComplete)
        {
            DisableQuitButton disableQuitButton = GameObject.FindObjectOfType<DisableQuitButton>();

            if (ButtonParent != null)
            {
                // With no DisableQuitButton in the scene the parent is shown; otherwise its Active
                // flag decides.
                bool active = true;
                if(disableQuitButton != null)
                {
                    active = disableQuitButton.Active;
                }
                ButtonParent.SetActive(active);
            }
        }
    }

    protected void OnEnable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent += SetLocalizationText;
        // The Transform argument is not read, so null is passed just to recheck visibility on each
        // enable.
        CheckToBeActive(null);
    }

    protected void OnDisable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= SetLocalizationText;

        // Killing the pending delayed call and zeroing the count stops the pulse loop and restarts
        // its spacing at 10 seconds next time.
        if (_tween != null)
            _tween.Kill();

        _tweenCount = 0;
    }

    protected virtual void OnDestroy()
    {
        EventManager.OnStartTreasureMission -= EventManager_OnStartTreasureMission;
        EventManager.OnPreMissionComplete -= EventManager_OnPreMissionComplete;
        EventManager.OnRegisterPlayer -= CheckToBeActive;
    }

    protected virtual void OnClick()
    {
        switch (_state)
        {
            case MissionState.MissionNotComplete:
                MenuManager.Instance.OpenMenu(AbandonBattleMenu, true, true);
                break;
            case MissionState.MissionComplete:

                // Menus are closed before the victory animation, and the completion menu is opened
                // only from its callback.
                MenuManager.Instance.CloseAllMenus(false);
                EventManager.ShowVictoryAnimation(() =>
                {
                    MenuManager.Instance.OpenMenu(PlayerData.MissionCompleteMenu, true, false);
                });
                break;
            case MissionState.TreasureMission:
                Singleton<LoadInScenes>.Instance.LoadMissionMap();
                break;
        }
    }

    protected void MissionFaild()
    {
        EventManager.ShowDefeatAnimation(() => {
            MenuManager.Instance.OpenMenu(PlayerData.MissionFail, true, false);
        });
    }

    protected virtual void EventManager_OnPreMissionComplete()
    {
        _state = MissionState.MissionComplete;
        _missionComplete = true;
        SetLocalizationText();
    }

    protected void PlayPulseFx()
    {
        if (CompleteFx != null)
        {
            AudioManager.Instance.PlayOneShot(QuitReadySound, 1.0f, SoundType.UI, 1.0f);
            CompleteFx.gameObject.SetActive(true);
            CompleteFx.transform.localScale = Vector3.one;
            CompleteFx.color = Color.white;
            // Over one second the effect grows from scale 1 to 1.8 and fades from white to
            // transparent.
            CompleteFx.transform.DOScale(1.8f, 1);
            CompleteFx.DOFade(0, 1);
            _tweenCount++;
            // Each pulse schedules the next after _tweenCount times 10 seconds, giving gaps of 10,
            // 20 and then 30 seconds; SetUpdate(false) ties the delay to scaled game time.
            _tween = DOVirtual.DelayedCall(_tweenCount * 10, PlayPulseFx).SetUpdate(false);
        }
    }

    protected virtual void EventManager_OnStartTreasureMission()
    {
        _state = MissionState.TreasureMission;
    }

    protected enum MissionState
    {
        MissionNotComplete,
        MissionComplete,
        TreasureMission,
    }
}
