/*
 * Quits the multiplayer game through the network handler singleton when the UIButton on this
 * GameObject is clicked.
 */
using DaldeRio.Networking;
using UnityEngine;
using WelbeVel;
using WelbeVel.UI;

public class QuitMultiplayerGame : MonoBehaviour {

    private UIButton button;
    
    private void Awake()
    {
        button = GetComponent<UIButton>();
        button.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        Singleton<NetworkGameHandler>.Instance.Quit();
    }
}
