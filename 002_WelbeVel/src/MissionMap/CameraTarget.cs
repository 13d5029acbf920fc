namespace MissionMap
{
	/// <summary>
	/// Player is 0, so a field left unset targets the player.
	/// </summary>
	public enum CameraTarget
	{
		Player,
		Free,
		MoveToTarget,
		// The camera looks over the map; the player marker is hidden.
		World,
		// The camera follows the enemy the player has targeted.
		Enemy
	}
}
