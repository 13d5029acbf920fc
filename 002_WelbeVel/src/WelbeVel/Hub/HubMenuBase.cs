using WelbeVel.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A shop page opened inside ShopMenuUI. Its upgrade button shows the building's upgrade page.
    /// </summary>
    public class HubMenuBase : PageBase
    {
        public UIButton UpgradeBtn;

        public ShopMenuUI ShopMenuUI { get; set; }

        protected override void Awake()
        {
            base.Awake();

            if (UpgradeBtn != null)
                UpgradeBtn.onClick.AddListener(OnUpgradeClicked);
        }

        protected virtual void OnUpgradeClicked()
        {
            if (ShopMenuUI != null)
                ShopMenuUI.SetUpgradePageActive(true);
        }
    }
}
