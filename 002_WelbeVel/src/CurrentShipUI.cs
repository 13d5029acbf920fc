/*
 * Shows the ship selected in a garage menu (name, flag and class) and lets the player rename an
 * unlocked ship. Start subscribes to the menu's purchase and selection events and refreshes once.
 * Each refresh hides the confirm button, shows the edit icon and enables the name field only for
 * unlocked ships, and fills the field with the saved custom name or the default name. Finishing an
 * edit with a new, non-empty name shows the confirm button, priced as free for a first rename and
 * at nameChangePrice in IAP currency otherwise. Confirming charges where needed, then stores and
 * saves the name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using WelbeVel.Currency;
using WelbeVel.Garage;
using WelbeVel.UI;

public class CurrentShipUI : MonoBehaviour
{
    public Text NameText;
    public Text ClassText;
    public GarageMenu GarageMenu;
    public Image Flag;
    public UIButton EditIcon;
    /// <summary>
    /// Cost in IAP currency of every rename after the first; a first rename is free.
    /// </summary>
    private static int nameChangePrice = 5;
    public InputField NameInputField;
    public UIButton ConfirmBtn;
    /// <summary>
    /// World position of the confirm button, captured in Awake and handed to PurchaseItem when a
    /// paid rename is confirmed.
    /// </summary>
    private Vector3 ConfirmBtnPosition;


    public void Start()
    {
        // Purchases pass the bought GaragePlayer, which the refresh does not need, so the lambda
        // drops it.
        GarageMenu.OnItemPurchased += (GaragePlayer value) => 
        {
            OnItemChanged();
        };

        GarageMenu.OnItemChanged += OnItemChanged;
        OnItemChanged();
    }

    private void Awake()
    {
        if (NameInputField != null)
        {
            NameInputField.onEndEdit.AddListener(OnNameChanged);
            // Every keystroke is mirrored into NameText, while onEndEdit decides whether a confirm
            // button is offered.
            NameInputField.onValueChanged.AddListener(EditTextfield);
        }
        if (ConfirmBtn != null)
        {
            ConfirmBtn.onClick.AddListener(ConfirmNameChange);
            ConfirmBtnPosition = ConfirmBtn.Transform.position;


        }
        // The edit icon only focuses the name field; whether the field can be edited comes from
        // the interactable flag set in OnItemChanged.
        EditIcon.onClick.AddListener(NameInputField.ActivateInputField);
    }

    protected void OnItemChanged()
    {
        // A pending rename is dropped whenever the selection changes or a purchase happens, so the
        // button cannot confirm a name typed for another ship.
        ConfirmBtn.GameObject.SetActive(false);

        if (EditIcon != null)
        {
            if (GarageMenu.CurrentItem.ShipSaveStats.Unlocked)
            {
                EditIcon.GameObject.SetActive(true);
            }
            else
            {
                EditIcon.GameObject.SetActive(false);
            }
        }

        if (GarageMenu.CurrentItem != null)
        {
            // The whole panel is hidden for ships that are not released, but its fields are still
            // filled below.
            gameObject.SetActive(GarageMenu.CurrentItem.PlayerShipData.Released);

            SetItem(GarageMenu.CurrentItem.Data);
            
        }

        if (GarageMenu.CurrentItem.ShipSaveStats.Unlocked == true)
        {
            NameInputField.interactable = true;
        }
        else
        {
            NameInputField.interactable = false;
        }
    }

    private void SetItem(ShipDataObject data)
    {
        if (NameText != null)
        {
            // The visible name lives in the input field, and its value-changed listener copies it
            // into NameText; NameText itself only gates the write.
            if (!String.IsNullOrEmpty(GarageMenu.CurrentItem.ShipSaveStats.CustomName))
            {
                NameInputField.text = GarageMenu.CurrentItem.ShipSaveStats.CustomName;
            }
            else
            {
                NameInputField.text = data.UIFriendlyName;
            }
        }
        if (Flag != null)
        {
            Flag.sprite = data.UIFlag;
        }
        if (ClassText != null)
        {
            ClassText.text = data.ShipClass.ToString();
        }
    }

    private void SetName(ShipDataObject data, string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            GarageMenu.CurrentItem.ShipSaveStats.CustomName = name;
            GarageMenu.CurrentItem.Save();
            if (NameText != null)
            {
                NameInputField.text = name;
            }
        }
    }

    protected void OnNameChanged(string name)
    {
        if (GarageMenu.CurrentItem.ShipSaveStats.Unlocked == true)
        {
            // A confirm is offered only for a non-empty name that differs from the saved one;
            // otherwise the field reverts to the saved custom name.
            if (name != GarageMenu.CurrentItem.ShipSaveStats.CustomName && (!String.IsNullOrEmpty(name)))
            {
                if (string.IsNullOrEmpty(GarageMenu.CurrentItem.ShipSaveStats.CustomName))
                {
                    // No saved custom name yet means this is the first rename, so the button shows
                    // a localised free label instead of a price.
                    ConfirmBtn.Text.text = I2.Loc.ScriptLocalization.Get("General/Free");
                }
                else
                {
                    ConfirmBtn.Text.text = nameChangePrice.ToString();
                    
                }

                ConfirmBtn.GameObject.SetActive(true);
            }
            else
            {
                if (NameText != null)
                {
                    NameInputField.text = GarageMenu.CurrentItem.ShipSaveStats.CustomName;
                }
            }
        }

       
    }

    private void ConfirmNameChange()
    {
        if (GarageMenu.CurrentItem != null)
        {
            // The free or paid choice repeats the check from OnNameChanged; a paid rename is saved
            // only if PurchaseItem returns true.
            if (string.IsNullOrEmpty(GarageMenu.CurrentItem.ShipSaveStats.CustomName))
            {
                SetName(GarageMenu.CurrentItem.Data, NameInputField.text);
            }
            else
            {
                if (Account.Instance.PurchaseItem(nameChangePrice, CurrencyType.IAPCurrency, ConfirmBtnPosition))
                {
                    SetName(GarageMenu.CurrentItem.Data, NameInputField.text);
                }
            }
        }
        // The button is hidden in every case, including a failed purchase, which leaves the typed
        // name in the field unsaved.
        ConfirmBtn.GameObject.SetActive(false);

    }

    public void EditTextfield(string name)
    {
        NameText.text = name;
    }
}
