/*
 * Opens the more-games screen through the MoreGamesManager singleton whenever the required Button
 * on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.MoreGames
{
	[RequireComponent(typeof (Button))]
	public class MoreGamesUIButton : MonoBehaviour
	{
		protected Button UIButton;

		protected virtual void Awake()
		{
			UIButton = GetComponent<Button>();
			UIButton.onClick.AddListener(OnClick);
		}

		public void OnClick()
		{
			Singleton<MoreGamesManager>.Instance.Show();
		}
	}

}
