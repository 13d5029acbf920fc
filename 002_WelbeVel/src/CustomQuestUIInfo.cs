using System;
using UnityEngine;

/// <summary>
/// The text shown by CustomQuestUI for a quest marker and the action run when its battle button is
/// pressed. Subclasses (CustomSettlementQuestUIInfo) take the text from quest data.
/// </summary>
[Serializable]
public class CustomQuestUIInfo
{
    [SerializeField]
    [I2.Loc.TermsPopup]
    protected string _title;

    [SerializeField]
    [I2.Loc.TermsPopup]
    protected string _description;

    /// <summary>
    /// Run when the player accepts the quest; never null, so Invoke is always safe.
    /// </summary>
    public Action OnAcceptMission = delegate { };

    public virtual string Title
    {
        get
        {
            return I2.Loc.ScriptLocalization.Get(_title);
        }
    }

    public virtual string Description
    {
        get
        {
            return I2.Loc.ScriptLocalization.Get(_description);
        }
    }
}
