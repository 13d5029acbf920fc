// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedBool: a shared bool, made from a plain one implicitly.
namespace BehaviorDesigner.Runtime
{
    public partial class SharedBool : SharedVariable<bool>
    {
        public static implicit operator SharedBool(bool value)
        {
            return new SharedBool { mValue = value };
        }
    }
}
