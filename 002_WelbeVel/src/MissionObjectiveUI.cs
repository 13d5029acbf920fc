/*
 * Shows the current mission objective's text on screen. When a new objective begins,
 * OnObjectiveBegin reads only the first condition of the Mission's current objective, registers
 * OnConditionUpdated as its callback under index 0 and draws the first prefix at once. A
 * forced-text event can overwrite the same Text with a localised or default string. Both paths
 * share the objectives list, which is rebuilt on every new objective.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionObjectiveUI : MonoBehaviour
{
    public Text ObjectiveText;
    public GameObject ObjectiveTextPrefab;
    public float DistanceTweak;

    protected Mission _mission;
    protected Transform _player;


    protected int _textIndex;
    protected List<Text> _objective = new List<Text>();

    private List<Objective> objectives = new List<Objective>();

    protected virtual void Awake()
    {
        MissionEvents.OnNewObjectiveBegin += MissionEvents_OnObjectiveComplete;
        MissionEvents.OnForceObjectiveText += MissionEvents_OnForceObjectiveText;
        EventManager.OnRegisterPlayer += OnRegisterPlayer;
    }

    protected void OnDestroy()
    {
        MissionEvents.OnNewObjectiveBegin -= MissionEvents_OnObjectiveComplete;
        MissionEvents.OnForceObjectiveText -= MissionEvents_OnForceObjectiveText;
        EventManager.OnRegisterPlayer -= OnRegisterPlayer;
    }

    protected void OnRegisterPlayer(Transform trans)
    {
        _player = trans;
    }

    private void MissionEvents_OnForceObjectiveText(string localiseID, string defaultText)
    {
        string text = string.Empty;

        // A missing ID or an empty lookup result both fall back to defaultText.
        if (!string.IsNullOrEmpty(localiseID))
        {
            text = I2.Loc.ScriptLocalization.Get(localiseID);
        }

        if (string.IsNullOrEmpty(text))
        {
            text = defaultText;
        }

        // Forced text replaces the first objective's text, or ObjectiveText when OnObjectiveBegin
        // listed no objective.
        Objective obj = objectives.Count > 0 ? objectives[0] : new Objective { text = ObjectiveText };

        // An empty or one-letter result hides ObjectiveTextPrefab, the same rule
        // OnConditionUpdated uses.
        ObjectiveTextPrefab.SetActive(!string.IsNullOrEmpty(text) && text.Length > 1);
        obj.text.text = text;
    }

    /// <summary>
    /// Hands out ObjectiveText and advances _textIndex; TurnOffAllTextField puts the index back to
    /// 0.
    /// </summary>
    protected Text GetTextField()
    {
        Text text = GetTextField(_textIndex);
        _textIndex++;

        return text;
    }

    protected Text GetTextField(int index)
    {
        return ObjectiveText;
    }

    protected void TurnOffAllTextField()
    {
        foreach (Text text in _objective)
        {
            if (text != null)
            {
                text.gameObject.SetActive(false);
            }
        }

        _textIndex = 0;
    }

    void MissionEvents_OnObjectiveComplete()
    {
        OnObjectiveBegin();
    }

    protected virtual void OnObjectiveBegin()
    {
        // The Mission is searched for in the scene only once and cached afterwards.
        if (_mission == null)
        {
            _mission = MonoBehaviour.FindObjectOfType(typeof(Mission)) as Mission;
        }

        TurnOffAllTextField();

        List<ObjectiveConditionData> conditionData = _mission.CurrentMissionObjective.ObjectiveConditionData;

        // Cleared before the early return, so an objective with no conditions leaves the list
        // empty and forced text then writes to ObjectiveText.
        objectives.Clear();

        Objective obj = new Objective();
        obj.text = ObjectiveText;


        if (_mission.CurrentMissionObjective.objectiveConditions.Length == 0)
        {
            return;
        }


        obj.condition = _mission.CurrentMissionObjective.objectiveConditions[0];
        // Index 0 is the key OnConditionUpdated uses to find this entry in objectives and in
        // ObjectiveConditionData.
        obj.condition.SetConditionUpdatedCallback(OnConditionUpdated ,0);

        obj.amount = obj.condition.GetConditionAmount();
        obj.prefix = obj.condition.GetPrefixes();


        objectives.Add(obj);
        // Draws the starting text right away instead of waiting for the condition's first update.
        OnConditionUpdated(0);
    }


    void OnConditionUpdated(int index)
    {
        Objective cond = objectives[index];
        ObjectiveConditionData data = _mission.CurrentMissionObjective.ObjectiveConditionData[index];

        // Only the first prefix is shown, and ObjectiveTextPrefab stays hidden unless it has two
        // or more characters: "A" hides it, "Go" shows it.
        string prefix = cond.prefix[0];

        ObjectiveTextPrefab.SetActive(!string.IsNullOrEmpty(prefix) && prefix.Length > 1);
        cond.text.text = prefix;
    }

    public class Objective
    {
        public Text text;
        public List<Text> texts;
        public List<string> prefix;
        public int amount;

        public ObjectiveCondition condition;
    }
}
