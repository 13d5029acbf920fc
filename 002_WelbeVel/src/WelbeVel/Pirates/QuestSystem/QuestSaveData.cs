/*
 * Holds a saved quest's identity, faction, status and objectives, and derives the quest's overall
 * status from those objectives. After OnAccept sets Uncompleted, each GetQuestStatus call
 * re-evaluates the objectives, refreshing them through their GetStatus.
 */
using System;
using System.Collections.Generic;
using WelbeVel.Pirates.Enums;

namespace WelbeVel.Pirates.QuestSystem
{
    [Serializable]
    public class QuestSaveData
    {
        public string _GUID;
        public Factions _Faction;
        public string _Name;

        public QuestStatus _Status;
        public List<QuestObjectiveBase> _Objectives = new List<QuestObjectiveBase>();

        public Action OnQuestUpdate;

        public void OnAccept()
        {
            _Status = QuestStatus.Uncompleted;
        }

        public void OnAbandon()
        {
        }

        public string GetQuestObjectiveText()
        {
            // Each objective's GetStatus refreshes it, so the count reflects progress made since
            // the last read.
            int numberOfCompletedObjectives = _Objectives.FindAll(x => x.GetStatus() == ObjectiveStatus.Completed).Count;
            return string.Format("Complete {0}: {1}/{2}", _Name, numberOfCompletedObjectives, _Objectives.Count);
        }

        public QuestStatus GetQuestStatus()
        {
            // Only Uncompleted quests are re-evaluated. When every objective is done, or the list
            // is empty, Completed is returned but not stored, so _Status stays Uncompleted and the
            // objectives are checked again on the next call.
            if(_Status == QuestStatus.Uncompleted)
            {
                // Failure is checked before open objectives, so one failed objective fails the
                // quest even while others remain open. Failed is stored, which ends re-evaluation.
                if (_Objectives.Exists(x => x.GetStatus() == ObjectiveStatus.Failed))
                {
                    _Status = QuestStatus.Failed;
                    return QuestStatus.Failed;
                }
                else if (_Objectives.Exists(x => x.GetStatus() == ObjectiveStatus.Uncompleted))
                {
                    _Status = QuestStatus.Uncompleted;
                    return QuestStatus.Uncompleted;
                }
                else
                    return QuestStatus.Completed;
            }
            return _Status;

        }
    }
}
