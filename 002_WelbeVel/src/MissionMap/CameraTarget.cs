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
		// Read by MissionMapPlayerIcon (no player marker) and PlayerMapShip (a tap drops the enemy target);
		// nothing in this version sets them.
		World,
		Enemy
	}
}
