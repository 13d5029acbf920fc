/*
 * Hooks a UIButton's click to IAPManager.RestorePurchases, using the UIButton on the same object
 * when none is assigned. Start then deactivates the object whenever DisableIfNotIOS is set.
 */
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.IAP
{
    public class IAPButtonRestorePurchases : MonoBehaviour
    {
		public UIButton Button;
		public BoolEvent DisableEventIOS;
		public bool DisableIfNotIOS = true;
		
		protected virtual void Start()
		{
			if (this.Button == null)
            {
				this.Button = GetComponent<UIButton>();
            }

			if (this.Button != null)
            {
				this.Button.onClick.AddListener(new UnityEngine.Events.UnityAction(OnPointerClick));
			}

			if (DisableIfNotIOS)
			{
				gameObject.SetActive(false);
			}
		}

		public void OnPointerClick()
		{
			Singleton<IAPManager>.Instance.RestorePurchases();
		}
	}

	[System.Serializable]
	public class BoolEvent : UnityEngine.Events.UnityEvent<bool>
	{
	}
}
