/*
 * Registers a click listener on the UIButton on the same object in Awake; each click asks the
 * LoadInScenes singleton to load the matchmaker.
 */
using WelbeVel.UI;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class LoadMatchMaker : MonoBehaviour
{
    protected UIButton _UIButton;

	protected void Awake(){
        _UIButton 	= GetComponent<UIButton>();
        _UIButton.onClick.AddListener(OnClick);
	}

    public void OnClick()
    {
        WelbeVel.Singleton<LoadInScenes>.Instance.LoadMatchMaker();
    }
}
