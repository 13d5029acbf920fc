// Stand-in for Unity's UnityEngine.Events.UnityEventBase: keeps the listeners added in code (not serialized: a copy
// made by Instantiate starts with its own empty list, as in Unity; no persistent listeners are modelled).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract partial class UnityEventBase
    {
        [NonSerialized]
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                _listeners.Add(listener);
            }
        }

        /// <summary>
        /// Removes every registration of the listener, as Unity does.
        /// </summary>
        protected void RemoveDelegate(Delegate listener)
        {
            if (listener != null)
            {
                _listeners.RemoveAll(d => d.Equals(listener));
            }
        }

        /// <summary>
        /// A copy, so listeners may add or remove listeners while the event is being invoked.
        /// </summary>
        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }
    }
}
