using DaldeRio.Networking;

/// <summary>
/// Battle server opcodes of status effect messages, with the ids from MessageConstants.
/// </summary>
public enum OpCodes
{
    StatusEffect_Add = MessageConstants.INFLICTSTATUSEFFECT,
    StatusEffect_Clear = MessageConstants.CLEARSTATUSEFFECT
}
