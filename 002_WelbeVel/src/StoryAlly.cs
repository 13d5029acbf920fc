/// <summary>
/// An ally ship that a story mission spawns next to the player.
/// </summary>
public class StoryAlly : AllyShip
{
}
