/*
 * Shows one combat message by writing its victim and source names into two text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Messages;

public class CombatTextEntry : MessageEntry
{
    public Text VictimText;
    public Text SourceText;

    public override void SetMessage(Message _message)
    {
        base.SetMessage(_message);

        // The cast throws if any other Message subtype is passed in.
        CombatText.CombatMessage _combat = (CombatText.CombatMessage)_message;

        VictimText.text = _combat.VictimName;
        SourceText.text = _combat.SourceName;
    }
}
