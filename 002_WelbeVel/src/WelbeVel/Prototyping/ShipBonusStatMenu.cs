/*
 * Fills the bonus-stat panel. Each configured row shows its stat's level out of 50, or is hidden
 * when the given list lacks that stat, and a summary bar shows the total levels against 50 per
 * listed stat.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Prototyping;

namespace WelbeVel.Prototyping
{
public class ShipBonusStatMenu : MonoBehaviour
{
    [System.Serializable]
    public class ShipBonusStat
    {

        public WelbeVel.Pirates.Enums.StatNames name;
        public GameObject StatBar;
        public Text BonusText;
        public Image ProgressBar;
    }

    public List<ShipBonusStat> StatsList = new List<ShipBonusStat>();
    public Text LevelText;
    public Image ProgressBar;

    public void SetShipBonus(List<BonusStat> levels)
    {
        foreach (var bs in StatsList)
        {
            BonusStat CurrentBonusStat = levels.Find(x => x.name == bs.name);
            if (CurrentBonusStat != null)
            {
                bs.StatBar.SetActive(true);
                float barProgress = Mathf.InverseLerp(0, 50, CurrentBonusStat.level);
                bs.BonusText.text = $"{CurrentBonusStat.level}/50";
                bs.ProgressBar.fillAmount = barProgress;
            }
            else
            {
                bs.StatBar.SetActive(false);
            }
        }

        // The total counts every listed stat, even one without a matching row: levels 10 and 30
        // give 40/100 and a fill of 0.4.
        int TotalLevel = levels.Sum(x => x.level);
        int MaxBonusLevel = levels.Count * 50;

        float TotalProgress = TotalLevel / (float)MaxBonusLevel;

        ProgressBar.fillAmount = TotalProgress;
        LevelText.text = $"{TotalLevel}/{MaxBonusLevel}";
    }
}
}
