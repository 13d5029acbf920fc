using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll list that shows one TElement per entry of its data. Elements are made from Template
/// under the scroll content and kept: a shorter list hides the extra ones, a longer one reuses
/// them before making new ones. One element is selected at a time.
/// </summary>
public abstract class PooledScrollRect<TData, TElement> : MonoBehaviour where TElement : PooledScrollRectElement<TData>
{
    protected TElement Template;
    protected bool initialized;
    protected List<TData> _scrollListData = new List<TData>();
    protected List<TElement> _elements = new List<TElement>();
    protected TElement _selected;

    private ScrollRect _scrollRectField;

    protected virtual ScrollRect _scrollRect
    {
        get
        {
            return _scrollRectField;
        }
        set
        {
            _scrollRectField = value;
        }
    }

    protected virtual void OnEnable()
    {
        Initialize();
    }

    public virtual void Initialize()
    {
        if (initialized) return;
        _scrollRect = GetComponent<ScrollRect>();
        initialized = true;
    }

    /// <summary>
    /// Shows newList (sorted by SortElements). The list object itself is kept, so later changes
    /// to it show on the next call.
    /// </summary>
    public virtual void UpdateElements(List<TData> newList)
    {
        Initialize();

        _scrollListData = newList ?? new List<TData>();
        SortElements();

        Transform parent = _scrollRect != null && _scrollRect.content != null ? (Transform)_scrollRect.content : transform;

        for (int i = 0; i < _scrollListData.Count; i++)
        {
            TElement element;
            if (i < _elements.Count)
            {
                element = _elements[i];
            }
            else
            {
                if (Template == null)
                {
                    Debug.LogError(name + ": no template to create list elements from.");
                    break;
                }
                element = Instantiate(Template, parent);
                element.SetCallback(e => OnSelected((TElement)e), e => OnDeselected((TElement)e));
                _elements.Add(element);
                OnNewElement(element);
            }

            element.gameObject.SetActive(true);
            element.Setup(i, _scrollListData);
        }

        for (int i = _scrollListData.Count; i < _elements.Count; i++)
        {
            _elements[i].Deselect();
            _elements[i].gameObject.SetActive(false);
        }

        OnRefresh();
    }

    /// <summary>
    /// Deselects every element.
    /// </summary>
    public virtual void ResetSelection()
    {
        foreach (TElement element in _elements)
        {
            if (element != null)
                element.Deselect();
        }
        _selected = null;
    }

    protected virtual void OnSelected(TElement element)
    {
        if (_selected != null && _selected != element)
            _selected.Deselect();
        _selected = element;
    }

    protected virtual void OnDeselected(TElement element)
    {
        if (_selected == element)
            _selected = null;
    }

    protected virtual void OnRefresh()
    {
    }

    protected virtual void SortElements()
    {
    }

    /// <summary>
    /// Called once for each element made, after its selection callbacks are set.
    /// </summary>
    protected virtual void OnNewElement(TElement element)
    {
    }
}
