// Stand-in for the Unity engine: the Android bridge. A Java class is reached by reflection as the
// stand-in class in stubs/ whose full name is the Java class name; an unknown class fails, as on a device.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly Type type;

        public AndroidJavaClass(string className) : base(className)
        {
            type = typeof(AndroidJavaClass).Assembly.GetType(className);
            if (type == null)
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        MemberInfo Member(string name)
        {
            MemberInfo m = type.GetMember(name, BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
            if (m == null)
                throw new Exception("java.lang.NoSuchMethodError: " + className + "." + name);
            return m;
        }

        public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)((MethodInfo)Member(methodName)).Invoke(null, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            MemberInfo m = Member(fieldName);
            return (T)(m is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)m).GetValue(null));
        }
    }
}
