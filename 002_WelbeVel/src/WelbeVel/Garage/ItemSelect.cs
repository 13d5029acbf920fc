using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Garage
{
    /// <summary>
    /// Browses Items one at a time: the shown item is active and told it is selected, the
    /// others are hidden. Each browser registers under Id, so pages elsewhere reach it with
    /// GetInstance(Id) (the garage registers as "Shop").
    /// </summary>
    public abstract class ItemSelect<T> : MonoBehaviour where T : Component
    {
        protected static Dictionary<string, ItemSelect<T>> _instances = new Dictionary<string, ItemSelect<T>>();

        public string Id = "Shop";

        public List<T> Items = new List<T>();

        [Header("Item Select Buttons")]
        public UIButton NextButton;
        public UIButton PreviousButton;

        /// <summary>
        /// Raised after the shown item changes.
        /// </summary>
        public Action OnItemChanged;

        public int CurrentItemIndex { get; protected set; } = -1;

        public T CurrentItem
        {
            get
            {
                return CurrentItemIndex >= 0 && CurrentItemIndex < Items.Count ? Items[CurrentItemIndex] : null;
            }
        }

        /// <summary>
        /// The browser registered under id, or null.
        /// </summary>
        public static ItemSelect<T> GetInstance(string id)
        {
            ItemSelect<T> instance;
            if (_instances.TryGetValue(id, out instance) && instance != null)
                return instance;
            return null;
        }

        protected virtual void Awake()
        {
            _instances[Id] = this;

            if (NextButton != null)
                NextButton.onClick.AddListener(ShowNextItem);
            if (PreviousButton != null)
                PreviousButton.onClick.AddListener(ShowPreviousItem);
        }

        protected virtual void OnDestroy()
        {
            ItemSelect<T> instance;
            if (_instances.TryGetValue(Id, out instance) && instance == this)
                _instances.Remove(Id);
        }

        /// <summary>
        /// Hides the shown item and shows the one at index. An index outside Items is ignored.
        /// </summary>
        public virtual void ShowItem(int index)
        {
            if (index < 0 || index >= Items.Count)
                return;

            T previous = CurrentItem;
            if (previous != null && index != CurrentItemIndex)
            {
                IGarageItem previousItem = previous as IGarageItem;
                if (previousItem != null)
                    previousItem.OnDeselect();
                previous.gameObject.SetActive(false);
            }

            CurrentItemIndex = index;
            T item = Items[index];
            item.gameObject.SetActive(true);
            IGarageItem garageItem = item as IGarageItem;
            if (garageItem != null)
                garageItem.OnSelect(true, index);

            if (OnItemChanged != null)
                OnItemChanged();
        }

        /// <summary>
        /// Wraps around and passes over items ShouldSkip leaves out.
        /// </summary>
        public virtual void ShowNextItem()
        {
            Step(1);
        }

        public virtual void ShowPreviousItem()
        {
            Step(-1);
        }

        protected void Step(int direction)
        {
            int count = Items.Count;
            if (count == 0)
                return;

            int index = CurrentItemIndex;
            for (int i = 0; i < count; i++)
            {
                index = (int)Mathf.Repeat(index + direction, count);
                if (!ShouldSkip(index))
                {
                    ShowItem(index);
                    return;
                }
            }
        }

        protected virtual bool ShouldSkip(int index)
        {
            return false;
        }
    }
}
