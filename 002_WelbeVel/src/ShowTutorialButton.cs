using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The button that shows a screen's tutorial again. A screen with its own tutorial hands it the
/// action to run and shows it; null and false hide it again when the screen is left.
/// </summary>
public class ShowTutorialButton : MonoBehaviour, IPointerClickHandler
{
    private static readonly List<ShowTutorialButton> buttons = new List<ShowTutorialButton>();
    private static Action customTutorial;
    private static bool shown;

    public static void CustomTutorialOverride(Action tutorial, bool show)
    {
        customTutorial = tutorial;
        shown = show;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].gameObject.SetActive(show);
        }
    }

    protected virtual void Awake()
    {
        buttons.Add(this);
        gameObject.SetActive(shown);
    }

    protected virtual void OnDestroy()
    {
        buttons.Remove(this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (customTutorial != null)
        {
            customTutorial();
        }
    }
}
