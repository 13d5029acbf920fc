// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedVariable / SharedVariable<T>: a boxed value a tree and its tasks can share.
namespace BehaviorDesigner.Runtime
{
    public abstract partial class SharedVariable
    {
        public abstract void SetValue(object value);
    }

    public abstract partial class SharedVariable<T> : SharedVariable
    {
        protected T mValue;

        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public override void SetValue(object value)
        {
            mValue = value == null ? default(T) : (T)value;
        }
    }
}
