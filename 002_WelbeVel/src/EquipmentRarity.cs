/// <summary>
/// Rarity of equipment, stored as its int (EquipmentData.RarityInt 0..3).
/// </summary>
public enum EquipmentRarity
{
    Common,
    Rare,
    Epic,
    Legendary
}
