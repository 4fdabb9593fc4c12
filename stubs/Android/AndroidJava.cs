// Stand-in for Unity's Android JNI bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaRunnable, AndroidJavaException). There is no Java VM: the Java classes the game talks
// to are modelled in AndroidHost (the channel SDK's Activity behind
// "com.unity3d.player.UnityPlayer".currentActivity, and "android.widget.Toast"). Any other class,
// field or method throws AndroidJavaException, as a missing Java member does.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        // The Java class name, and the modelled instance (null for a class object).
        internal readonly string className;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            instance = AndroidHost.New(className, args);
        }

        internal AndroidJavaObject(string className, object instance, bool model)
        {
            this.className = className;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidHost.Invoke(this, methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(AndroidHost.Invoke(this, methodName, args), methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidHost.InvokeStatic(className, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(AndroidHost.InvokeStatic(className, methodName, args), methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Convert<FieldType>(AndroidHost.GetStatic(className, fieldName), fieldName);
        }

        public void Dispose()
        {
        }

        private ReturnType Convert<ReturnType>(object value, string member)
        {
            if (value == null)
                return default(ReturnType);
            if (value is ReturnType r)
                return r;
            throw new AndroidJavaException("java.lang.ClassCastException: " + className + "." + member + " gives "
                + value.GetType().Name + ", not " + typeof(ReturnType).Name);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, AndroidHost.FindClass(className), true)
        {
        }
    }
}
