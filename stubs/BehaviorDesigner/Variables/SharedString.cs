// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedString: a shared string.
namespace BehaviorDesigner.Runtime
{
    public partial class SharedString : SharedVariable<string>
    {
    }
}
