// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedInt: a shared int, made from a plain one implicitly.
namespace BehaviorDesigner.Runtime
{
    public partial class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value)
        {
            return new SharedInt { mValue = value };
        }
    }
}
