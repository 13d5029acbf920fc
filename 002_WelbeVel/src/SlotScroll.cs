/*
 * Shows a list of T items in a ScrollRect while keeping only enough slot objects for the viewport
 * plus one, reassigning them to other items as the view scrolls. The content is sized to item
 * count times slot size. A spacer element before the slots takes up the space of the items
 * scrolled past, so the slots sit where their items belong. Each scroll change reaches
 * ScrollMoved, which finds the first shown item, rebuilds slots or moves one slot between the
 * ends, then re-seats the keys on each slot. OnEnable builds slots and may play an opening slide;
 * OnDisable saves the position and drops the listener.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.UI.SK;
using static ScrollRectExtensions;

[RequireComponent(typeof(ScrollRect))]
public class SlotScroll<T> : MonoBehaviour
{
    public List<KeyDrag<T>> ActiveKeys = new List<KeyDrag<T>>();
    public List<KeyDrag<T>> InactiveKeys = new List<KeyDrag<T>>();

    private List<SlotDrag<T>> _activeSlots = new List<SlotDrag<T>>();
    /// <summary>
    /// Item index shown by the first slot at the last layout. It is -1 until slots are first laid
    /// out, which also turns off the one-step limit in ScrollMoved.
    /// </summary>
    private int _lastCulledAbove = -1;

    /// <summary>
    /// Viewport length divided by ScrollSlotSize, rounded up; -1 until Init measures it, and it is
    /// not measured again afterwards.
    /// </summary>
    protected int numSlotsVisibleInScrollArea = -1;

    private ScrollRect sr;
    private LayoutElement _spacer;
    private bool initialized;
    private float normalizedScroll = 1;
    private float scrollAreaSize;
    /// <summary>
    /// Slots wanted at once: the visible count plus one, so the view is still filled when it sits
    /// between two slots. RefreshElements caps it at the item count.
    /// </summary>
    private int requiredSlotsInList;

    public float ScrollSlotSize = -1;
    public float ScrollKeySize = -1;

    public int minimumSlots = 3;

    public List<T> scrollItemList = new List<T>();

    public bool PlayerCanSwitchScrollKeys;
    public bool PlayerCanRelocateScrollKeys;

    public UIDraggable KeyDrag;
    public UIDroppable SlotDrag;

    public Transform KeyParent;

    private IEnumerator movingScroll;
    public bool InitialSlide = true;
    public int SlideSlotAmount = 5;

    public virtual SlotDrag<T> GetSlotPrefab()
    {
        return SlotDrag as SlotDrag<T>;
    }

    public virtual KeyDrag<T> GetKeyPrefab()
    {
        return KeyDrag as KeyDrag<T>;
    }

    [SerializeField]
    public List<T> _scrollItemList
    {
        get
        {
            return scrollItemList;
        }
        set
        {

        }
    }

    protected int _itemCount
    {
        get
        {
            return _scrollItemList.Count;
        }
    }

    protected ScrollRect _scrollRect
    {
        get
        {
            if (sr == null)
                Initialize();
            return sr;
        }
        set
        {
            sr = value;
        }
    }

    public List<SlotDrag<T>> ActiveSlots
    {
        get
        {
            return _activeSlots;
        }
    }

    public virtual void OnEnable()
    {
        Initialize();

        if (InitialSlide)
        {
            float startPoint = 0;
            // Example: 20 items and SlideSlotAmount 5 start at 15 / 20 = 0.75 and ease to 1 over
            // one second; lists of 5 or fewer items start at 0.
            if (_itemCount > SlideSlotAmount)
            {
                startPoint = _itemCount - SlideSlotAmount;
                startPoint /= _itemCount;
            }
            // InitialSlide is cleared by the callback only when the slide completes, so a slide
            // stopped early by StopAutomaticMovement plays again on the next enable.
            movingScroll = _scrollRect.ScrollTo(1, 1, startPoint, CompletedAutomaticMove);
            StartCoroutine(movingScroll);
        }
        else
            _scrollRect.ScrollTo(normalizedScroll);

    }

    protected virtual void OnDisable()
    {
        normalizedScroll = _scrollRect.vertical ? _scrollRect.verticalNormalizedPosition : _scrollRect.horizontalNormalizedPosition;
        // Removing the listener and clearing initialized lets the next OnEnable run Initialize
        // again without adding the listener twice.
        _scrollRect.onValueChanged.RemoveListener(ScrollMoved);

        initialized = false;
    }

    public void CompletedAutomaticMove()
    {
        InitialSlide = false;
    }

    public void StopMovement()
    {
        _scrollRect.velocity = Vector2.zero;
    }

    public void StopAutomaticMovement()
    {
        if (movingScroll != null)
            StopCoroutine(movingScroll);
    }

    public virtual void Initialize()
    {
        if (initialized)
            return;

        _scrollRect = GetComponent<ScrollRect>();

        // The spacer is kept across disables, so it is spawned on the first call, before any slot
        // exists, which places it ahead of the slots in the content.
        if (_spacer == null)
            _spacer = SpawnSpacer();

        _scrollRect.onValueChanged.AddListener(ScrollMoved);

        UpdateElements(_scrollItemList);
        initialized = true;
    }

    public void UpdateElements(List<T> newList)
    {
        _scrollItemList = newList;

        // The caller's list itself grows: with minimumSlots 3, a one-item list gains two
        // default(T) entries, which get slots like real items.
        if (newList.Count < minimumSlots)
        {
            int newSlots = minimumSlots - newList.Count;
            for(int i = 0; i < newSlots; ++i)
            {
                newList.Add(default(T));
            }
        }

        RefreshElements();
    }

    private void Init()
    {
        // Example: a 500-unit viewport with 120-unit slots gives Mathf.CeilToInt(4.17) = 5 visible
        // slots and 6 required.
        scrollAreaSize = _scrollRect.vertical ? ((RectTransform)_scrollRect.transform).rect.height : ((RectTransform)_scrollRect.transform).rect.width;
        numSlotsVisibleInScrollArea = Mathf.CeilToInt(scrollAreaSize / ScrollSlotSize);
        requiredSlotsInList = numSlotsVisibleInScrollArea + 1;
    }
    public virtual void ScrollMoved(Vector2 delta)
    {
        // Content length is item count times slot size, e.g. 20 × 120 = 2400, so the scroll range
        // matches the whole list.
        AdjustContentSize(ScrollSlotSize * _itemCount);

        if (numSlotsVisibleInScrollArea == -1)
            Init();

        // First shown item: the 0-to-1 position times the items that can scroll past, clamped so a
        // full set of slots stays in range. For example, 20 items, 5 visible, position 0.5 gives
        // floor(0.5 × 15) = 7, capped at 20 − 6 = 14.
        int itemsCulledAbove = Mathf.Clamp(Mathf.FloorToInt(GetScrollRectNormalizedPosition() * (_itemCount - numSlotsVisibleInScrollArea)), 0, Mathf.Clamp(_itemCount - (numSlotsVisibleInScrollArea + 1), 0, int.MaxValue));
        

        // The spacer takes the space of the culled items, 7 × 120 = 840 in the example, pushing
        // the slots down to their place.
        AdjustSpacer(itemsCulledAbove * ScrollSlotSize);

        bool slotListChanged = _activeSlots.Count != requiredSlotsInList || (_lastCulledAbove != itemsCulledAbove);
        int change = 0;
        if (slotListChanged)
        {
            change = itemsCulledAbove - _lastCulledAbove;

            // A jump of several items advances only one step per call, so each recycle moves
            // exactly one slot; the call then repeats until the slots reach the scroll position.
            if (Mathf.Abs(change) > 1 && _lastCulledAbove != -1)
                itemsCulledAbove = _lastCulledAbove + (int)Mathf.Sign(change);

            // A slot count that differs from the wanted count makes InitializeElements destroy and
            // rebuild every slot; otherwise one slot moves to the other end.
            if (_activeSlots.Count != requiredSlotsInList)
                InitializeElements(requiredSlotsInList, itemsCulledAbove, true);
            else
            {
                // A higher first index means the view moved toward the end, so the top slot is
                // reused at the bottom.
                RepurposeMethod rM = (itemsCulledAbove > _lastCulledAbove) ? RepurposeMethod.TopGoesToBottom : RepurposeMethod.BottomGoesToTop;
                RepurposeSlot(rM, itemsCulledAbove);
            }
        }

        int errorIndex = _activeSlots[_activeSlots.Count - 1].GetScrollIndex();

        // Saved after the possible one-step limit, so the repeated call keeps catching up.
        _lastCulledAbove = itemsCulledAbove;

        // Keys are re-sized and re-positioned on their slots after each layout, so they follow
        // slots that were reused for other items.
        MoveKeys();

        if (Mathf.Abs(change) > 1)
            ScrollMoved(delta);
    }

    /// <summary>
    /// requiredSlotsInList never exceeds the item count, as no slot is made past the last item.
    /// </summary>
    public void RefreshElements()
    {
        if (numSlotsVisibleInScrollArea == -1)
            Init();

        int itemsCulledAbove = Mathf.Clamp(Mathf.FloorToInt(GetScrollRectNormalizedPosition() * (_itemCount - numSlotsVisibleInScrollArea)), 0, Mathf.Clamp(_itemCount - (numSlotsVisibleInScrollArea + 1), 0, int.MaxValue));
        requiredSlotsInList = Mathf.Min(numSlotsVisibleInScrollArea + 1, _itemCount);

        InitializeElements(requiredSlotsInList, itemsCulledAbove, false);
    }

    protected virtual void MoveKeys()
    {
        for(int i = 0, activeSlotCount = ActiveSlots.Count; i < activeSlotCount; ++i)
        {
            SlotDrag<T> curSlot = ActiveSlots[i];

            for (int j = 0, keyCount = curSlot.AttachedKeys.Count; j < keyCount; ++j)
            {
                KeyDrag<T> curKey = curSlot.AttachedKeys[j];
                curKey.KillTweens();
                curKey.SetKeySizeOnSlot(curSlot);
                curKey.SetKeyPositionOnSlot();
            }
        }
    }

    private void AdjustContentSize(float size)
    {
        Vector2 contentSizeDelta = _scrollRect.content.sizeDelta;
        if (_scrollRect.vertical)
            contentSizeDelta.y = size;
        else
            contentSizeDelta.x = size;
        _scrollRect.content.sizeDelta = contentSizeDelta;
    }

    private void AdjustSpacer(float size)
    {
        if (_scrollRect.vertical)
            _spacer.minHeight = size;
        else
            _spacer.minWidth = size;
    }

    private float GetScrollRectNormalizedPosition()
    {
        // Vertical is flipped because Unity counts 1 as the top; the result is 0 at the list start
        // and 1 at its end, clamped against overscroll.
        return Mathf.Clamp01(_scrollRect.vertical ? 1 - _scrollRect.verticalNormalizedPosition : _scrollRect.horizontalNormalizedPosition);
    }

    private LayoutElement SpawnSpacer()
    {
        LayoutElement spacer = new GameObject("Spacer").AddComponent<LayoutElement>();
        if (_scrollRect.vertical)
            spacer.minHeight = 100;
        else
            spacer.minWidth = 100;
        spacer.transform.SetParent(_scrollRect.content.transform, false);
        return spacer;
    }

    protected void InitializeElements(int requiredSlotsInList, int itemsCulledAbove, bool refresh = false)
    {
        // With refresh false, existing slots are kept and only missing ones are appended, each
        // showing item i + itemsCulledAbove. The loop stops at the last item.
        if (_activeSlots.Count != requiredSlotsInList)
        {
            if (refresh)
            {
                for (int j = 0; j < _activeSlots.Count; ++j)
                {
                    Destroy(_activeSlots[j].gameObject);
                }
                _activeSlots.Clear();
            }
            for (int i = _activeSlots.Count; i < requiredSlotsInList && (i + itemsCulledAbove) < _itemCount; ++i)
            {
                if (i >= _activeSlots.Count)
                {
                    SlotDrag<T> slotLinkedToSlider = GetSlotPrefab();
                    if (slotLinkedToSlider == null)
                    {
                        Debug.LogError("No slot prefab assigned.");
                    }

                    SlotDrag<T> newSlot = Instantiate(slotLinkedToSlider, _scrollRect.content);
                    newSlot.name += i;

                    KeyDrag<T> keyLinkedToScroll = GetKeyPrefab();
                    if (keyLinkedToScroll == null)
                    {
                        Debug.LogError("No key prefab assigned.");
                    }

                    newSlot.InitSliderSlot(this, i + itemsCulledAbove, _scrollItemList, keyLinkedToScroll, KeyParent, ScrollSlotSize, ScrollKeySize);
                    newSlot.onDown.AddListener(StopAutomaticMovement);
                    newSlot.ItemIndex = i + itemsCulledAbove;

                    _activeSlots.Add(newSlot);
                    RefreshSlot(newSlot);
                }
            }
            // The slots now start at itemsCulledAbove, which the layout below compares with.
            _lastCulledAbove = itemsCulledAbove;
        }

        // Runs in every case, so content size, spacer and keys are updated even when no slot was
        // added.
        ScrollMoved(Vector2.zero);
    }

    public void RemoveItem(int p_index)
    {
        // The entry becomes default(T) instead of being removed, so the list length and every
        // slot's item index stay valid; shown slots are not updated here.
        _scrollItemList[p_index] = default(T);
    }

    public void AddItem(T p_item, int p_index)
    {
        _scrollItemList[p_index] = p_item;
    }

    public void AddItem(T p_item)
    {
        _scrollItemList.Add(p_item);
        RefreshElements();
    }

    /// <summary>
    /// Returns the replaced item; like the other index setters it throws for an index outside the
    /// list and leaves shown slots as they are.
    /// </summary>
    public T SwitchItem(int p_index, T p_item)
    {
        T oldItem = _scrollItemList[p_index];
        _scrollItemList[p_index] = p_item;

        return oldItem;
    }

    public void SetItem(int p_index, T p_item)
    {
        _scrollItemList[p_index] = p_item;
    }
    private enum RepurposeMethod
    {
        TopGoesToBottom, BottomGoesToTop
    }

    private void RepurposeSlot(RepurposeMethod repurposeMethod, int itemsCulledAbove)
    {
        SlotDrag<T> poppedItem = null;

        switch (repurposeMethod)
        {
            case RepurposeMethod.TopGoesToBottom:
                {
                    // Top to bottom: the first slot moves to the list end, right after the
                    // previous last slot in the hierarchy. It then shows item itemsCulledAbove +
                    // requiredSlotsInList − 1, e.g. 8 + 6 − 1 = 13.
                    poppedItem = _activeSlots[0];
                    _activeSlots.RemoveAt(0);
                    _activeSlots.Add(poppedItem);
                    poppedItem.transform.SetSiblingIndex(_activeSlots[_activeSlots.Count - 2].transform.GetSiblingIndex() + 1);
                    poppedItem.ItemIndex = itemsCulledAbove + requiredSlotsInList - 1;
                    break;
                }
            case RepurposeMethod.BottomGoesToTop:
                {
                    // Bottom to top: the last slot takes the former first slot's sibling index,
                    // landing just above it and after the spacer, and shows item itemsCulledAbove.
                    poppedItem = _activeSlots[_activeSlots.Count - 1];
                    _activeSlots.RemoveAt(_activeSlots.Count - 1);
                    _activeSlots.Insert(0, poppedItem);
                    poppedItem.transform.SetSiblingIndex(_activeSlots[1].transform.GetSiblingIndex());
                    poppedItem.ItemIndex = itemsCulledAbove;
                    break;
                }
        }

        poppedItem.name = "ItemSlot" + poppedItem.ItemIndex;
        poppedItem.SetScrollItem(_scrollItemList[poppedItem.ItemIndex]);
    }

    private void RefreshSlot(SlotDrag<T> p_slotToUpdate)
    {
        int itemsCulledAbove = Mathf.Clamp(Mathf.FloorToInt(GetScrollRectNormalizedPosition() * (_itemCount - numSlotsVisibleInScrollArea)), 0, Mathf.Clamp(_itemCount - (numSlotsVisibleInScrollArea + 1), 0, int.MaxValue));
        p_slotToUpdate.name = "ItemSlot" + p_slotToUpdate.ItemIndex;
        p_slotToUpdate.SetScrollItem(_scrollItemList[p_slotToUpdate.ItemIndex]);
    }
}
