/*
 * Stores a health fraction, saved through data-contract serialization, with an optional list of
 * companion records created on demand by index. Add and Reset pass changes down to the companions,
 * and the Health setter raises OnHealthChange only when the value differs. GetTotal averages this
 * value with each companion's total, and the exponential getters square that result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[DataContract]
public class HealthModifierSaveData
{

    [DataMember]
    protected List<HealthModifierSaveData> _companionHealth;
    [DataMember]
    protected float _health = 1;

    /// <summary>
    /// These delegates have no DataMember attribute, so subscribers are not saved and must be
    /// attached again after loading.
    /// </summary>
    public Action<HealthModifierSaveData> OnHealthChange;
    public Action<HealthModifierSaveData> OnHealthAdded;

    //Get Or Set Health Status
    public virtual float Health
    {
        get
        {
            return _health;
        }
        set
        {
            var cHealth = _health != value;

            _health = value;

            if (cHealth && OnHealthChange != null)
                OnHealthChange(this);
        }
    }

    //May Add Health With Companions
    public virtual void Add(float value, bool addToCompanions = true)
    {
        // Clamping keeps health between 0 and 1, so 0.8 plus 0.5 stores 1.
        this.Health = Mathf.Clamp01(this.Health + value);

        if (_companionHealth != null && addToCompanions)
            foreach (var comp in _companionHealth)
                comp.Add(value);

        if (OnHealthAdded != null)
            OnHealthAdded(this);
    }

    //Reset Health To Ready Status
    public virtual void Reset(bool addToCompanions = true)
    {
        this.Health = 1;

        if (_companionHealth != null && addToCompanions)
            foreach (var comp in _companionHealth)
                comp.Reset(addToCompanions);

        if (OnHealthAdded != null)
            OnHealthAdded(this);
    }

    //Get Composite Companions Value
    public float GetTotal()
    {
        if (_companionHealth == null)
            return _health;

        var total = _health;
        foreach (var comp in _companionHealth)
            total += comp.GetTotal();

        // An own value of 1 with companions at 0.5 and 0 gives (1 + 0.5 + 0) / 3 = 0.5.
        return total / (_companionHealth.Count + 1);
    }

    //Get Exponential Value Of Total
    public float GetTotalExponantial()
    {
        return Mathf.Clamp01(Mathf.Pow(GetTotal(), 2.0f));
    }

    //Get Exponential Value
    public float GetExponantial()
    {
        return Mathf.Clamp01(Mathf.Pow(this.Health, 2.0f));
    }

    //Get Companion health With Index
    public virtual HealthModifierSaveData GetCompanionHealth(int index)
    {
        if (_companionHealth == null)
            _companionHealth = new List<HealthModifierSaveData>();

        // This counts the entries needed to make the index valid: with 1 entry and index 2 it adds
        // 2 reset entries.
        var addCount = Math.Max(-(_companionHealth.Count - (index + 1)), 0);

        for (var i = 0; i < addCount; i++)
        {
            var dmg = new HealthModifierSaveData();
            dmg.Reset();
            _companionHealth.Add(dmg);
        }

        return _companionHealth[index];
    }
}
