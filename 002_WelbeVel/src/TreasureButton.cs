using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One treasure of the treasure log. TreasureInfoUI sets which parts show (map, locked,
/// found); a click on the map button reports OnTreasureClick, a click on the locked one
/// OnLockedClick, each with this button.
/// </summary>
public class TreasureButton : MonoBehaviour
{
    public TreasureID TreasureID;
    public Image TreasureImage;
    public Button MapButton;
    public Button LockedButton;
    public GameObject SelectedImage;
    public GameObject TreasureFoundIcon;

    public event Action<TreasureButton> OnTreasureClick;
    public event Action<TreasureButton> OnLockedClick;

    protected virtual void OnEnable()
    {
        if (MapButton != null) MapButton.onClick.AddListener(MapClick);
        if (LockedButton != null) LockedButton.onClick.AddListener(LockedClick);
    }

    protected virtual void OnDisable()
    {
        if (MapButton != null) MapButton.onClick.RemoveListener(MapClick);
        if (LockedButton != null) LockedButton.onClick.RemoveListener(LockedClick);
    }

    protected void MapClick()
    {
        OnTreasureClick?.Invoke(this);
    }

    protected void LockedClick()
    {
        OnLockedClick?.Invoke(this);
    }
}
