/*
 * Base for components that step through a counted set of items and tell a preview object which
 * index to select or deselect. Subclasses supply the count through GetItemCount, which Awake reads
 * once; Awake also hooks the next and previous buttons and records the focus point's pose for
 * ResetFocus. Stepping goes through ShowItem, and clampItemSelect decides whether stepping stops
 * or wraps at the ends.
 */
using System;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.NetworkHub
{
	public abstract class ItemSelect<T> : MonoBehaviour where T : MonoBehaviour, IGarageItem 
	{
		public virtual int CurrentItemIndex
		{
			get => _currentItemIndex;
			set
			{
				// With five items, a value of 9 shows item 4; Max keeps the upper bound at 0 when
				// there are no items.
				ShowItem(Mathf.Clamp(value, 0, Mathf.Max(_itemCount - 1, 0)));
				_currentItemIndex = value;
			}
		}
		
		private int _itemCount;
		
		public T PreviewItem; 
		public Action OnItemChanged;
		
		[Header("Item Select Buttons")]
		public bool clampItemSelect;
		public UIButton NextButton, PreviousButton;
		public Transform ItemParent;
		
		[Header("Camera")]
		public Transform FocusPoint;
		public bool ResetFocusPoint = true;


		protected Quaternion FocusPointRotation;
		protected Vector3 FocusPointPosition;
		protected int _currentSelectedIndex = -1;
		protected int _currentItemIndex = -1;
		

		protected virtual void Awake()
		{
			// Read only here, so the count used for stepping is fixed after Awake.
			_itemCount = GetItemCount();
			
			if (FocusPoint != null)
			{
				FocusPointRotation = FocusPoint.transform.rotation;
				FocusPointPosition = FocusPoint.transform.position;
			}

			if (NextButton != null)
			{
				NextButton.onClick.AddListener(ShowNextItem);
			}
			if (PreviousButton != null)
			{
				PreviousButton.onClick.AddListener(ShowPreviousItem);
			}
		}
		
		protected virtual void OnDestroy()
		{
		}
		
		protected virtual void OnEnable()
		{
			_currentSelectedIndex = _currentItemIndex;
			SelectItem(_currentItemIndex);
		}

		protected virtual void ShowItem(int index)
		{
			// -1 means nothing is shown yet, so there is no earlier item to deselect.
			if (_currentItemIndex != -1)
			{
				PreviewItem.OnDeselect(_currentItemIndex);
			}
			
			_currentItemIndex = index;
			PreviewItem.OnSelect(index);
		}

		protected virtual void SelectItem(int index)
		{
			// Rejects the initial -1 that OnEnable passes before any item has been chosen.
			if (index < 0 || index >= _itemCount)
			{
				return;
			}
			
			PreviewItem.OnSelect(index);
			_currentSelectedIndex = _currentItemIndex = index;
		}
		
		public virtual void ShowNextItem()
		{
			if (clampItemSelect)
			{
				if (_currentItemIndex + 1 < _itemCount)
				{
					ShowItem(_currentItemIndex + 1);
				}
			}
			else
			{
				// Wraps around: with five items, next from 4 goes to 0, and previous from 0 goes
				// to 4.
				ShowItem((int) Mathf.Repeat(_currentItemIndex + 1, _itemCount));
			}
		}
		
		public virtual void ShowPreviousItem()
		{
			if (clampItemSelect)
			{
				if (_currentItemIndex - 1 >= 0)
				{
					ShowItem(_currentItemIndex - 1);
				}
			}
			else
			{
				ShowItem((int) Mathf.Repeat(_currentItemIndex - 1, _itemCount));
			}
		}
		
		public virtual void ResetFocus()
		{
			if (FocusPoint != null)
			{
				FocusPoint.transform.rotation = FocusPointRotation;
				FocusPoint.transform.position = FocusPointPosition;
			}
		}
		
		protected virtual int GetItemCount()
		{
			return 0;
		}
	}
}
