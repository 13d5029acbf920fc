// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedFloat: a shared float, made from a plain one implicitly.
namespace BehaviorDesigner.Runtime
{
    public partial class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value)
        {
            return new SharedFloat { mValue = value };
        }
    }
}
