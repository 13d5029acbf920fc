using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The hub's Set Sail button: a click loads the mission map.
    /// </summary>
    [RequireComponent(typeof(UIButton))]
    public class LoadMissionMap : MonoBehaviour
    {
        protected UIButton _button;

        protected virtual void Awake()
        {
            _button = base.GetComponent<UIButton>();
            _button.onClick.AddListener(OnClick);
        }

        protected virtual void OnClick()
        {
            Singleton<LoadInScenes>.Instance.LoadMissionMap();
        }
    }
}
