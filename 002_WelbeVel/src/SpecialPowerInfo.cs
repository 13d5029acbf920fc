/*
 * Serializable pairing of a special power type with an amount.
 */
using I2.Loc;
using System;

[Serializable]
public class SpecialPowerInfo
{
    public SpecialType SpecialType;
    public int Ammount;
}
