/*
 * On Start, clones the UI element named UIName, looked up through GUIInputController, under this
 * object at the element's world position, then turns off raycast targeting on every graphic in the
 * copy so it catches no pointer raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCloneUIElement : MonoBehaviour
{
    public string UIName;

    // Use this for initialization
    void Start()
    {
        Transform element = GUIInputController.Instance.FindByName(UIName);
        Transform clonedElem = Instantiate(element, transform);

        clonedElem.position = element.position;
        DisableRaycastTarget(clonedElem);
    }

    public void DisableRaycastTarget(Transform trans)
    {
        if(trans == null)
        {
            return;
        }

        Graphic graphic = trans.GetComponent<Graphic>();
        if(graphic != null)
        {
            graphic.raycastTarget = false;
        }

        // Each child is cleared here and again at the top of its own recursive call, so every
        // descendant is reached.
        foreach(Transform t in trans)
        {
            Graphic tGraphic = t.GetComponent<Graphic>();
                if(tGraphic != null)
                {
                    tGraphic.raycastTarget = false;
                }
            DisableRaycastTarget(t);
        }
    }
}
