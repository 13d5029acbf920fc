/*
 * Shows a firing-arc cone for one of four sides and drives its look through a per-instance copy of
 * ConeMaterial. SetCone picks the visible cone and the side that SetFadeValue measures angles
 * against, and each cone's TriggerEvents are relayed through this component's own enter and exit
 * events. Every frame, Update scrolls the shader's pulse offset and Pulse blends the colour. That
 * blend uses the alpha set by SetFadeValue and the pulse strength tweened by SetPulse, while
 * SetFill, DoFill and SetFillActive drive the fill properties.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class FiringConeFx : MonoBehaviour
{
    public Material ConeMaterial;
    public float Min;
    public float Max;
    public float Speed = 1;
    public float PulseSpeed = 1;
    [Space]
    public Color Color1 = Color.white;
    public Color Color2 = Color.white;
    [Space]
    public Color FillColor = Color.red;

    [Space]
    public GameObject FrontCone;
    public GameObject BackCone;
    public GameObject LeftCone;
    public GameObject RightCone;

    [Header("TriggerEvents")]
    public TriggerEvents FrontTrigger;
    public TriggerEvents BackTrigger;
    public TriggerEvents LeftTrigger;
    public TriggerEvents RightTrigger;

    public float Fill;

    [Header("Events")] 
    public TriggerEvents.TriggeredObjectEvent OnObjectEnteredTriggerEvent;
    public TriggerEvents.TriggeredObjectEvent OnObjectExitedTriggerEvent;

    /// <summary>
    /// Visibility from the last SetFadeValue call, applied to the colour alpha in Pulse.
    /// </summary>
    protected float _currentAlpha = 1f;
    /// <summary>
    /// Pulse strength between 0 and 1, tweened by SetPulse.
    /// </summary>
    protected float _pulseAlpha = 0;

    protected SlotType _curFireDirection;
    protected bool _pulse;

    protected DG.Tweening.Tweener _pulseTweener;
    protected DG.Tweening.Tween _fillTween;
    
    protected Color coneColor;

    public virtual void SetCone(SlotType slot)
    {
        // Only the cone for the chosen side stays active; the stored side selects the angle window
        // used by SetFadeValue.
        _curFireDirection = slot;
        FrontCone.SetActive(slot == SlotType.Front);
        BackCone.SetActive(slot == SlotType.Back);
        LeftCone.SetActive(slot == SlotType.Left);
        RightCone.SetActive(slot == SlotType.Right);
    }

    protected virtual void Awake()
    {
        Initialize();

        // Front and back cones are only wired when they are assigned, while left and right are
        // always wired; all cones start hidden until SetCone is called.
        if (FrontCone != null)
        {
            FrontCone.SetActive(false);
            FrontTrigger.OnObjectEnteredTriggerEvent.AddListener(OnObjectEntered);
            FrontTrigger.OnObjectExitedTriggerEvent.AddListener(OnObjectExit);
            FrontCone.GetComponent<Renderer>().sharedMaterial = ConeMaterial;
        }

        if (BackCone != null)
        {
            BackCone.SetActive(false);
            BackTrigger.OnObjectEnteredTriggerEvent.AddListener(OnObjectEntered);
            BackTrigger.OnObjectExitedTriggerEvent.AddListener(OnObjectExit);
            BackCone.GetComponent<Renderer>().sharedMaterial = ConeMaterial;
        }

        LeftCone.SetActive(false);
        RightCone.SetActive(false);
        LeftTrigger.OnObjectEnteredTriggerEvent.AddListener(OnObjectEntered);
        RightTrigger.OnObjectEnteredTriggerEvent.AddListener(OnObjectEntered);
        LeftTrigger.OnObjectExitedTriggerEvent.AddListener(OnObjectExit);
        RightTrigger.OnObjectExitedTriggerEvent.AddListener(OnObjectExit);
    }

    protected virtual void Initialize()
    {
        // Copying the material keeps shader changes on this cone set from reaching other objects
        // that share the asset, and the copy is then assigned to the cones.
        ConeMaterial = new Material(ConeMaterial);
        LeftCone.GetComponent<Renderer>().sharedMaterial = ConeMaterial;
        RightCone.GetComponent<Renderer>().sharedMaterial = ConeMaterial;
        // The fill starts transparent until SetFillActive(true) fades it in.
        FillColor.a = 0;
        ConeMaterial.SetColor("_FillColor", FillColor);
        coneColor = Color1;
    }

    protected virtual void OnDestroy()
    {
        if (FrontCone != null)
        {
            FrontTrigger.OnObjectEnteredTriggerEvent.RemoveListener(OnObjectEntered);
            FrontTrigger.OnObjectExitedTriggerEvent.RemoveListener(OnObjectExit);
        }

        if (BackCone != null)
        {
            BackTrigger.OnObjectEnteredTriggerEvent.RemoveListener(OnObjectEntered);
            BackTrigger.OnObjectExitedTriggerEvent.RemoveListener(OnObjectExit);
        }

        LeftTrigger.OnObjectEnteredTriggerEvent.RemoveListener(OnObjectEntered);
        RightTrigger.OnObjectEnteredTriggerEvent.RemoveListener(OnObjectEntered);
        LeftTrigger.OnObjectExitedTriggerEvent.RemoveListener(OnObjectExit);
        RightTrigger.OnObjectExitedTriggerEvent.RemoveListener(OnObjectExit);
    }

    protected virtual void OnObjectEntered(Transform trans)
    {
        if (OnObjectEnteredTriggerEvent != null)
            OnObjectEnteredTriggerEvent.Invoke(trans);
    }

    protected virtual void OnObjectExit(Transform trans)
    {
        if (OnObjectExitedTriggerEvent != null)
            OnObjectExitedTriggerEvent.Invoke(trans);
    }

    public virtual float SetFadeValue(float angle)
    {
        // angle is in degrees. The front window spans -45 to 45, so angles above 310 are shifted
        // by 360 into the window starting at 675: angle 350 becomes 710 and gives (710 − 675) / 50
        // = 0.7, close to the 0.9 that angle 0 gives in the unshifted window.
        switch (_curFireDirection)
        {
            case SlotType.Front:
                if (angle > 310)
                {
                    _currentAlpha = GetConeFadeValue(angle + 360, 675, 405);
                }
                else
                {
                    _currentAlpha = GetConeFadeValue(angle, -45, 45);
                }

                break;
            case SlotType.Right:
                _currentAlpha = GetConeFadeValue(angle, 45, 135);
                break;
            case SlotType.Back:
                _currentAlpha = GetConeFadeValue(angle, 135, 225);
                break;
            case SlotType.Left:
                _currentAlpha = GetConeFadeValue(angle, 225, 315);
                break;
        }

        return _currentAlpha;
    }

    public virtual void SetPulse(bool value)
    {
        if (_pulse == value)
            return;
        
        _pulse = value;
        // Kill(false) stops the running tween without jumping to its end value, so the new tween
        // starts from the current _pulseAlpha and a reversal midway takes one second from there.
        if (_pulseTweener != null)
            _pulseTweener.Kill(false);

        if (value)
        { 
            _pulseTweener = DOVirtual.Float(_pulseAlpha, 1, 1f, (float a) =>
            {
                _pulseAlpha = a;
            });
        }
        else
        {
            _pulseTweener = DOVirtual.Float(_pulseAlpha, 0, 1f, (float a) =>
            {
                _pulseAlpha = a;
            });
        }
    }

    public virtual Tween DoFill(float value, float duration)
    {
        // Tweens the shader fill linearly and returns the tween so callers can chain or stop it;
        // SetFill below sets the value instantly.
        return ConeMaterial.DOFloat(value, "_Fill", duration).SetEase(Ease.Linear);
    }
    public virtual void SetFill(float value)
    {
        ConeMaterial.SetFloat("_Fill", value);
    } 

    public virtual void SetFillActive(bool value)
    {
        if (_fillTween != null)
            _fillTween.Kill(false);

        // Fades only the alpha of the fill colour to 1 or 0 over one second, replacing any fade
        // still running.
        _fillTween = ConeMaterial.DOFade(value?1:0, "_FillColor", 1f);
    }

    private float GetConeFadeValue(float current, float min, float max)
    {
        // Ramps up over the first 50 degrees above min and down over the last 50 below max. With a
        // 90-degree window the two ramps overlap and the first test wins: for min 45 and max 135,
        // angle 70 gives 0.5, angle 95 gives 1 − 10 / 50 = 0.8, and angle 130 gives 0.1.
        float transitionSpan = 50;

        if (current < min + transitionSpan)
        {
            return Mathf.Clamp01((current - min) / transitionSpan);
        }
        else if (current > max - transitionSpan)
        {
            return Mathf.Clamp01(1 - ((current - (max - transitionSpan)) / transitionSpan));
        }

        return 1;
    }

    protected virtual void Update()
    {
        if (ConeMaterial != null)
        {
            if (ConeMaterial != null)
                ConeMaterial.SetFloat("_PulseOffset", Min + Mathf.Repeat(Time.time, Max));

            Pulse();
        }
    }

    private Color currentColor;
    private Color pulseColor;
    protected virtual void Pulse()
    {
        // f swings between 0.5 and 1 with the cosine, so at full pulse the colour moves between
        // halfway and all the way to Color2; with _pulseAlpha at 0 it stays coneColor.
        var f = Mathf.Clamp((Mathf.Cos(Time.time * PulseSpeed) + 1) * 0.5f, 0.5f, 1f);
        currentColor = Color.Lerp(coneColor, Color2, f * _pulseAlpha);

        pulseColor = currentColor;
        pulseColor.a = 0;

        // Blending toward a fully transparent copy scales only the alpha by _currentAlpha, e.g.
        // 0.5 halves it while the RGB stays the same.
        currentColor = Color.Lerp(pulseColor, currentColor, _currentAlpha);
        ConeMaterial.SetColor("_Color", currentColor);
    }
}
