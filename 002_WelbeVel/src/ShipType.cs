public enum ShipType
{
    /// <summary>
    /// There is no None entry, so an unset ShipType reads as El_Gigante. Values run 0 to 30 in
    /// declaration order.
    /// </summary>
    El_Gigante,
    HMS_Draver,
    Charlatans_Lust,
    La_Creole,
    The_Morbid_Lie,
    Santa_Sereia,
    The_Siren,
    La_Estagon,
    Gallows_Revenge,
    Flying_Dutchman,
    HMS_Victory,
    The_Hangman,
    The_Fallen_Saint,
    The_Leviathan,
    Blackbeard,
    Archangel,
    Navire_De_La_Mort,
    Red_Baron,
    Willows_Wisp,
    Neptune,
    Octavius,
    Wraith,
    Ostara,
    CarrackTravellingMerchant,
    Kasai,
    ZhengShi,
    Junk,
    Argus,
    SeaDevil,
    SerketsCrypt,
    Chip_Hart
}
