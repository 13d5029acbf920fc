// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaException):
// there is no Java VM here, so every call into Java throws AndroidJavaException; a static object field
// answers with a handle to that object, whose calls throw in turn.
using System;

namespace UnityEngine
{
    public partial class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public partial class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        /// <summary>Names the Java class; nothing is created until a call, which throws.</summary>
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        protected AndroidJavaException NoVm(string member)
        {
            return new AndroidJavaException("No Java VM: cannot reach " + m_ClassName + "." + member);
        }

        public void Call(string methodName, params object[] args) { throw NoVm(methodName); }
        public T Call<T>(string methodName, params object[] args) { throw NoVm(methodName); }
        public void CallStatic(string methodName, params object[] args) { throw NoVm(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoVm(methodName); }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(m_ClassName + "." + fieldName);
            throw NoVm(fieldName);
        }

        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
