/*
 * Turns player-kill network events into combat messages. While enabled it listens for kills, looks
 * up the victim's and killer's scores, and hands a message with their display names to the base
 * class.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Messages;

public class CombatText : MessageManager
{
    public class CombatMessage : Message
    {
        public string VictimName;
        public string SourceName;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        NetworkEventManager.OnPlayerKilled += EventManager_OnPlayerKill;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        NetworkEventManager.OnPlayerKilled -= EventManager_OnPlayerKill;
    }

    private void EventManager_OnPlayerKill(string victimID, string sourceID)
    {
        NetworkScores victimScore = null;
        NetworkScores sourceScore = null;

        // A null or empty source ID skips the killer lookup and leaves the source name empty.
        bool _nullSource = string.IsNullOrEmpty(sourceID);

        NetworkEventManager.RequestNetworkScore(victimID, (value) =>
        {
            victimScore = value;
        });

        if (!_nullSource)
        {
            NetworkEventManager.RequestNetworkScore(sourceID, (value) =>
            {
                sourceScore = value;
            });
        }

        // The scores are only set inside the callbacks, so those must have run by now. Otherwise
        // the kill is logged and no message is added.
        if (victimScore == null || (!_nullSource && sourceScore == null))
        {
            Debug.LogError("Could not find some of the scores");
            return;
        }

        CombatMessage _message = new CombatMessage()
        { VictimName = victimScore.DisplayName, SourceName = _nullSource ? string.Empty : sourceScore.DisplayName };

        AddMessage(_message);

    }
}
