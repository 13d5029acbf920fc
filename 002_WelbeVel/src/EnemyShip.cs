/// <summary>
/// The ship base of every computer-controlled ship, between CharacterShip and Enemy.
/// </summary>
public class EnemyShip : CharacterShip
{
}
