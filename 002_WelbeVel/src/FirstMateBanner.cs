/*
 * Shows the current commander's avatar in an image, refreshing whenever the account's commander
 * index changes and hiding the image while there is no current commander.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstMateBanner : MonoBehaviour
{
    public Image FirstMate;

    private void OnEnable()
    {
        Account.Instance.CurrentCommandorIndex.OnChanged += OnFirstMateChanged;

        // The immediate call syncs the image on enable rather than waiting for the next change.
        OnFirstMateChanged();
    }

    private void OnDisable()
    {
        Account.Instance.CurrentCommandorIndex.OnChanged -= OnFirstMateChanged;
    }

    private void OnFirstMateChanged()
    {
        if (Account.Instance.CurrentCommander != null)
        {
            FirstMate.sprite = Account.Instance.CurrentCommander.Avatar;


            FirstMate.enabled = true;
        }
        else
        {
            FirstMate.enabled = false;
        }
    }
}
