/*
 * Fills three HUD bars for health, crew and cargo, and tints each one from the BarColor gradient.
 * Awake draws all three once, before OnEnable subscribes. After that only cargo and crew redraw,
 * on the hub inventory and crew events, and health keeps its Awake value.
 */
using WelbeVel;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Equipment;

public class PlayerStatsUI : MonoBehaviour
{
    [SerializeField] private Image healthBar;
    [SerializeField] private Image crewBar;
    [SerializeField] private Image cargoBar;

    private float cargoSlots;
    private float maxCrew;

    public Gradient BarColor;


    private void Awake()
    {
        // Read once here, and every later cargo redraw divides by this capacity.
        cargoSlots = Singleton<Account>.Instance.GetShipInventorySpace();

        OnInventoryUpdated();
        float currHealth = PlayerData.GetHealthSaveData().GetTotalExponantial();
        healthBar.fillAmount = currHealth;

        healthBar.color = BarColor.Evaluate(currHealth);

        OnCrewUpdated();
    }
    private void OnEnable()
    {
        HubEvents.OnInventoryUpated += OnInventoryUpdated;
        HubEvents.OnCrewUpdated += OnCrewUpdated;
    }
    private void OnDisable()
    {
        HubEvents.OnInventoryUpated -= OnInventoryUpdated;
        HubEvents.OnCrewUpdated -= OnCrewUpdated;
    }

    private void OnInventoryUpdated()
    {
        // Float division, then clamp: 3 items in 6 slots gives 0.5, and 8 in 6 gives 1.
        float invetoryCount = Mathf.Clamp01((float)(Singleton<Account>.Instance.ShipInventory.Property.Count / cargoSlots));
        cargoBar.fillAmount = invetoryCount;
        // Inverted, so a full hold takes the gradient's start colour.
        cargoBar.color = BarColor.Evaluate(1f - invetoryCount);
    }
    private void OnCrewUpdated()
    {
        float crewPercentage = (float)Singleton<Account>.Instance.CurrentShipSaveData.CurrentCrew / Singleton<Account>.Instance.CurrentPlayerShipData.MaxCrew;
        crewBar.fillAmount = crewPercentage;
        crewBar.color = BarColor.Evaluate(crewPercentage);
    }
}
