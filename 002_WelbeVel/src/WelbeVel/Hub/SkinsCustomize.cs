/*
 * Lets the player step through and equip the skins unlocked for the ship class of the garage's
 * current ship, in place of the usual buy list. Unlocked ids and unlocked skin groups live in
 * SecurePlayerPrefs, and Load expands each group into its member ids, so owning one skin of a
 * group unlocks the whole group. OnEnable rebuilds _unlockedSkins, with a "Default" entry first,
 * and sets the cursor. Next and Previous preview a skin by writing its id to the ship's save
 * stats, and EquipItem saves it. OnDisable writes back the equipped skin, dropping any preview
 * that was not equipped.
 */
using System.Collections.Generic;
using System.Linq;
using WelbeVel.Garage;
using WelbeVel.UI;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.Serialize;

namespace WelbeVel.Hub
{
	public class SkinsCustomize : BuySelectListPage<Database.Skin>
	{
		public FlagListItem ListItem;

		/// <summary>
		/// Skin groups the player owns; Load adds every skin of each group to the unlocked ids.
		/// </summary>
		protected List<SkinType> _unLockedGroups = new List<SkinType>();
		/// <summary>
		/// Rebuilt for each ship: "Default" at position 0, then owned skins of that ship's class.
		/// </summary>
		protected List<Database.Skin> _unlockedSkins = new List<Database.Skin>();
		protected string item = string.Empty;

		protected SkinsTab _skinsTab;

		public GarageMenu GarageMenu;

		public UIButton NextButton;
		public UIButton PreviousButton;
		public UIButton EquipButton;
		public GameObject NoItems;
		public GameObject NoSkins;

		/// <summary>
		/// Cursor into _unlockedSkins for the skin being previewed.
		/// </summary>
		protected int index;

		// * index of the equipped skin in the unlocked skin list
		protected int equippedItem;

		protected override BuySelectListItem ListItemPrefab { get { return ListItem; } }
		protected override List<Database.Skin> ShopList { get { return Database.Instance.Skins; } }
		public override string SaveID { get { return "SkinUnlocks"; } }


		protected override void Init()
		{
			Load();
			base.Init();

			// After loading, "Default" is always among the unlocked ids.
			if (!_unLockedItem.Contains("Default")) _unLockedItem.Add("Default");
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (NextButton != null) NextButton.onClick.AddListener(ShowNextItem);
			if (PreviousButton != null) PreviousButton.onClick.AddListener(ShowPreviousItem);
			if (EquipButton != null) EquipButton.onClick.AddListener(EquipItem);

			if (GarageMenu == null) GarageMenu = ItemSelect<GaragePlayer>.GetInstance("Shop") as GarageMenu;

			if (GarageMenu == null || GarageMenu.CurrentItem == null) return;

			// Reads the saved lists again on each enable, so unlocks saved since Init are picked
			// up.
			Load();
			SetUnlockedSkinList();
			equippedItem = GetIndex();

			if (equippedItem >= 0) index = equippedItem;
			
			// "Default" always takes one entry, so the arrows show only when at least one real
			// skin is owned; a Count of 1 hides both.
			bool skinsAvailable = _unlockedSkins.Count > 1;

			if (PreviousButton != null) PreviousButton.gameObject.SetActive(skinsAvailable);
			if (NextButton != null) NextButton.gameObject.SetActive(skinsAvailable);
			
			// * make sure there are skins available for a given ship class, and then hide / show the message explaining that its not available.
			var anySkinAvailableForThisShip = Database.Instance.Skins.Find(a => a.ShipClass == GarageMenu.CurrentItem.PlayerShipData.ShipClass) != null;

			// NoItems means this ship class has skins but none are owned; NoSkins means none exist
			// for the class.
			if (NoItems != null) NoItems.SetActive(!skinsAvailable && anySkinAvailableForThisShip);
			if (NoSkins != null) NoSkins.SetActive(!anySkinAvailableForThisShip);
		

			GarageMenu.OnItemChanged += OnItemChanged;
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			if (NextButton != null) NextButton.onClick.RemoveListener(ShowNextItem);
			if (PreviousButton != null) PreviousButton.onClick.RemoveListener(ShowPreviousItem);
			if (EquipButton != null) EquipButton.onClick.RemoveListener(EquipItem);
			if (GarageMenu != null && GarageMenu.CurrentItem != null && _unlockedSkins != null && _unlockedSkins.Count > 0 && equippedItem != -1)
			{
				// Reverts any preview to the last equipped skin.
				SetID(_unlockedSkins[equippedItem].ID);
			}

			if (GarageMenu != null) GarageMenu.OnItemChanged -= OnItemChanged;
		}

		protected void OnItemChanged()
		{
			SetUnlockedSkinList();
			// A ship switch rebuilds the list for the new class and moves the cursor to that
			// ship's saved skin.
			equippedItem = GetIndex();
			index = equippedItem;
		}

		protected override void MenuUpdate()
		{
			// The base rebuild runs only when the menu has a SkinsTab.
			_skinsTab = MenuData.GetMenuTab<SkinsTab>();
			// * dont want to change scale if the tab isnt active,
			// * the content changes might cause a crash
			if (_skinsTab != null)
				base.MenuUpdate();
		}

		void ShowNextItem()
		{
			index++;
			// Wraps around: with 3 entries, index 2 moves to 0.
			if (index >= _unlockedSkins.Count) index = 0;
			SetID(_unlockedSkins[index].ID);
			GarageMenu.CurrentItem.ShipStatsChanged();
			// Equip is offered only while the preview differs from the equipped skin.
			EquipButton.gameObject.SetActive(index != equippedItem);
		}

		void ShowPreviousItem()
		{
			index--;
			if (index < 0) index = _unlockedSkins.Count - 1;
			SetID(_unlockedSkins[index].ID);
			GarageMenu.CurrentItem.ShipStatsChanged();
			EquipButton.gameObject.SetActive(index != equippedItem);
		}

		void EquipItem()
		{
			SetID(_unlockedSkins[index].ID);
			// Saves the ship's stats with the new SkinId; updating equippedItem stops OnDisable
			// from reverting it.
			GarageMenu.CurrentItem.Save();
			equippedItem = index;
			EquipButton.gameObject.SetActive(false);
			AnalyticsEvent(item);
		}

		protected virtual void AnalyticsEvent(string eventID)
		{
			AnalyticsManager.CreateEvent("Set Skins/Skin Customization", eventID);
		}

		protected virtual void SetID(string ID)
		{
			GarageMenu.CurrentItem.ShipSaveStats.SkinId = ID;
		}

		protected virtual int GetIndex()
		{
			// An unknown id gives -1, which Max clamps to 0, the "Default" entry.
			int index = _unlockedSkins.IndexOf(_unlockedSkins.Find((x) => x.ID == GarageMenu.CurrentItem.ShipSaveStats.SkinId));
			return Mathf.Max(index, 0);
		}

		void SetUnlockedSkinList()
		{
			_unlockedSkins.Clear();
			var skins = _unLockedItem.Count;

			// A bare Skin with only ID "Default" heads the list, so the default look is always
			// selectable.
			Database.Skin unlockedSkin = new Database.Skin {ID = "Default"};
			_unlockedSkins.Add(unlockedSkin);

			for (int i = 0; i < skins; i++)
			{
				// Skipped because the placeholder already stands for "Default".
				if (_unLockedItem[i] == "Default")
				{
					continue;
				}

				unlockedSkin = Database.Instance.GetSkin(_unLockedItem[i]);
				// Unknown ids and skins for other ship classes are left out.
				if (unlockedSkin != null && GarageMenu.CurrentItem.PlayerShipData.ShipClass == unlockedSkin.ShipClass)
				{
					_unlockedSkins.Add(unlockedSkin);
				}
			}
		}

		// * we dont use BuySelectListPage here,
		// * id rather have all skins at the same place
		protected override BuySelectListItem GetListItem(int index, int shopListindex)
		{
			// Returning null here, together with the empty SetListdata, means the base page fills
			// no list entries.
			return null;
		}

		protected override void SetListdata(BuySelectListItem ListItem, Database.Skin ShopItem, int index)
		{
		}

		protected override void Load()
		{
			// When deserialization yields null, empty lists are used instead.
			_unLockedItem = SerializeToString.XmlDeserializeFromString<List<string>>(SecurePlayerPrefs.GetString(SaveID, string.Empty)) ?? new List<string>();
			_unLockedGroups = SerializeToString.XmlDeserializeFromString<List<SkinType>>(SecurePlayerPrefs.GetString(SaveID + "Groups", string.Empty)) ?? new List<SkinType>();

			foreach (var id in _unLockedItem)
			{
				var skin = Database.Instance.GetSkin(id);
				
				// Owning any skin with a SkinType unlocks its whole group.
				if (skin != null && skin.SkinType != SkinType.None)
				{
					_unLockedGroups.Add(skin.SkinType);
				}
			}

			_unLockedGroups = _unLockedGroups.Distinct().ToList();
			foreach (var group in _unLockedGroups)
			{
				// Each group adds all its member ids; owning one skin of a three-skin group
				// unlocks all three.
				_unLockedItem.AddRange(Database.Instance.GetSkinGroup(group).Select(a => a.ID));
			}

			// Removes duplicates from the group expansion, and saves at once so storage holds the
			// expanded set.
			_unLockedItem = _unLockedItem.Distinct().ToList();
			Save();
		}

		protected override void Save()
		{
			SecurePlayerPrefs.SetString(SaveID, SerializeToString.XmlSerializeToString(_unLockedItem));
			SecurePlayerPrefs.SetString(SaveID + "Groups", SerializeToString.XmlSerializeToString(_unLockedGroups));
		}

		protected override bool NullCheck()
		{
			// Only ShopList is checked.
			if (ShopList == null) return true;
			return false;
		}
	}
}
