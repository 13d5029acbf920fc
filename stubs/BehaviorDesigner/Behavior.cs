// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.Behavior: a component that holds named variables and runs the root tasks handed to it.
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// Runs RootTasks in order, like a sequence: it starts with the component (Start, and again on
    /// each later enable), calls OnAwake once per task, then OnStart and an OnUpdate every frame
    /// until the task succeeds (next task, same frame) or fails (the run ends). Disabling the
    /// component ends the running task.
    /// </summary>
    public abstract partial class Behavior : MonoBehaviour
    {
        /// <summary>The tasks this tree runs; empty unless someone hands it tasks.</summary>
        public List<Task> RootTasks = new List<Task>();

        private readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
        private readonly HashSet<Task> awoken = new HashSet<Task>();
        private ExternalBehavior externalBehavior;
        private bool started;
        private bool running;
        private int current;
        private bool currentStarted;

        /// <summary>Swapping the external tree restarts a running tree.</summary>
        public ExternalBehavior ExternalBehavior
        {
            get { return externalBehavior; }
            set
            {
                externalBehavior = value;
                if (running)
                {
                    StopTasks();
                    StartTasks();
                }
            }
        }

        public SharedVariable GetVariable(string name)
        {
            SharedVariable variable;
            variables.TryGetValue(name, out variable);
            return variable;
        }

        public void SetVariable(string name, SharedVariable item)
        {
            variables[name] = item;
        }

        /// <summary>Sets the value of an existing variable, or stores a given SharedVariable under the name.</summary>
        public void SetVariableValue(string name, object value)
        {
            SharedVariable variable = GetVariable(name);
            if (variable != null)
            {
                variable.SetValue(value);
            }
            else if (value is SharedVariable)
            {
                SetVariable(name, (SharedVariable)value);
            }
            else
            {
                Debug.LogWarning("BehaviorTree " + name + ": no variable with this name");
            }
        }

        protected virtual void Start()
        {
            started = true;
            StartTasks();
        }

        protected virtual void OnEnable()
        {
            if (started)
            {
                StartTasks();
            }
        }

        protected virtual void OnDisable()
        {
            StopTasks();
        }

        protected virtual void Update()
        {
            while (running && current < RootTasks.Count)
            {
                Task task = RootTasks[current];
                if (!currentStarted)
                {
                    currentStarted = true;
                    task.OnStart();
                }
                TaskStatus status = task.OnUpdate();
                if (status == TaskStatus.Running)
                {
                    return;
                }
                task.OnEnd();
                currentStarted = false;
                if (status == TaskStatus.Failure)
                {
                    running = false;
                    return;
                }
                current++;
            }
            running = false;
        }

        private void StartTasks()
        {
            if (running)
            {
                return;
            }
            running = true;
            current = 0;
            currentStarted = false;
            foreach (Task task in RootTasks)
            {
                task.Owner = this;
                if (awoken.Add(task))
                {
                    task.OnAwake();
                }
            }
        }

        private void StopTasks()
        {
            if (running && currentStarted && current < RootTasks.Count)
            {
                RootTasks[current].OnEnd();
            }
            running = false;
            currentStarted = false;
        }
    }
}
