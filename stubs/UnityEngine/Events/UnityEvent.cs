// Stand-in for Unity's UnityEngine.Events.UnityEvent (0, 1 and 2 arguments): Invoke calls every listener added in code, in order.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's two-argument UnityEvent, this stub has no RemoveListener, so a listener
        /// added here stays until RemoveAllListeners is called.
        /// </summary>
        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }
}
