namespace MissionMap
{
	/// <summary>
	/// Player is 0, so a field left unset targets the player.
	/// </summary>
	public enum CameraTarget
	{
		Player,
		Free,
		MoveToTarget
	}
}
