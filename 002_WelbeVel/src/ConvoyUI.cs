/*
 * Shows a bar with the average remaining health of the units announced through
 * EventManager.OnRegisterAlly. Each registered Health is kept in a list and its OnHit is
 * subscribed. Every hit recomputes the average over the list and sets the bar fill.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConvoyUI : MonoBehaviour
{
    public GameObject ConvoySliderObj;
    public Image ConvoySlider;

    protected List<Health> _enemysHealth = new List<Health>();

    protected void OnEnable()
    {
        EventManager.OnRegisterAlly += RegisterEnemy;

        if (ConvoySliderObj != null)
        {
            // Stays hidden until the first unit with a Health component registers.
            ConvoySliderObj.SetActive(false);
        }
    }

    protected void OnDisable()
    {
        EventManager.OnRegisterAlly -= RegisterEnemy;
    }

    protected void RegisterEnemy(Transform trans)
    {
        // Transforms without a Health component are ignored.
        var health = trans.GetComponent<Health>();
        if (health != null)
        {
            _enemysHealth.Add(health);
            health.OnHit += OnEnemyHit;

            if (ConvoySliderObj != null)
            {
                ConvoySliderObj.SetActive(true);
            }
        }
    }

    protected void OnEnemyHit(DamageInfo damageInfo)
    {
        float totalPercentLife = 0;
        int count = 0;

        for (int i = 0; i < _enemysHealth.Count; i++)
        {
            var enemyHealth = _enemysHealth[i];
            // Destroyed Health components compare equal to null in Unity, so they are skipped and
            // left out of the average.
            if (enemyHealth != null)
            {
                count++;
                totalPercentLife += enemyHealth.CurrentHealth / enemyHealth.StartHealth;
            }
        }

        // Ratios of 0.5 and 1 give a fill of 0.75.
        ConvoySlider.fillAmount = totalPercentLife / count;
    }
}
