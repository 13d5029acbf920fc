/// <summary>
/// Ship classes numbered 0 to 17; with no None entry, an unset value reads as Gunboat.
/// </summary>
public enum ShipClass
{
    Gunboat,
    Brig,
    Corvette,
    Frigate,
    Carrack,
    Galleon,
    ManOWar,
    Leviathan,
    Blackbeard,
    Roger,
    Neptune,
    Whitebeard,
    Kasai,
    ZhengShi,
    Chuán,
    Argus,
    SeaDevil,
    Egyptian
}
