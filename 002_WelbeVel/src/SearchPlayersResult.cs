using System.Collections.Generic;

/// <summary>
/// The answer to a player search: the players whose display name matched.
/// </summary>
public class SearchPlayersResult
{
    public List<SearchPlayersItem> players = new List<SearchPlayersItem>();
}
