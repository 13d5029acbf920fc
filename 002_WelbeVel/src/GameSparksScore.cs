using UnityEngine.SocialPlatforms;

/// <summary>
/// A leaderboard score from GameSparks, with the league the player is placed in.
/// </summary>
public class GameSparksScore : IScore
{
    public long value { get; set; }

    public string leagueName;
}
