using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Backend.Player;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

/// <summary>
/// Owns the player's power-ups: adds them (treasure rewards), activates one for ActiveDuration
/// seconds, answers whether a type is running, and tells listeners through OnPowerUpsUpdated when
/// anything changes, including a running power-up ending. The amounts are those of the power-up
/// store (WelbeVel.PowerUp.PowerUpManager), which the shop fills, each type under its name; the
/// running times are kept in Account.PowerUpsData, so they are saved with the account.
/// </summary>
public partial class PowerUpsManager : Singleton<PowerUpsManager>
{
    public static event System.Action OnPowerUpsUpdated;

    [Tooltip("Seconds a power-up runs once activated")]
    public double ActiveDuration = 3600d;

    private List<PowerUp> _powerUps = new List<PowerUp>();
    private string _loadedData;
    private readonly List<PowerUpType> _running = new List<PowerUpType>();

    /// <summary>
    /// The saved list, read again whenever the account's data changed since the last read (for
    /// example after the account was loaded).
    /// </summary>
    protected List<PowerUp> PowerUps
    {
        get
        {
            string data = Account.Instance.PowerUpsData.Property ?? string.Empty;
            if (data != _loadedData)
            {
                _powerUps = (data == string.Empty ? null : data.XmlDeserializeFromString<List<PowerUp>>()) ?? new List<PowerUp>();
                _loadedData = data;
            }

            return _powerUps;
        }
    }

    /// <summary>
    /// null when the player holds none of this type and never ran one.
    /// </summary>
    public PowerUp GetPowerUp(PowerUpType type)
    {
        PowerUp powerUp = PowerUps.Find(x => x.Type == type);
        if (powerUp == null && new PowerUp(type).Amount > 0)
        {
            powerUp = new PowerUp(type);
            PowerUps.Add(powerUp);
        }

        return powerUp;
    }

    public bool HasActivePowerUp(PowerUpType type)
    {
        PowerUp powerUp = PowerUps.Find(x => x.Type == type);
        return powerUp != null && powerUp.Active;
    }

    /// <summary>
    /// The number of power-ups owned and not yet activated, over all types.
    /// </summary>
    public int GetPowerUpsCount()
    {
        int count = 0;
        for (int i = 0; i < (int)PowerUpType.NumberOfTypes; i++)
        {
            count += new PowerUp((PowerUpType)i).Amount;
        }

        return count;
    }

    public void AddPowerUp(PowerUpType type, int amount = 1)
    {
        PowerUp powerUp = GetPowerUp(type);
        if (powerUp == null)
        {
            powerUp = new PowerUp(type);
            PowerUps.Add(powerUp);
        }

        powerUp.Amount += amount;
        SaveAndNotify();
    }

    /// <summary>
    /// Uses one owned power-up of the type; false when none is owned or one already runs.
    /// </summary>
    public bool ActivatePowerUp(PowerUpType type)
    {
        PowerUp powerUp = GetPowerUp(type);
        if (powerUp == null || powerUp.Amount <= 0 || powerUp.Active)
        {
            return false;
        }

        powerUp.Amount--;
        powerUp.ActiveUntil = ProtectedTime.GetUTCTime().AddSeconds(ActiveDuration);
        SaveAndNotify();
        return true;
    }

    /// <summary>
    /// Notices power-ups that ended since the last frame.
    /// </summary>
    protected virtual void Update()
    {
        bool ended = false;
        for (int i = _running.Count - 1; i >= 0; i--)
        {
            if (!HasActivePowerUp(_running[i]))
            {
                _running.RemoveAt(i);
                ended = true;
            }
        }

        foreach (PowerUp powerUp in PowerUps)
        {
            if (powerUp.Active && !_running.Contains(powerUp.Type))
            {
                _running.Add(powerUp.Type);
            }
        }

        if (ended && OnPowerUpsUpdated != null)
        {
            OnPowerUpsUpdated();
        }
    }

    protected void SaveAndNotify()
    {
        _loadedData = _powerUps.XmlSerializeToString();
        Account.Instance.PowerUpsData.Property = _loadedData;

        if (OnPowerUpsUpdated != null)
        {
            OnPowerUpsUpdated();
        }
    }
}
