namespace DaldeRio.Networking
{
    /// <summary>
    /// An invitation from one clan to another to battle.
    /// </summary>
    public class ClanBattleInvitation
    {
    }
}
