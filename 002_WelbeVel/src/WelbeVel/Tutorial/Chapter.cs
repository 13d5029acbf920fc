/*
 * Serializable settings for one tutorial step: an identifier, a delay, UI and world helper
 * objects, skippability, an activation event, objects to toggle by name, and a time scale
 * defaulting to 1.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel;
namespace WelbeVel.Tutorial
{
    [Serializable]
    public class Chapter
    {
        public string ID;
        public float Delay;
        public GameObject UIHelper;
        public GameObject WorldHelper;
        public bool Skippable;
        public UnityEvent OnActivate;

        public string[] TurnOffByName;

        public string[] TurnOnByName;

        public float TimeScale = 1f;
    }
}
