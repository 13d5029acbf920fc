/*
 * Models a quest objective that is either a leaf, which tracks CurrentProgress against
 * MaxProgress, or a composite, whose status is derived from its child Objectives. Callers read
 * GetStatus. For a composite, GetStatus refreshes each child before checking it, so a leaf notices
 * it is complete only when read. Status only moves out of Uncompleted, so OnComplete or OnFail
 * fires at most once, unless Status is reassigned directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelbeVel.Pirates.Enums;

namespace WelbeVel.Pirates.QuestSystem
{
    [Serializable]
    [DataContract]
    public abstract class QuestObjectiveBase
    {
        public string Name;
        public int CurrentProgress;
        public int MaxProgress;
        public ObjectiveStatus Status;
        /// <summary>
        /// When this is non-null the objective is a composite, and its own Status and progress
        /// fields are not consulted by GetStatus or GetObjectiveText.
        /// </summary>
        public List<QuestObjectiveBase> Objectives;
        public Action OnObjectiveUpdate;

        protected QuestObjectiveBase()
        {
        }

        public virtual void OnEnable() { }
        public virtual void OnDisable() { }
        public virtual void OnComplete() { }
        public virtual void OnFail() { }

        /// <summary>
        /// A composite with 2 of 3 children completed gives "Complete Name: 2/3", and a leaf at 4
        /// of 10 gives "Name: 4/10". Counting the completed children goes through GetStatus, so it
        /// also refreshes them.
        /// </summary>
        public string GetObjectiveText()
        {
            if(Objectives != null)
            {
                int numberOfCompletedObjectives = Objectives.FindAll(x => x.GetStatus() == ObjectiveStatus.Completed).Count;
                return string.Format("Complete {0}: {1}/{2}", Name, numberOfCompletedObjectives, Objectives.Count);
            }
            return string.Format("{0}: {1}/{2}", Name, CurrentProgress, MaxProgress);
        }
        /// <summary>
        /// Children are checked in list order and the first Failed or Uncompleted child decides the
        /// result. An open child ahead of a failed one therefore reports Uncompleted. An empty list
        /// reports Completed.
        /// </summary>
        public ObjectiveStatus GetStatus()
        {
            if (Objectives != null)
            {
                foreach (QuestObjectiveBase objective in Objectives)
                {
                    objective.RefreshStatus();
                    if (objective.GetStatus() == ObjectiveStatus.Failed)
                        return ObjectiveStatus.Failed;
                    if (objective.GetStatus() == ObjectiveStatus.Uncompleted)
                        return ObjectiveStatus.Uncompleted;
                }
                return ObjectiveStatus.Completed;
            }
            else
                return Status;
        }
        /// <summary>
        /// Completed and Failed are final: once either is set, later calls change nothing and fire
        /// no hook.
        /// </summary>
        protected void SetStatus(ObjectiveStatus _status)
        {
            if (Status == _status) return;
            if (Status == ObjectiveStatus.Uncompleted)
            {
                Status = _status;
                if (Status == ObjectiveStatus.Completed)
                {
                    OnComplete();
                }
                else if (Status == ObjectiveStatus.Failed)
                {
                    OnFail();
                }
            }
        }
        protected void RefreshStatus()
        {
            if (Objectives != null)
            {
                foreach (QuestObjectiveBase objective in Objectives)
                {
                    objective.RefreshStatus();
                }
            }
            else
            {
                // A leaf never becomes Failed here; only a SetStatus call from a subclass can fail
                // it.
                if (Status == ObjectiveStatus.Failed || Status == ObjectiveStatus.Completed)
                    return;
                if (CheckConditions())
                    SetStatus(ObjectiveStatus.Completed);
            }
        }
        /// <summary>
        /// For example, progress 3 of 3 is true, and MaxProgress 0 completes on the first refresh.
        /// </summary>
        protected virtual bool CheckConditions()
        {
            return CurrentProgress >= MaxProgress;
        }
    }
}
