/*
 * Asks IAPManager to log product receipts each time the UIButton on the same object is clicked.
 */
using UnityEngine;
using WelbeVel.IAP;

public class LogReceipts : MonoBehaviour {

    void Awake()
    {
        GetComponent<WelbeVel.UI.UIButton>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        IAPManager.Instance.LogProductReceipts();
    }
}
