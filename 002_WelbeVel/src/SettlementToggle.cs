/// <summary>
/// Global on/off flag; Toggle flips Active, then notifies OnToggle subscribers.
/// </summary>
public static class SettlementToggle
{
    public static System.Action OnToggle;
    public static bool Active { get; private set; }


    public static void Toggle()
    {
        Active = !Active;

        OnToggle?.Invoke();
    }
}
