namespace DaldeRio.Networking
{
    /// <summary>
    /// An invitation from one clan to another to battle; a started battle is reported with it.
    /// </summary>
    public class ClanBattleInvitation
    {
        public string invitationId;
        public string inviterClanId;
        public string inviteeClanId;
    }
}
