/*
 * Waits for a fixed number of indexed tasks to report ready and raises OnAllReady once every flag
 * is set.
 */
using UnityEngine;

namespace WelbeVel.Utility
{
    public class CrossOff
    {
        protected bool[] readyArray;
        public System.Action OnAllReady;

        public bool IsReady
        {
            get; protected set;
        }

        public CrossOff(int size)
        {
            readyArray = new bool[size];
        }

        public void Ready(int index)
        {
            // index must be 0 to size-1. Marking an already-set slot still reruns the check, so
            // OnAllReady fires on every Ready call after all slots are set.
            readyArray[index] = true;
            if (System.Array.TrueForAll(readyArray, x => x == true))
            {
                IsReady = true;
                if (OnAllReady != null)
                {
                    OnAllReady();
                }
            }
        }

        /// <summary>
        /// Clears the flags only; OnAllReady stays subscribed.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < readyArray.Length; i++)
            {
                readyArray[i] = false;
            }
            IsReady = false;
        }
    }
}
