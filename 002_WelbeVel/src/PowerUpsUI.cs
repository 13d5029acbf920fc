/*
 * Creates six power-up rows under Content from Prefab and refreshes every row each time
 * PowerUpsManager raises OnPowerUpsUpdated. The subscription lives only while this component is
 * enabled.
 */
using UnityEngine;
using WelbeVel.PowerUp;

public class PowerUpsUI : MonoBehaviour
{
    public Transform Content;
    public PowerUpItem Prefab; 

    private PowerUpItem[] items;

    private void OnEnable()
    {
        PowerUpsManager.OnPowerUpsUpdated += OnChanged;
    }

    private void OnDisable()
    {
        PowerUpsManager.OnPowerUpsUpdated -= OnChanged;
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // The row count is fixed at six. Each index 0 to 5 is cast to PowerUpType, so row i shows
        // the type whose value is i.
        var length = 6;
        items = new PowerUpItem[length];
        for (int i = 0; i < length; i++)
        {
            var item = Instantiate(Prefab, Content);
            item.Initialize((PowerUpType)i);
            items[i] = item;
        }
    }

    private void OnChanged()
    {
        for (int i = 0, length = items.Length; i < length; i++)
        {
            items[i].Refresh();
        }
    }
}
