/*
 * Shows directional damage indicators around the screen. A hit direction relative to the camera
 * becomes an angle, and each image in DamageFx, spaced evenly around a circle, lights up in
 * proportion to the cosine between that angle and its own slot. Awake publishes the component
 * through the static Instance and hides every image. Each play raises the image's alpha, restarts
 * its scale tween, then fades it out and hides it again through Reset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class DamageUIFX : MonoBehaviour
{
    public DamageFxInfo[] DamageFx;

    public TeenSettings Settings;

    protected Camera _camera;
    protected Camera MainCamera
    {
        get
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }
            return _camera;
        }
    }
    public static DamageUIFX Instance;
    public void Awake()
    {
        Instance = this;
        foreach (DamageFxInfo fx in DamageFx)
        {
            if (fx != null)
            {
                fx.Reset();
            }
        }
    }

    public void PlayDamageFx(Vector3 target, Vector3 hitPos,float angleOffset, float hitDamage = 1f)
    {
        if (MainCamera != null)
        {
            // Snaps the hit direction to the nearest 90 degrees; for example, 50 degrees gives
            // 50/90 = 0.56, which rounds to 1, so the result is 90.
            float cameraAngleY = Mathf.Atan2((target.x - hitPos.x), (target.z - hitPos.z)) * Mathf.Rad2Deg;
            cameraAngleY = Mathf.RoundToInt(cameraAngleY / 90) * 90;
            // Adds the bearing from the camera to the target. The atan2 arguments here are (z, x),
            // the reverse of the line above.
            cameraAngleY += Mathf.Atan2((target.z - MainCamera.transform.position.z),
                (target.x - MainCamera.transform.position.x)) * Mathf.Rad2Deg;
            cameraAngleY += angleOffset;
            PlayFX(cameraAngleY, hitDamage);
        }
    }


    public void PlayDamageFx(Vector3 target,float angleOffset, float hitDamage = 1f)
    {
        if (MainCamera!=null)
        {
            // This overload does not snap the angle; it uses the bearing from the target to the
            // camera directly.
            float cameraAngleY = Mathf.Atan2((MainCamera.transform.position.x - target.x), (MainCamera.transform.position.z - target.z)) *
                                 Mathf.Rad2Deg;
            cameraAngleY += angleOffset;            
            PlayFX(cameraAngleY,hitDamage);
        }
    }

    protected void PlayFX(float angle, float hitDamage = 1f)
    {
        // With four images the step is 90 degrees, so an angle of 0 gives image 0 a weight of cos
        // 0 = 1, and image 2 gets cos 180 = -1, which is skipped.
        float step = 360f / DamageFx.Length;
        for (int i = 0; i < DamageFx.Length; i++)
        {
            DamageFxInfo fxInfo = DamageFx[i];
            float dot = Mathf.Cos((angle + step * i) * Mathf.Deg2Rad);
            // Only slots within 90 degrees of the angle get a positive weight, scaled by
            // hitDamage.
            if (dot > 0)
            {
                fxInfo.PlayFx(dot * hitDamage,Settings);
            }
        }
    }
    [System.Serializable]
    public class DamageFxInfo
    {
        public Image DamageFxImage;

        public void Reset()
        {
            DamageFxImage.color = new Color(DamageFxImage.color.r, DamageFxImage.color.g, DamageFxImage.color.b, 0f);
            DamageFxImage.gameObject.SetActive(false);
        }

        public void PlayFx(float value,TeenSettings tweenSettings)
        {
            DamageFxImage.gameObject.SetActive(true);
            // Stops this image's running fade so that its OnComplete Reset cannot hide the
            // replayed effect partway through.
            DamageFxImage.DOKill();
            // Alpha builds up over repeated hits but is clamped between 0 and MaxAlpha.
            DamageFxImage.color = new Color(DamageFxImage.color.r, DamageFxImage.color.g, DamageFxImage.color.b, Mathf.Clamp(DamageFxImage.color.a + value, 0f, tweenSettings.MaxAlpha));
            DamageFxImage.transform.localScale = tweenSettings.MinScale; 
            DamageFxImage.transform.DOScale(tweenSettings.maxScale,tweenSettings.ScaleDuration).SetEase(tweenSettings.ScaleEase);
            // Waits FadeDelay, fades to zero, then Reset deactivates the image.
            DamageFxImage.DOFade(0f, tweenSettings.FadeDuration).SetDelay(tweenSettings.FadeDelay).SetEase(tweenSettings.FadeEase).OnComplete(Reset);
        }
    }

    [System.Serializable]
    public class TeenSettings
    {
        [Header("Fade")]
        [Range(0f, 1f)] public float MaxAlpha;
        public float FadeDuration = 1f;
        public float FadeDelay = 1f;
        public Ease FadeEase;
        
        public Vector3 MinScale;
        public Vector3 maxScale;
        [Header("Scale")] public float ScaleDuration = 1f;

        public Ease ScaleEase = Ease.OutCubic;

    }
}
