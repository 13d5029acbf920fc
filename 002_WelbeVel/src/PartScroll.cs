using WelbeVel.Equipment;
/// <summary>
/// Pooled list of item parts shown with PartScrollItem.
/// </summary>
public class PartScroll : PooledScrollRect<ItemData, MenuPart<ItemData>>
{
    public PartScrollItem Prefab;

    public override void Initialize()
    {
        if (initialized) return;
        base.Initialize();
        Template = Prefab;
    }
}
