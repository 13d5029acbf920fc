/*
 * Shows popups one at a time. RequestPopup runs a callback at once when nothing is open, and
 * otherwise queues it unless an entry with the same ID is already waiting. ClosePopup either hands
 * over to the next queued callback after a one-second delay or, with an empty queue, marks nothing
 * as open. A scene load wipes all of this state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PopupHandler : WelbeVel.Singleton<PopupHandler>
{
	public class Popup
	{
		public string ID;

		public Action Callback;

		public Popup(string _id, Action _callback)
		{
			ID = _id;
			Callback = _callback;
		}
	}
	
	List<Popup> stack;

    private bool isOpen;

    /// <summary>
    /// Kept equal to stack.Count: each add increments it and each removal decrements it.
    /// </summary>
    private int count;

    private Popup curPopup;

    protected override void Ini()
    {
        stack = new List<Popup>();

        EventManager.OnLoadScene += EventManager_OnLoadScene;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.OnLoadScene -= EventManager_OnLoadScene;
    }

    void EventManager_OnLoadScene()
    {
        stack.Clear();
        isOpen = false;
        count = 0;
        curPopup = null;
    }

    public void RequestPopup(string id, Action callback)
    {
        if (!isOpen)
        {
            // Entries still queued while nothing is open are dropped, so the new popup starts with
            // an empty queue.
            if(count > 0)
                stack.Clear();

            callback();
            
            isOpen = true;
            curPopup = new Popup(id, callback);
        }
        else
        {
            //Check if exists allready, if not, add
            if (stack.Find(x => x.ID == id) == null)
            {
                Popup popup = new Popup(id, callback);
                stack.Add(popup);
                count++;
            }
        }
    }

    public void ClosePopup(string id)
    {
		if(!isOpen) 
		{
			Debug.LogError("Wanting to close " + id + ", but popup was never open to begin with");
		}

        // With a queue, the id argument is not checked and isOpen stays true; the next popup
        // simply replaces the current one.
        if (count > 0)
        {
            // Entries without a callback are discarded. The first one that has a callback is shown
            // after a 1-second delay and is taken off the list.
            while (count > 0)
            {
                Popup popup = stack[0];

                if (popup.Callback != null)
                {
                    stack.RemoveAt(0);
                    count--;
                    DOVirtual.DelayedCall(1, () => popup.Callback());

                    curPopup = popup;
                    break;
                }

                stack.RemoveAt(0);
                count--;
            }
        }
        else
        {
            if (curPopup.ID == id)
            {
                curPopup = null;
                isOpen = false;
            }
			else 
			{
				Debug.LogError("Wanting to close " + id + ", but the current popup is: " + curPopup.ID);
			}
        }
    }


}
