/*
 * Shows the health, sails, crew, level and name of the current target in a container panel, built
 * on the shared Status display. A target-change event unbinds the previous target's Health events
 * and binds the new one's. It then refreshes all three bars at once and fills the name and level
 * from an Enemy component or, failing that, a GroundEnemy. The panel hides when the target is
 * cleared, and health at or below a quarter loops the bar's colour toward red. Disabling drops all
 * subscriptions but keeps the target, so enabling rebinds it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace WelbeVel.UI
{
    public class EnemyStatus : Status
    {
        [Header("Enemy Specific")]
        public GameObject Container;
        public Image[] SailsBar;

        public Text[] TargetName;
        /// <summary>
        /// Set from the target's components; EventManager_OnLanguageChanged reloads the name with
        /// LocalisedNameKey only when this is true.
        /// </summary>
        protected bool LocalisedName;
        protected string LocalisedNameKey;

        /// <summary>
        /// The Health of the shown target, or null while nothing is shown.
        /// </summary>
        protected Health curTarget;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (curTarget == null)
            {
                Container.SetActive(false);
            }
            else
            {
                // The kept target is shown again, listened to and refreshed, as a new target is.
                EventManager_OnTargetChanged(curTarget.transform);
            }
            EventManager.OnTargetChanged += EventManager_OnTargetChanged;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
            // curTarget is kept, not cleared, so OnEnable can rebind the same target.
            if (curTarget != null)
            {
                curTarget.OnHealthChangedEvent -= OnHealthChanged;
                curTarget.OnSailsIntegrityChangedEvent -= OnSailsIntegrityChanged;
                curTarget.OnCrewChangedEvent -= OnCrewChanged;
            }
        }

        protected virtual void EventManager_OnTargetChanged(Transform item)
        {
            if (item == null)
            {
                ResetTarget();
                return;
            }

            // Unbinding first stops the old target's events from driving the bars shown for the
            // new one.
            if (curTarget != null)
            {
                ResetTarget();
            }
            curTarget = item.GetComponent<Health>();
            // An item without Health leaves curTarget null, and nothing changes beyond the reset
            // above.
            if (curTarget != null)
            {
                Container.SetActive(true);
                curTarget.OnHealthChangedEvent += OnHealthChanged;
                curTarget.OnSailsIntegrityChangedEvent += OnSailsIntegrityChanged;
                curTarget.OnCrewChangedEvent += OnCrewChanged;

                // Refreshes at once instead of waiting for the next event from the new target.
                OnHealthChanged();
                OnSailsIntegrityChanged();
                OnCrewChanged();

                string enemyName = string.Empty;

                Enemy enemy = item.GetComponent<Enemy>();
                if (enemy != null)
                {
                    LocalisedName = enemy.LocalisedName;
                    LocalisedNameKey = enemy.Name;
                    if (LocalisedName)
                    {
                        enemyName = I2.Loc.ScriptLocalization.Get(LocalisedNameKey);
                    }

                    // Levels are shown one higher, so Level 0 displays as 1.
                    for (int l = 0; l < Level.Length; l++) { Level[l].text = (enemy.Level + 1).ToString(); }
                    for (int i = 0; i < TargetName.Length; i++)
                    {
                        if (LocalisedName)
                        {
                            TargetName[i].text = enemyName;
                        }
                        else
                        {
                            TargetName[i].text = enemy.Name;
                        }
                    }
                }
                else
                {
                    // GroundEnemy is only checked when no Enemy component exists; with neither,
                    // the name and level texts keep their previous values.
                    GroundEnemy gEnemy = item.GetComponent<GroundEnemy>();
                    if (gEnemy != null)
                    {
                        LocalisedName = gEnemy.LocalisedName;
                        LocalisedNameKey = gEnemy.Name;
                        if (LocalisedName)
                        {
                            enemyName = I2.Loc.ScriptLocalization.Get(LocalisedNameKey);
                        }

                        for (int l = 0; l < Level.Length; l++) { Level[l].text = (gEnemy.Level + 1).ToString(); }
                        for (int i = 0; i < TargetName.Length; i++)
                        {
                            if (LocalisedName)
                            {
                                TargetName[i].text = enemyName;
                            }
                            else
                            {
                                TargetName[i].text = gEnemy.Name;
                            }
                        }
                    }
                }
            }
        }

        private void ResetTarget()
        {
            if (curTarget != null)
            {
                curTarget.OnHealthChangedEvent -= OnHealthChanged;
                curTarget.OnSailsIntegrityChangedEvent -= OnSailsIntegrityChanged;
                curTarget.OnCrewChangedEvent -= OnCrewChanged;
                ResetDangerTween();
            }

            // Cleared even when it was already null, and the container is hidden in both cases.
            curTarget = null;
            Container.SetActive(false);
        }

        protected override void HealthChanged(float value)
        {
            // Each bar tweens to value over half a second; the colour checks below read the bar's
            // fill as it stands when the tween starts.
            for (int i = 0; i < HealthBar.Length; i++)
            {
                HealthBar[i].DOFillAmount(value, 0.5f);
                if (HealthBar[i].fillAmount > 0.25f && HealthBar[i].color != startColor)
                {
                    HealthBar[i].color = startColor;
                }
                if (HealthBar[i].fillAmount <= 0.25f)
                {
                    // At or below a quarter, a looping yoyo toward red starts unless one is
                    // already playing for this bar, so repeated hits do not stack tweens.
                    if (dangerTween[i] == null || !dangerTween[i].IsPlaying())
                    {
                        dangerTween[i] = HealthBar[i].DOColor(Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
                else if (dangerTween != null)
                {
                    // Rewind returns the colour to where the danger tween began, and only then is
                    // the tween killed.
                    dangerTween[i].Rewind();
                    dangerTween[i].Kill();
                }
            }
        }

        private void OnHealthChanged()
        {
            HealthChanged(curTarget.CurrentHealth / curTarget.StartHealth);
        }

        private void OnSailsIntegrityChanged()
        {
            for (int i = 0; i < SailsBar.Length; i++)
            {
                if (SailsBar[i] != null)
                {
                    SailsBar[i].fillAmount = curTarget.CurrentSailIntegrity / curTarget.StartSailIntegrity;
                }
            }
        }

        private void OnCrewChanged()
        {
            CrewChanged(curTarget.CurrentCrew / curTarget.StartCrew, curTarget.StartCrew);
        }

        protected override void EventManager_OnLanguageChanged()
        {
            // Non-localised names are the raw Name and do not depend on the language, so they are
            // left as set.
            if (!LocalisedName)
                return;
            string enemyName = I2.Loc.ScriptLocalization.Get(LocalisedNameKey);

            for (int i = 0; i < TargetName.Length; i++)
            {
                if (LocalisedName)
                {
                    TargetName[i].text = enemyName;
                }
            }
        }
    }
}
