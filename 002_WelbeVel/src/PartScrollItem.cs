using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using WelbeVel.Equipment;
using WelbeVel;

/// <summary>
/// List tile for an ItemData entry. A tap toggles selection, while moving far enough during the
/// press starts a drag and raises the drag events instead.
/// </summary>
public class PartScrollItem : MenuPart<ItemData>
{
	[Header("Item Properties")]
	/// <summary>
	/// Holder of the part
	/// </summary>
	public GameObject Holder;
	/// <summary>
	/// Icon of the part
	/// </summary>
	public Image Icon;
	/// <summary>
	/// The rarity border of the part
	/// </summary>
	public Image RarityBorder;

	public GameObject LevelContainer;

	public Text Level;

	private PartScroll _rect;

	private Color opaqueColor = new Color(1, 1, 1, 1);

	private Color opacityColor = new Color(1, 1, 1, 0.25f);
	/// <summary>
	/// Determine whether the pointer is pressed
	/// </summary>
	private bool pointerDown;
	/// <summary>
	/// Determine whether the player canceled dragging
	/// </summary>
	private bool escapeCanceled;
	/// <summary>
	/// Determine whether the part is being dragged
	/// </summary>
	private bool dragging;
	/// <summary>
	/// The drag value
	/// </summary>
	private float dragValue;
	/// <summary>
	///Set the part
	/// </summary>
	/// <param name="part">Part.</param>
	public override void SetPart(ItemData part)
	{
		base.SetPart(part);

		RefreshLabels();
	} 
	/// <summary>
	/// Use this function to extend the other part functionaklity (Linked with any list)
	/// </summary>
	/// <param name="part">The part</param>
	/// <param name="allData">All the data</param>
	/// <param name="placement">The index number</param>
	public override void SetPart(ItemData part, List<ItemData> allData, int placement)
	{
		base.SetPart(part, allData, placement);
	}
	/// <summary>
	/// Refresh all the labels
	/// </summary>
	public override void RefreshLabels()
	{
            // Without an item or icon nothing is refreshed, so the tile keeps whatever it showed
            // before.
            if (curPart != null && curPart.Icon != null)
            {
                Icon.sprite = curPart.Icon;
                // A level of zero or below hides the level badge entirely.
                if(curPart.Level > 0)
                {
                    LevelContainer.SetActive(true);
                    Level.text = curPart.Level.ToString();
                }
                else
                {
                    LevelContainer.SetActive(false);
                }

                if(RarityBorder != null)
                {
                    // Rarities not listed here leave the border with the colour it already had.
                    switch (curPart.Rarity)
                    {
                        case EquipmentRarity.Common:
                            RarityBorder.color = EquipmentManager.CommonColor;
                            break;
                        case EquipmentRarity.Rare:
                            RarityBorder.color = EquipmentManager.RareColor;
                            break;
                        case EquipmentRarity.Epic:
                            RarityBorder.color = EquipmentManager.EpicColor;
                            break;
                        case EquipmentRarity.Legendary:
                            RarityBorder.color = EquipmentManager.LegendaryColor;
                            break;
                    }
                }
                
            }
	}
	/// <summary>
	/// Select the part
	/// </summary>
	public override void Select()
	{
		base.Select();
	}
	/// <summary>
	/// Deselect the part
	/// </summary>
	public override void Deselect()
	{
		base.Deselect();
	}
	/// <summary>
	/// Triggered when the pointer is pressed 
	/// </summary>
	/// <param name="eventData">The event data</param>
	public override void OnPointerDown(PointerEventData eventData = null)
	{
            base.OnPointerDown(eventData);

            pointerDown = true;
            // The coroutine keeps running until pointerDown is cleared on release.
            StartCoroutine(SetDraggedPosition(eventData));

            // Register in with the escape handler
            Singleton<EscapeHandler>.Instance.Register(EscapeHandler.Position.Overlay, () =>
            {
                // Escape ends the press early. When no drag is under way, the flag makes the
                // release skip the selection toggle.
                escapeCanceled = true;
                OnPointerUp();
            });
	}
	/// <summary>
	/// Triggered when the pointer is let free
	/// </summary>
	/// <param name="eventData">The event data</param>
	public override void OnPointerUp(PointerEventData eventData = null)
	{
		base.OnPointerUp(eventData);
		
		// A drag ends with onDragEnded and leaves the selection unchanged.
		if (dragging)
		{
			//Notify the events
			if (onDragEnded != null)
				onDragEnded(eventData);
		}
		else
		{
			//Check if it has been canceled by the player
			if(escapeCanceled)
			{
				escapeCanceled = false;
			}
			else if (!Selected)
			{
				Select();
			}
			else
			{
				DoDeselect();
			}
		}
		
		// Drag start turns interaction off, so it is restored here on every release.
		Interactable = true;
		pointerDown = false;

        // The overlay escape entry is removed on every release so it does not outlive the press.
        Singleton<EscapeHandler>.Instance.UnRegister(EscapeHandler.Position.Overlay, true);
    }
	/// <summary>
	/// Sets the part at a specific position
	/// </summary>
	protected virtual IEnumerator SetDraggedPosition(PointerEventData eventData)
	{	
		while (pointerDown)
		{
			if (!dragging)
			{
				// This adds up the squared movement of each frame against the threshold of 20. One
				// 5-pixel step (25) starts a drag at once, while 3-pixel steps (9 each) need three
				// frames (27).
				dragValue += eventData.delta.sqrMagnitude;
					
				if (dragValue > 20)
				{
					dragging = true;
					//Set interactable to false
					Interactable = false;
					
					if (onDragStarted != null)
						onDragStarted(this, eventData);
				}
			}
			
			if (dragging)
			{
				//Move it the position of the finger
				onDragging(eventData);
			}

			// This waits one frame, so release is noticed only after OnPointerUp has already read
			// dragging.
			yield return new WaitForEndOfFrame();
		}

		// The reset happens after the release, so the next press starts its threshold count from
		// zero.
		dragging = false;
		dragValue = 0;
		
		yield return null;
	}
}
