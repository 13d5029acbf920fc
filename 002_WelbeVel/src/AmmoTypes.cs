/*
 * Manages the ammo selection bar. Each slot button selects its projectile type for the main fire
 * button and copies the slot's icon onto it. Start requests the current amounts through an
 * EventManager callback. OnAmmoUsed events then decrement a slot, and when a slot hits zero the
 * selection falls back to the cannonball slot if one exists. The unlimited-fireball ship ability
 * is read on enable and changes both labelling and selection rules for fireballs.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoTypes : MonoBehaviour
{
	/// <summary>
	/// Cached in OnEnable. OnClick loops up to this count rather than reading AmmoSlots.Count.
	/// </summary>
	private int ammoSlotCount = 0;

	public Ammo MainFireButton;

	private bool unlimitedFireballs;

	public Color NormalColor = Color.white;
	public Color EmptyColor = Color.red;

	[System.Serializable]
	public class Ammo
	{
		public ProjectileType Type;
		public WelbeVel.UI.UIButton Button;
		public GameObject AmountObject;
		public Image Icon;
		public Text Label;
		public GameObject Infinite;
		[HideInInspector]
		public int Amount;

		private Image _buttonImage;
		/// <summary>
		/// Looks up the button's Image on first access and reuses it afterwards.
		/// </summary>
		public Image ButtonImage
		{
			get
			{
				if (_buttonImage == null)
				{
					_buttonImage = Button.GetComponent<Image>();
				}
				return _buttonImage;
			}
		}
	}
	public System.Collections.Generic.List<Ammo> AmmoSlots = new System.Collections.Generic.List<Ammo>();

	void OnEnable ()
	{
		EventManager.OnAmmoUsed += EventManager_OnAmmoUsed;
		MainFireButton.Button.onClick.AddListener(OnFireButton);
		unlimitedFireballs = WelbeVel.Singleton<Account>.Instance.CurrentPlayerShipData.Ability == PlayerShipData.SpecialAbility.UnlimitedFireballs;
		ammoSlotCount = AmmoSlots.Count;
	}

	void OnDisable ()
	{
		EventManager.OnAmmoUsed -= EventManager_OnAmmoUsed;
		MainFireButton.Button.onClick.RemoveListener(OnFireButton);
	}

	void Start ()
	{
		for (int i = 0; i < AmmoSlots.Count; i++)
		{
			// The index is copied so that each listener captures its own value. Capturing i
			// directly would make every listener see the loop's final value.
			int index = i;
			AmmoSlots[i].Button.onClick.AddListener(delegate() { OnClick(index); });
		}
		RequestAmmoAmounts();
	}

	public void RequestAmmoAmounts()
	{
		EventManager.RequestAmmoAmounts(SetAmmoAmount);
	}

	void EventManager_OnAmmoUsed (ProjectileType type, int amount)
	{
		Ammo ammo = AmmoSlots.Find(x => x.Type == type);
		if (ammo != null)
		{
			// Fireball and Chain always consume exactly one per event, whatever amount is
			// reported. Other types subtract the reported amount. Both paths clamp at zero.
			if (type == ProjectileType.Fireball || type == ProjectileType.Chain)
				ammo.Amount = Mathf.Max(ammo.Amount - 1, 0);
			else
				ammo.Amount = Mathf.Max(ammo.Amount - amount, 0);

			// An emptied slot forces the cannonball slot to be selected. OnClick lets Cannonball
			// through even at zero.
			if (ammo.Amount <= 0)
			{
				int cannonAmmo = AmmoSlots.FindIndex(a => a.Type == ProjectileType.Cannonball);
				if (cannonAmmo != -1)
				{
					OnClick(cannonAmmo);
				}
			}
			SetLabels(ammo);
		}
	}

	void SetAmmoAmount(ProjectileType type, int amount)
	{
		Ammo ammo = AmmoSlots.Find(x => x.Type == type);
		if (ammo != null)
		{
			ammo.Amount = amount;
			SetLabels(ammo);
		}
	}

	void SetLabels(Ammo slot)
	{
		// With the ability active, fireball slots show the infinite marker and skip the count
		// label entirely.
		if (unlimitedFireballs && slot.Type == ProjectileType.Fireball)
		{
			slot.Infinite.SetActive(true);
			return;
		}
		// An amount of -1 hides the amount display instead of printing a number.
		if (slot.Amount != -1)
		{
			slot.Label.text = slot.Amount.ToString();
			slot.Label.color = slot.Amount == 0 ? Color.red : Color.white;
		}
		else
		{
			slot.AmountObject.SetActive(false);
		}
	}

	void OnClick (int index)
	{
		Ammo ammo = AmmoSlots[index];
		if (ammo == null)
		{
			Debug.LogError("Ammo slots gone wrong");
			return;
		}

		// A slot at zero can't be selected unless it is Cannonball, or it is Fireball while the
		// unlimited ability is active.
		if (ammo.Amount == 0 && ammo.Type != ProjectileType.Cannonball)
		{
			if (!unlimitedFireballs || ammo.Type != ProjectileType.Fireball)
			return;
		}

		// The chosen slot's button turns red and every other slot's button turns white.
		for (int i = 0; i < ammoSlotCount; i++)
		{
			if (i == index)
			{
				ammo.ButtonImage.color = Color.red;
			}
			else
			{
				AmmoSlots[i].ButtonImage.color = Color.white;
			}
		}

		MainFireButton.Type = ammo.Type;
		MainFireButton.Icon.sprite = ammo.Icon.sprite;
		EventManager.AmmoTypeChanged(ammo.Type);
	}

	public void OnFireButton()
	{
		EventManager.FireInput();
	}
}
