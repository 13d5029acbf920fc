/// <summary>
/// One player found by a player search: the name shown and the id a clan invite goes to.
/// </summary>
public class SearchPlayersItem
{
    public string playerId;
    public string displayName;
}
