// Stand-in for Unity's bridge to Android's Java classes, which does not run here: each call is
// logged as "Android class.member(arguments)", an AndroidJavaRunnable argument runs at once (as on
// the UI thread), an object result is a new AndroidJavaObject named by the call, others are default.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Dispose() { }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, args)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("Android " + className + "." + fieldName);
            return Result<T>(className + "." + fieldName);
        }

        string Invoke(string methodName, object[] args)
        {
            string call = className + "." + methodName + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a is Delegate ? "runnable" : a)) + ")";
            Debug.Log("Android " + call);
            foreach (AndroidJavaRunnable run in args.OfType<AndroidJavaRunnable>()) run();
            return call;
        }

        static T Result<T>(string call)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(call) : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
