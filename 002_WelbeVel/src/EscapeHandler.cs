/*
 * Routes an Escape key press to a single registered callback. Callers register actions under
 * integer priorities, and only the action with the smallest priority number runs. The smallest
 * registered key is cached in lowestIndex, updated on Register and found again by scanning the
 * dictionary on UnRegister.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

public partial class EscapeHandler : Singleton<EscapeHandler> {

    protected override bool _dontDestroyOnLoad { get { return false;  }}

    protected override void Ini()
    {
    }

    private Dictionary<int, System.Action> stack = new Dictionary<int, System.Action>();
    /// <summary>
    /// -1 marks an empty stack, and HandleEscapePress does nothing while it holds that value.
    /// </summary>
    private int lowestIndex = -1;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleEscapePress();
        }
    }

    public void HandleEscapePress()
    {
        if (lowestIndex == -1)
        {
            return;
        }

        stack[lowestIndex]();
    }

    public void Register(int priority, System.Action callback)
    {
        // A second registration under a priority that is already taken is ignored, so the first
        // callback keeps that slot.
        if (stack.ContainsKey(priority))
        {
            return;
        }
        stack.Add(priority, callback);

        if(lowestIndex == -1 || priority < lowestIndex)
        {
            lowestIndex = priority;
        }
    }

    public void UnRegister(int priority, bool ignoreWarning = false)
    {
        if (stack.ContainsKey(priority) == false)
        {
            return;
        }

        stack.Remove(priority);

        if(lowestIndex == priority)
        {
            lowestIndex = -1;
            foreach(KeyValuePair<int, System.Action> item in stack)
            {
                if (lowestIndex == -1 || item.Key < lowestIndex)
                {
                    lowestIndex = item.Key;
                }
            }
        }
    }
}
