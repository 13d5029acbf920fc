/// <summary>
/// Dialogue actions. Named by DialogueData (using static) and PlayerShipData (the EventResult
/// alias); no member is used yet.
/// </summary>
public class ActionDialogue
{
    public enum EventResult
    {
    }
}
