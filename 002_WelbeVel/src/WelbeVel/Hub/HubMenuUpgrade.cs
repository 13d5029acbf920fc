using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The building's upgrade page. ShopMenuUI shows it and hands it the building's data; the
    /// pages and addons below it read that data through PageBase. It shows what the next level's
    /// ShopUpgrade takes (its description, the goods from the warehouse and the treasures to have
    /// found); the upgrade button takes the goods and starts the build.
    /// </summary>
    public class HubMenuUpgrade : PageBase
    {
        public Text DescriptionText;

        [Header("Goods first, then treasures")]
        public HubResourceItem[] Requirements = new HubResourceItem[0];

        public UIButton UpgradeButton;

        protected override void Awake()
        {
            base.Awake();

            if (UpgradeButton != null)
                UpgradeButton.onClick.AddListener(Upgrade);
        }

        /// <summary>
        /// What the next level takes; null at the top level.
        /// </summary>
        protected ShopUpgrade NextUpgrade
        {
            get
            {
                int level = MenuData.GetLevel() + 1;
                return level < MenuData.ShopUpgrades.Length ? MenuData.ShopUpgrades[level] : null;
            }
        }

        protected override void MenuUpdate()
        {
            if (MenuData == null)
                return;

            ShopUpgrade upgrade = NextUpgrade;
            if (DescriptionText != null)
                DescriptionText.text = upgrade != null ? ScriptLocalization.Get(upgrade.UpgradeDescription) : string.Empty;

            // While the build runs its goods are already taken: each row shows as met.
            bool building = MenuData.UpgradeActive();
            int row = 0;
            if (upgrade != null)
            {
                foreach (InventoryItem item in upgrade.UpgradeItems)
                {
                    if (row >= Requirements.Length)
                        break;

                    HubResourceItem resource = Requirements[row++];
                    resource.gameObject.SetActive(true);
                    resource.SetGoodsIcon(item.Type);
                    if (building)
                        resource.SetUpdating((int)item.Amount);
                    else
                        resource.SetAmount(Account.Instance.GetItemCount(InventoryType.HubInventory, item.Type), (int)item.Amount);
                }

                foreach (TreasureID treasure in upgrade.TreasureRequirements ?? new TreasureID[0])
                {
                    if (row >= Requirements.Length)
                        break;

                    HubResourceItem resource = Requirements[row++];
                    resource.gameObject.SetActive(true);
                    resource.SetGoodsIcon(treasure, Account.Instance.CollectedTreasures.Property.Contains(treasure));
                }
            }

            for (; row < Requirements.Length; row++)
                Requirements[row].gameObject.SetActive(false);

            if (UpgradeButton != null)
                UpgradeButton.Interactable = CanUpgrade();
        }

        /// <summary>
        /// True when there is a next level, no build is running, the warehouse holds the goods it
        /// takes and its treasures have been found.
        /// </summary>
        public bool CanUpgrade()
        {
            ShopUpgrade upgrade = MenuData != null ? NextUpgrade : null;
            if (upgrade == null || MenuData.UpgradeActive())
                return false;

            Account account = Account.Instance;
            foreach (InventoryItem item in upgrade.UpgradeItems)
            {
                if (account.GetItemCount(InventoryType.HubInventory, item.Type) < item.Amount)
                    return false;
            }

            foreach (TreasureID treasure in upgrade.TreasureRequirements ?? new TreasureID[0])
            {
                if (!account.CollectedTreasures.Property.Contains(treasure))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The upgrade button: takes the goods from the warehouse and starts the build. Without
        /// what it takes, nothing happens.
        /// </summary>
        public void Upgrade()
        {
            if (!CanUpgrade())
                return;

            foreach (InventoryItem item in NextUpgrade.UpgradeItems)
                Account.Instance.RemoveInventoryItem(InventoryType.HubInventory, item);

            Account.Instance.Save();
            MenuData.UpgradeShop();
        }
    }
}
