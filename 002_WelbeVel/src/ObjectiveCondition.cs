using System;
using System.Collections.Generic;

/// <summary>
/// One condition of a mission objective. Begin starts it, UpdateCondition runs each frame while
/// the mission is active, and it ends by raising ConditionSuccess or ConditionFail once.
/// </summary>
public abstract class ObjectiveCondition
{
    public Action ConditionSuccess = delegate { };
    public Action ConditionFail = delegate { };

    public bool Active { get; protected set; }
    public bool Complete { get; protected set; }
    public bool Failed { get; protected set; }

    protected Action<int> _conditionUpdated;
    protected int _conditionIndex;

    public virtual void Begin()
    {
        Active = true;
    }

    public virtual void Stop()
    {
        Active = false;
    }

    public virtual void UpdateCondition()
    {
    }

    /// <summary>
    /// The callback gets index back whenever the condition's progress changes.
    /// </summary>
    public void SetConditionUpdatedCallback(Action<int> callback, int index)
    {
        _conditionUpdated = callback;
        _conditionIndex = index;
    }

    /// <summary>
    /// How many things the condition asks for (targets to destroy, ...); 1 for single goals.
    /// </summary>
    public virtual int GetConditionAmount()
    {
        return 1;
    }

    /// <summary>
    /// The texts shown with the objective, the first one being the main line.
    /// </summary>
    public virtual List<string> GetPrefixes()
    {
        return new List<string> { string.Empty };
    }

    protected void ConditionUpdated()
    {
        if (_conditionUpdated != null)
        {
            _conditionUpdated(_conditionIndex);
        }
    }

    protected void Succeed()
    {
        if (Complete || Failed)
        {
            return;
        }
        Complete = true;
        ConditionSuccess();
    }

    protected void Fail()
    {
        if (Complete || Failed)
        {
            return;
        }
        Failed = true;
        ConditionFail();
    }
}
