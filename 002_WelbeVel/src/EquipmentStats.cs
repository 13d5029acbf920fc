/*
 * Keeps running damage, health and speed totals for a stats panel and writes them to three Stat
 * rows. SetStats sets the totals outright and SetStatsDelta adds to them. SetPreview and
 * ResetPreview show or clear signed change previews without touching the totals. The ship overload
 * rebuilds the totals from a ship's base upgrades plus its equipped items.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Equipment;

public class EquipmentStats : MonoBehaviour
{
    public Stat Damage;
    public Stat Health;
    public Stat Reload;
    public Stat Speed;
    public Stat Handling;
    public Stat Crew;

    protected int _damage;
    protected int _health;
    protected int _speed;
    /// <summary>
    /// True from SetPreview until ResetPreview, which returns early while it is false.
    /// </summary>
    private bool active;

    private float baseReload;
    private float baseCrew;

    private void OnEnable()
    {

    }

    private void OnDisable()
    {
        baseCrew = 0;
        baseReload = 0;
    }

    public void SetStats(int _dam, int _hea, int _spe)
    {
        _damage = _dam;
        _health = _hea;
        _speed = _spe;

        Refresh();
    }

    /// <summary>
    /// Adds signed changes to the current totals; with no prior SetStats the totals start from 0.
    /// </summary>
    public void SetStatsDelta(int _dam, int _hea, int _spe)
    {
        _damage += _dam;
        _health += _hea;
        _speed += _spe;
        Refresh();
    }

    // Positive Should mean that it goes higher, negative should mean it goes lower
    public void SetPreview(int _dam, int _hea, int _spe)
    {
        Damage.SetPreviewText(_dam);
        Health.SetPreviewText(_hea);
        Speed.SetPreviewText(_spe);
        active = true;
    }

    private void SetPreviewText(UnityEngine.UI.Text text, float amount)
    {
        // Zero hides the text. Positive values get a "+" and green; negative values keep their own
        // minus sign and turn red.
        text.gameObject.SetActive(amount != 0);

        if (amount == 0)
        {
            return;
        }

        string str;
        if (amount > 0)
        {
            str = "+" + amount;
            text.color = Color.green;
        }
        else
        {
            // To get the "-", and so str = it
            str = amount.ToString();
            text.color = Color.red;
        }

        text.text = str;
    }

    public void ResetPreview()
    {
        if (!active) return;
        Damage.ResetPreview();
        Health.ResetPreview();
        Speed.ResetPreview();
        active = false;
    }

    protected virtual void Refresh()
    {
        Damage.SetMainText(_damage);
        Health.SetMainText(_health);
        Speed.SetMainText(_speed);
    }

    public void Show()
    {
        Damage.Show();
        Health.Show();
        Speed.Show();
    }

    public void Hide()
    {
        Damage.Hide();
        Health.Hide();
        Speed.Hide();
    }

    public void SetStats(PlayerShipData curShipData, ItemData[] equipment)
    {
        // Uses the same base formula as EquipmentManager.OnEnable: Min times a tenth of the global
        // stat value, skipping entry 4. Each non-empty equipped item then adds Damage, Health or
        // Speed by its type.
        var count = curShipData.ShipMaxUpgrade.Length;
        ShipUpgrade shipData;

        var globalStats = Database.Instance.GlobalStats;
        int[] stats = new int[6];
        for (int i = 0; i < count; i++)
        {
            shipData = curShipData.ShipMaxUpgrade[i];
            if (i == 4) continue;
            stats[i] = Mathf.RoundToInt(shipData.Min * (globalStats.ShipStats[i].Value / 10f));
        }
        // The crew base is 15 plus stats[3].
        baseCrew = 15 + stats[3];
        count = equipment.Length;
        EquipmentData temp;
        for (int i = 0; i < count; i++)
        {
            temp = (EquipmentData)equipment[i];
            if (temp != null && !temp.IsEmpty)
            {
                switch (temp.Type)
                {
                    case EquipmentType.Cannon:
                        stats[0] += temp.Damage;
                        break;
                    case EquipmentType.Sail:
                        stats[2] += temp.Speed;
                        break;
                    case EquipmentType.Hull:
                        stats[1] += temp.Health;
                        break;
                }
            }
        }

        SetStats(stats[0], stats[1], stats[2]);
    }
}
