/*
 * Resets the time scale to normal and asks the scene loader to open the menu whenever the attached
 * UIButton is clicked.
 */
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
	[RequireComponent(typeof(UIButton))]
	public class LoadHubButton : MonoBehaviour
	{
		protected UIButton _button;
		
		protected virtual void Awake()
		{
			_button = base.GetComponent<UIButton>();
			_button.onClick.AddListener(OnClick);
		}
		
		protected virtual void OnClick()
		{
			Time.timeScale = 1f;

			Singleton<LoadInScenes>.Instance.LoadMenu();
		}
	}
}
