using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Hub page listing ShopList as rows made from ListItemPrefab under Content. The ids the
    /// player owns are kept in _unLockedItem and saved under SaveID. Subclasses fill each row in
    /// SetListdata and handle its buy, select and level-required clicks.
    /// </summary>
    public abstract class BuySelectListPage<T> : PageBase
    {
        public Transform Content;

        protected List<string> _unLockedItem = new List<string>();
        protected List<BuySelectListItem> _listItem = new List<BuySelectListItem>();

        protected abstract BuySelectListItem ListItemPrefab { get; }
        protected abstract List<T> ShopList { get; }
        public abstract string SaveID { get; }

        protected override void MenuUpdate()
        {
            UpdateList();
        }

        /// <summary>
        /// Refills every row from ShopList; rows left over from a longer list are hidden.
        /// </summary>
        protected virtual void UpdateList()
        {
            if (NullCheck())
                return;

            List<T> shopList = ShopList;
            int count = shopList.Count;
            for (int i = 0; i < count; i++)
            {
                BuySelectListItem listItem = GetListItem(i, i);
                if (listItem == null) continue;

                listItem.gameObject.SetActive(true);
                SetListdata(listItem, shopList[i], i);
            }

            for (int i = count; i < _listItem.Count; i++)
            {
                if (_listItem[i] != null)
                    _listItem[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The row at index, made on first use. Its clicks report shopListindex.
        /// </summary>
        protected virtual BuySelectListItem GetListItem(int index, int shopListindex)
        {
            if (index < _listItem.Count && _listItem[index] != null)
                return _listItem[index];

            BuySelectListItem listItem = Instantiate(ListItemPrefab, Content != null ? Content : transform);
            listItem.transform.localScale = Vector3.one;
            listItem.OnBuyClicked = item => OnClickBuy(shopListindex, item);
            listItem.OnSelectClicked = item => OnClickSelect(shopListindex, item);
            listItem.OnLevelRequiredClicked = item => OnLevelRequired(shopListindex, item);

            while (_listItem.Count <= index)
                _listItem.Add(null);
            _listItem[index] = listItem;

            return listItem;
        }

        protected virtual void SetListdata(BuySelectListItem ListItem, T ShopItem, int index)
        {
        }

        protected virtual void OnClickSelect(int index, BuySelectListItem listItem)
        {
        }

        protected virtual void OnClickBuy(int index, BuySelectListItem listItem)
        {
        }

        protected virtual void OnLevelRequired(int index, BuySelectListItem listItem)
        {
        }

        /// <summary>
        /// True when there is nothing to list or nothing to list it with.
        /// </summary>
        protected virtual bool NullCheck()
        {
            return ShopList == null || ListItemPrefab == null;
        }

        protected virtual void Load()
        {
            _unLockedItem = SerializeToString.XmlDeserializeFromString<List<string>>(SecurePlayerPrefs.GetString(SaveID, string.Empty)) ?? new List<string>();
        }

        protected virtual void Save()
        {
            SecurePlayerPrefs.SetString(SaveID, SerializeToString.XmlSerializeToString(_unLockedItem));
        }
    }
}
