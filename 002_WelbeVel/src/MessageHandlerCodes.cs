using DaldeRio.Networking;

public partial class MessageHandler
{
    /// <summary>
    /// Opcodes of the messages exchanged with the battle server, with the ids from
    /// MessageConstants. A receipt is the server's copy of an effect, sent to the player it hit.
    /// </summary>
    public static class MessageType
    {
        public const int FIRE_DIRECTIONAL = MessageConstants.FIRECOMMAND;
        public const int PLAYER_KILLED = MessageConstants.SCORESUPDATE;
        public const int PLAYER_TOOK_DAMAGE = MessageConstants.PLAYERVALUESUPDATE;
        public const int SPECIAL_ABILITY_ACTIVATED = MessageConstants.ACTIVATESPECIALABILITY;
        public const int PLAYER_ADD_STATUS_EFFECT = MessageConstants.INFLICTSTATUSEFFECT;
        public const int PLAYER_STATUS_EFFECT_RECEIPT = MessageConstants.INFLICTSTATUSEFFECT;
        public const int PLAYER_REMOVE_STATUS_EFFECT = MessageConstants.CLEARSTATUSEFFECT;
        public const int PLAYER_CLEAR_STATUS_EFFECT_RECEIPT = MessageConstants.CLEARSTATUSEFFECT;
        public const int PLAYER_TOOK_COMBINED_DAMAGE = MessageConstants.DAMAGEDBYFIRING;
        public const int SERVER_GAME_RESULTS = MessageConstants.ENDTIMER;
        public const int SERVER_STARTGAME = MessageConstants.RESTARTGAME;
    }

    /// <summary>
    /// Opcodes the server sends.
    /// </summary>
    public enum ServerOpCodes
    {
        OBJECTIVE_KOTH_STATE = MessageConstants.OBJECTIVE_KINGUPDATE
    }

    /// <summary>
    /// Opcodes the client sends.
    /// </summary>
    public enum ClientOpCodes
    {
        OBJECTIVE_KOTH_STATE = MessageConstants.OBJECTIVE_KINGUPDATE
    }
}
