// Stand-in for Behavior Designer Tactical's BehaviorDesigner.Runtime.Tactical.IDamageable: something that can be alive or dead.
namespace BehaviorDesigner.Runtime.Tactical
{
    public partial interface IDamageable
    {
        bool IsAlive();
    }
}
