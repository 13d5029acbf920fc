// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.Tasks.Task: the base of every task; its owning tree calls the On* methods.
using System.Collections;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract partial class Task
    {
        /// <summary>The tree running this task; set by the tree before OnAwake.</summary>
        public Behavior Owner { get; internal set; }

        protected GameObject gameObject
        {
            get { return Owner != null ? Owner.gameObject : null; }
        }

        protected Transform transform
        {
            get { return Owner != null ? Owner.transform : null; }
        }

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnPause(bool paused)
        {
        }

        public virtual void OnReset()
        {
        }

        /// <summary>Runs the routine on the owning tree's component.</summary>
        protected Coroutine StartCoroutine(IEnumerator routine)
        {
            return Owner.StartCoroutine(routine);
        }

        /// <summary>The given object, or the tree's own object when none is given.</summary>
        protected GameObject GetDefaultGameObject(GameObject go)
        {
            return go == null ? gameObject : go;
        }
    }
}
