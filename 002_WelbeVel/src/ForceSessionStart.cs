/*
 * Connects the real-time session when the UIButton on this same GameObject is clicked.
 */
using UnityEngine;
using WelbeVel.UI;

public class ForceSessionStart : MonoBehaviour
{
    void Start()
    {
        GetComponent<UIButton>().onClick.AddListener(OnClick);
    }
	
    void OnClick()
    {
        Debug.Log("Force Start");
        GameSparksRTUnity.Instance.Connect();
    }
}
