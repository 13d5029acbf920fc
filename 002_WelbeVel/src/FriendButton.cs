/*
 * Shows one user profile (name and, when present, a picture) on a button and toggles a selection
 * flag on each click. The selection indicator turns red when selected and white otherwise. Init
 * fills the display and the Id from an IUserProfile, and Reset clears the selection. Awake wires
 * the click handler, so a click before Init still toggles the flag while Id stays null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

[RequireComponent(typeof(Button))]
public class FriendButton : MonoBehaviour
{
    public bool IsSeleceted { get { return _isSelected; } }
    
    public string Id { get { return _id; } }

    [SerializeField]
    private Text _name;
    
    [SerializeField]
    private Image _profileImage;

    [SerializeField]
    private Image _selectionIndicator;

    private string _id;
    private bool _isSelected;

    private Button _button;

    public void Init(IUserProfile profile)
    {
        _name.text = profile.userName;
        if (profile.image != null)
        {
            // Sets the texture on this button's own copy of the material, so other Images keep
            // theirs.
            _profileImage.material = new Material(_profileImage.material);
            _profileImage.material.mainTexture = profile.image;
        }

        _id = profile.id;
    }

    public void Reset()
    {
        _isSelected = false;
        IndicateNotSelected();
    }

    void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnButtonClicked);
    }
    
    void OnButtonClicked()
    {
        // Flips the current value through the public property; the indicator color then follows
        // the new value.
        _isSelected = !IsSeleceted;

        if (_isSelected)
        {
            IndicateSelected();
        }
        else
        {
            IndicateNotSelected();
        }
    }

    void IndicateSelected()
    {
        _selectionIndicator.color = Color.red;
    }

    void IndicateNotSelected()
    {
        _selectionIndicator.color = Color.white;
    }
}
