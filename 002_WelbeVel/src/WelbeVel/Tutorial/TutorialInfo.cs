/*
 * Serializable settings for one tutorial step: ids, its UI holder, open, disable and close events,
 * runtime menu state and a time scale defaulting to 1.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.Tutorial
{
  [Serializable]
  public class TutorialInfo
  {
    public string Id;
    public string Name;
    public RectTransform Holder;
    [Space]
    public UnityEvent MenuOpen;
    public UnityEvent MenuDisable;
    public UnityEvent MenuClosed;

    public MenuState MenuState { get; set; }
		public float TimeScale = 1f;
  }
}
