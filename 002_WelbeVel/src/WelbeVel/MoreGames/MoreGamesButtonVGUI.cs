/*
 * Wires the UIButton on the same object so that a click shows the MoreGamesManager singleton. The
 * listener is added in Awake, and OnDestroy removes all of the button's listeners, not only this
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.MoreGames
{
    [RequireComponent(typeof(UIButton))]
    public class MoreGamesButtonVGUI : MonoBehaviour
    {
        protected WelbeVel.UI.UIButton UIButton;

        protected virtual void Awake()
        {
            UIButton = GetComponent<WelbeVel.UI.UIButton>();
            UIButton.onClick.AddListener(OnClick);
        }

        protected virtual void OnDestroy()
        {
            UIButton.onClick.RemoveAllListeners();
        }

        public void OnClick()
        {
            Singleton<WelbeVel.MoreGames.MoreGamesManager>.Instance.Show();
        }
    }
}
