/*
 * Serializable record of equipment fields. Rarity, type and ability are plain ints here, whereas
 * ShipEquipment holds the same fields as enums.
 */
using System;

[Serializable]
public class EquipmentSaveData
{
    public bool UsePercentage;
    public int Level;
    public int Experience;
    public int Rarity;
    public int Type;
    public int Ability;

    public float UpgradePrecentage;
    public float UpgradeSetValue;

    public string ObjID;
    public int Tier;
    public int GoldValue;

    public int Xsize;
    public int Ysize;

    public int Damage;
    public int Speed;
    public int Crew;
    public int Defense;
    public int ReloadSpeed;
    public int Handling;
}
