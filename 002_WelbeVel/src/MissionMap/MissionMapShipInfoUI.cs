/*
 * One ship info badge: shows level, a level bar, cargo and faction with quest markers, and fades
 * in through its CanvasGroup alpha. Rotation groups store their starting angles in Awake so
 * SetCounterRotation can offset them when the parent badge turns. Unset references are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Pirates.Enums;

namespace MissionMap
{
    public class MissionMapShipInfoUI : MonoBehaviour
    {
        public Text LevelText;
        public Image CrewBar;
        public Text CargoText;
        public Image CargoQuestRequirement;
        public Image FactionImage;
        public Image FactionQuestRequirement;
        public Gradient CrewGradient;

        /// <summary>
        /// Child transforms that SetCounterRotation turns against the badge's rotation.
        /// </summary>
        [Space(10)]
        [SerializeField]
        private RectTransform[] RotationGroups;
        private float[] baseRotation;

        [Space(10)]
        [SerializeField]
        private FactionSprite[] factionSprites;

        [Space(10)]
        public bool CanRotate = true;

        private CanvasGroup canvasGroup;
        private bool fading = false;

        private const float FADE_SPEED = 2.5f;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();

            // Stores each group's starting z angle, which SetCounterRotation adds to the given
            // value.
            baseRotation = new float[RotationGroups.Length];
            for (int i = 0; i < RotationGroups.Length; i++)
            {
                if (RotationGroups[i] != null)
                {
                    baseRotation[i] = RotationGroups[i].localEulerAngles.z;
                }
            }
        }

        private void Update()
        {
            if (!fading)
            {
                return;
            }

            // Moves alpha toward 1 at 2.5 per second of unscaled time, so a fade from 0 takes 0.4
            // seconds even with time paused; fading stops once alpha reaches exactly 1.
            fading = 1f != (canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 1, FADE_SPEED * Time.unscaledDeltaTime));
        }

        public void SetCounterRotation(float counterRotation)
        {
            for (int i = 0; i < RotationGroups.Length; i++)
            {
                if (RotationGroups[i] != null)
                {
                    RotationGroups[i].localEulerAngles = new Vector3(0, 0, (counterRotation + baseRotation[i]));
                }
            }
        }

        public void SetLevel(int level)
        {
            if (LevelText != null)
            {
                // Shown one higher than stored: level 0 displays "1".
                LevelText.text = (level + 1).ToString();
            }
        }

        public void SetCrew(int crew, int playerCrew)
        {
            if (CrewBar != null)
            {
                // Float division; the ratio is halved and clamped, so crew 30 against 20 gives
                // 0.75 fill and equal crews give 0.5.
                float coefficient = (float)crew / playerCrew;
                CrewBar.fillAmount = Mathf.Clamp01(coefficient / 2f);
                CrewBar.color = CrewGradient.Evaluate(Mathf.Clamp01(coefficient / 2f));
            }
        }

        public void SetLevelBar(float fillAmount)
        {
            if (CrewBar != null)
            {
                // Maps 0..1 to 0.1..1 so the bar never looks empty (0.5 gives 0.55), while the
                // colour uses the unmapped value.
                CrewBar.fillAmount = fillAmount * 0.9f + 0.1f;
                CrewBar.color = CrewGradient.Evaluate(fillAmount);
            }
        }

        public void SetCargo(int cargo, bool questRequirement = false)
        {
            if (CargoQuestRequirement != null)
            {
                CargoQuestRequirement.enabled = questRequirement;
            }

            if (CargoText != null)
            {
                CargoText.text = cargo.ToString();
            }
        }

        public void SetFaction(Factions factionType, bool questRequirement = false)
        {
            if (FactionQuestRequirement != null)
            {
                FactionQuestRequirement.enabled = questRequirement;
            }

            if (FactionImage != null)
            {
                // The first matching entry wins; with no match the previous sprite stays.
                for (int i = 0, iMax = factionSprites.Length; i < iMax; i++)
                {
                    FactionSprite factionSprite = factionSprites[i];
                    if (factionType == factionSprite.Faction)
                    {
                        FactionImage.sprite = factionSprite.Sprite;
                        break;
                    }
                }
            }
        }

        public void FadeIn()
        {
            if (canvasGroup != null)
            {
                // Resetting to 0 restarts the fade even if one was in progress.
                canvasGroup.alpha = 0;
            }

            fading = true;
        }

        [System.Serializable]
        private class FactionSprite
        {
            public Factions Faction;
            public Sprite Sprite;
        }
    }
}
