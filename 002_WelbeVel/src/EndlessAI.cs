/// <summary>
/// An Enemy whose setup waits for SetEnemy, which stores the ship type and stats modifier before
/// running the base Start.
/// </summary>
public class EndlessAI : Enemy
{
    private float diffModifier = 1;

    protected override void Start()
    {

    }

    public void SetEnemy(ShipType type, float statsModifier, bool hasAimbot)
    {
        ShipType = type;
        diffModifier = statsModifier;
        base.Start();
    }
   

    protected override float GetDifficultyModifier()
    {
        return diffModifier;
    }
}
