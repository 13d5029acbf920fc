/*
 * Implements the kinds of mission objective conditions on top of ObjectiveCondition. Some are
 * polled through UpdateCondition while Active. Others wait on EventManager events or dialogue
 * callbacks, subscribed in Begin and removed in Stop. Each ends through the base Succeed or Fail,
 * which act only once, so repeated calls after the end do nothing. GetPrefixes gives the progress
 * text, and ConditionUpdated tells the owner when that text may have changed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Succeeds once enough of the targets are destroyed: RequiredTargets over all groups, or with
/// useSeperateRequiredTargets each group's own GroupRequiredTargets entry (a missing entry asks for
/// the whole group).
/// </summary>
public class DestroyTargetsCondition : ObjectiveCondition
{
    protected readonly MissionDestructibles[] _destructibles;
    protected readonly uint _requiredTargets;
    protected readonly bool _useSeperateRequiredTargets;
    protected readonly uint[] _groupRequiredTargets;
    /// <summary>
    /// -1 differs from any real count, so the first UpdateCondition always reports progress, even
    /// with nothing destroyed.
    /// </summary>
    protected int _destroyed = -1;

    public DestroyTargetsCondition(MissionDestructibles[] destructibles, uint requiredTargets, bool useSeperateRequiredTargets, uint[] groupRequiredTargets)
    {
        _destructibles = destructibles ?? new MissionDestructibles[0];
        _requiredTargets = requiredTargets;
        _useSeperateRequiredTargets = useSeperateRequiredTargets;
        _groupRequiredTargets = groupRequiredTargets ?? new uint[0];
    }

    protected int Destroyed()
    {
        int destroyed = 0;
        foreach (MissionDestructibles group in _destructibles)
        {
            if (group != null)
            {
                destroyed += group.DestroyedCount();
            }
        }
        return destroyed;
    }

    /// <summary>
    /// With separate targets the total is the sum of each group's need. For example,
    /// GroupRequiredTargets {2} over groups of 3 and 4 targets asks for 2 + 4 = 6.
    /// </summary>
    public override int GetConditionAmount()
    {
        if (!_useSeperateRequiredTargets)
        {
            return (int)_requiredTargets;
        }
        int amount = 0;
        for (int i = 0; i < _destructibles.Length; i++)
        {
            amount += GroupRequired(i);
        }
        return amount;
    }

    protected int GroupRequired(int group)
    {
        if (group < _groupRequiredTargets.Length)
        {
            return (int)_groupRequiredTargets[group];
        }
        // A group past the end of the array needs all of its targets, and a null group needs none.
        return _destructibles[group] == null ? 0 : _destructibles[group].Count;
    }

    public override List<string> GetPrefixes()
    {
        // Clamped for display: before the first update it shows 0, and 7 destroyed against 5
        // required shows 5/5.
        return new List<string> { Mathf.Min(Mathf.Max(_destroyed, 0), GetConditionAmount()) + "/" + GetConditionAmount() };
    }

    public override void UpdateCondition()
    {
        if (!Active)
        {
            return;
        }
        int destroyed = Destroyed();
        if (destroyed != _destroyed)
        {
            _destroyed = destroyed;
            ConditionUpdated();
        }

        bool done;
        if (_useSeperateRequiredTargets)
        {
            // Every group must reach its own need. Extra kills in one group do not make up for a
            // shortfall in another.
            done = true;
            for (int i = 0; i < _destructibles.Length; i++)
            {
                int groupDestroyed = _destructibles[i] == null ? 0 : _destructibles[i].DestroyedCount();
                if (groupDestroyed < GroupRequired(i))
                {
                    done = false;
                }
            }
        }
        else
        {
            // A RequiredTargets of 0 succeeds on the first update.
            done = destroyed >= _requiredTargets;
        }
        if (done)
        {
            Succeed();
        }
    }
}

/// <summary>
/// Succeeds when the player's ship comes within the destination's arrival radius, the largest
/// axis of the destination's scale. The destination is registered while the condition runs, so
/// pointers can show it.
/// </summary>
public class ReachDestinationCondition : ObjectiveCondition
{
    protected readonly Transform _destination;

    public ReachDestinationCondition(Transform destination)
    {
        _destination = destination;
    }

    public override void Begin()
    {
        base.Begin();
        if (_destination != null)
        {
            EventManager.RegisterDestination(_destination);
        }
    }

    public override void Stop()
    {
        base.Stop();
        if (_destination != null)
        {
            EventManager.UnregisterDestination(_destination);
        }
    }

    public override void UpdateCondition()
    {
        if (!Active || _destination == null)
        {
            return;
        }
        Transform player = EventManager.RequestPlayer();
        if (player == null)
        {
            return;
        }
        Vector3 scale = _destination.lossyScale;
        // The arrival radius is the largest absolute scale axis, so a scale of (3, 1, 5) gives 5
        // units. It is measured flat on X and Z, and reaching exactly the radius counts.
        float radius = Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
        Vector3 offset = player.position - _destination.position;
        offset.y = 0f;
        if (offset.magnitude <= radius)
        {
            Succeed();
        }
    }
}

/// <summary>
/// Fails once fewer than requiredTargets of the protected targets are left standing.
/// </summary>
public class ProtectTargetsCondition : ObjectiveCondition
{
    protected readonly MissionDestructibles[] _destructibles;
    protected readonly uint _requiredTargets;
    /// <summary>
    /// Starts at -1 for the same reason as DestroyTargetsCondition, so the first update always
    /// reports.
    /// </summary>
    protected int _alive = -1;

    public ProtectTargetsCondition(MissionDestructibles[] destructibles, uint requiredTargets)
    {
        _destructibles = destructibles ?? new MissionDestructibles[0];
        _requiredTargets = requiredTargets;
    }

    protected int Alive()
    {
        int alive = 0;
        foreach (MissionDestructibles group in _destructibles)
        {
            if (group != null)
            {
                alive += group.Count - group.DestroyedCount();
            }
        }
        return alive;
    }

    public override int GetConditionAmount()
    {
        return (int)_requiredTargets;
    }

    public override List<string> GetPrefixes()
    {
        // Shows the standing targets against the minimum, so 4/3 means one more may be lost.
        return new List<string> { Mathf.Max(_alive, 0) + "/" + _requiredTargets };
    }

    public override void UpdateCondition()
    {
        if (!Active)
        {
            return;
        }
        int alive = Alive();
        if (alive != _alive)
        {
            _alive = alive;
            ConditionUpdated();
        }
        // Five targets with 3 required fail when the third is destroyed and 2 remain. With 0
        // required the condition never fails.
        if (alive < _requiredTargets)
        {
            Fail();
        }
    }
}

/// <summary>
/// Counts the time limit down in game time; at zero the condition succeeds when successOnZero is
/// set (survive until then), and fails otherwise.
/// </summary>
public class TimeLimitCondition : ObjectiveCondition
{
    protected readonly float _timeLimit;
    protected readonly bool _successOnZero;
    protected float _timeLeft;
    protected int _shownSeconds = -1;

    public TimeLimitCondition(float timeLimit, bool successOnZero)
    {
        _timeLimit = timeLimit;
        _successOnZero = successOnZero;
        _timeLeft = timeLimit;
    }

    public override void Begin()
    {
        base.Begin();
        // Reset here so that a condition begun again counts down from the full limit.
        _timeLeft = _timeLimit;
    }

    public override int GetConditionAmount()
    {
        return Mathf.CeilToInt(_timeLimit);
    }

    /// <summary>
    /// The time left as minutes and seconds, for example 1:05.
    /// </summary>
    public override List<string> GetPrefixes()
    {
        // Rounded up, so 0.2 seconds left still shows 0:01, and 65 shows 1:05.
        int seconds = Mathf.CeilToInt(Mathf.Max(_timeLeft, 0f));
        return new List<string> { (seconds / 60) + ":" + (seconds % 60).ToString("00") };
    }

    public override void UpdateCondition()
    {
        if (!Active)
        {
            return;
        }
        _timeLeft -= Time.deltaTime;
        int seconds = Mathf.CeilToInt(Mathf.Max(_timeLeft, 0f));
        // Reports only when the shown second changes, not every frame.
        if (seconds != _shownSeconds)
        {
            _shownSeconds = seconds;
            ConditionUpdated();
        }
        // Succeed or Fail is called on every frame past zero, but the base methods ignore all
        // calls after the first.
        if (_timeLeft <= 0f)
        {
            if (_successOnZero)
            {
                Succeed();
            }
            else
            {
                Fail();
            }
        }
    }
}

/// <summary>
/// Turns the objects on (and sends them the message, when one is given) and succeeds once all of
/// them have switched themselves off or been destroyed again.
/// </summary>
public class EnableGameObjectsCondition : ObjectiveCondition
{
    protected readonly GameObject[] _gameObjects;
    protected readonly string _descriptionKey;
    protected readonly string _sendMessage;

    public EnableGameObjectsCondition(GameObject[] gameObjects, string descriptionKey, string sendMessage)
    {
        _gameObjects = gameObjects ?? new GameObject[0];
        _descriptionKey = descriptionKey;
        _sendMessage = sendMessage;
    }

    public override void Begin()
    {
        base.Begin();
        foreach (GameObject go in _gameObjects)
        {
            if (go == null)
            {
                continue;
            }
            go.SetActive(true);
            if (!string.IsNullOrEmpty(_sendMessage))
            {
                // With DontRequireReceiver, an object without a matching method ignores the
                // message instead of logging an error.
                go.SendMessage(_sendMessage, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public override List<string> GetPrefixes()
    {
        if (string.IsNullOrEmpty(_descriptionKey))
        {
            return base.GetPrefixes();
        }
        return new List<string> { I2.Loc.ScriptLocalization.Get(_descriptionKey) };
    }

    public override void UpdateCondition()
    {
        if (!Active)
        {
            return;
        }
        // Checks activeSelf, so an object switched off only through a parent still counts as on.
        // Null entries count as done, and an empty array succeeds on the first update.
        foreach (GameObject go in _gameObjects)
        {
            if (go != null && go.activeSelf)
            {
                return;
            }
        }
        Succeed();
    }
}

/// <summary>
/// Follows one of the mission's global conditions: it succeeds or fails with it.
/// </summary>
public class GlobalCondition : ObjectiveCondition
{
    protected readonly ObjectiveCondition _global;

    public GlobalCondition(ObjectiveCondition global)
    {
        _global = global;
    }

    public override void Begin()
    {
        base.Begin();
        _global.ConditionSuccess += Succeed;
        _global.ConditionFail += Fail;
        // A global condition that failed before this one began raised its event before anyone
        // listened, so its state is read here directly.
        if (_global.Failed)
        {
            Fail();
        }
    }

    public override void Stop()
    {
        base.Stop();
        _global.ConditionSuccess -= Succeed;
        _global.ConditionFail -= Fail;
    }

    public override int GetConditionAmount()
    {
        return _global.GetConditionAmount();
    }

    public override List<string> GetPrefixes()
    {
        return _global.GetPrefixes();
    }
}

/// <summary>
/// Plays the narrative dialogue and succeeds when it has been read to the end.
/// </summary>
public class WatchNarrativeCondition : ObjectiveCondition
{
    protected readonly DialogueData _narrative;

    public WatchNarrativeCondition(DialogueData narrative)
    {
        _narrative = narrative;
    }

    public override void Begin()
    {
        base.Begin();
        WelbeVel.UI.DialogueText.ShowDialogue(_narrative, null, OnNarrativeComplete);
    }

    protected void OnNarrativeComplete()
    {
        // The dialogue may end after Stop. The Active check keeps that late callback from
        // completing the condition.
        if (Active)
        {
            Succeed();
        }
    }
}

/// <summary>
/// Succeeds once the player has picked up every pickup dropped since the condition began.
/// </summary>
public class CollectTargetsCondition : ObjectiveCondition
{
    protected int _dropped;
    protected int _collected;

    public override void Begin()
    {
        base.Begin();
        // Counting starts only here, so drops and pickups before Begin are not seen.
        EventManager.OnDropPickup += OnDropPickup;
        EventManager.OnPickup += OnPickup;
    }

    public override void Stop()
    {
        base.Stop();
        EventManager.OnDropPickup -= OnDropPickup;
        EventManager.OnPickup -= OnPickup;
    }

    public override int GetConditionAmount()
    {
        return _dropped;
    }

    public override List<string> GetPrefixes()
    {
        return new List<string> { _collected + "/" + _dropped };
    }

    protected void OnDropPickup(Vector3 position)
    {
        _dropped++;
        ConditionUpdated();
    }

    protected void OnPickup(PickupType type, float value)
    {
        _collected++;
        ConditionUpdated();
        // Any pickup counts, not only the dropped ones. A pickup with nothing dropped since Begin
        // already meets the test (1 >= 0).
        if (_collected >= _dropped)
        {
            Succeed();
        }
    }
}

/// <summary>
/// The rescue is decided by boarding: a won boarding succeeds, a lost one fails.
/// </summary>
public class RescueCondition : ObjectiveCondition
{
    public override void Begin()
    {
        base.Begin();
        EventManager.OnBoardingComplete += OnBoardingComplete;
    }

    public override void Stop()
    {
        base.Stop();
        EventManager.OnBoardingComplete -= OnBoardingComplete;
    }

    /// <summary>
    /// The first boarding that finishes while subscribed decides the condition either way.
    /// </summary>
    protected void OnBoardingComplete(bool won)
    {
        if (won)
        {
            Succeed();
        }
        else
        {
            Fail();
        }
    }
}
