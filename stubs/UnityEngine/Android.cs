// Stand-in for the Unity engine's Android bridge. No Java runs here: every call into Java is written
// to Java.Log as one line "java.Class.member(arg, ...)", strings resolved, and answers null, 0 or a
// new object named after the member. A runnable handed to Java runs at once, as the UI thread would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public static class Java
    {
        /// <summary>
        /// Every call into Java since the player started.
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        // JNI handles: strings, class names, method IDs and objects, found by their index.
        static readonly List<object> handles = new List<object> { null };

        internal static IntPtr Handle(object o)
        {
            handles.Add(o);
            return (IntPtr)(handles.Count - 1);
        }

        internal static object Of(IntPtr handle) => handles[(int)handle];

        static string Text(object arg) => arg switch
        {
            null => "null",
            AndroidJavaObject o => o.name,
            bool b => b ? "true" : "false",
            AndroidJavaRunnable => "Runnable",
            _ => arg.ToString(),
        };

        internal static void Write(string owner, string member, object[] args) =>
            Log.Add("java." + owner + "." + member + (args == null ? "" : "(" + string.Join(", ", args.Select(Text)) + ")"));
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string name;

        internal AndroidJavaObject(string name)
        {
            this.name = name;
        }

        static T Answer<T>(string member) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default;

        public T GetStatic<T>(string fieldName)
        {
            Java.Write(name, fieldName, null);
            return Answer<T>(fieldName);
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);

        public void Call(string methodName, params object[] args)
        {
            Java.Write(name, methodName, args);
            foreach (AndroidJavaRunnable run in args.OfType<AndroidJavaRunnable>()) run();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Answer<T>(methodName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className.Substring(className.LastIndexOf('.') + 1)) { }
    }

    public struct jvalue
    {
        public int i;
        public IntPtr l;
    }

    public static class AndroidJNIHelper
    {
        public static jvalue[] CreateJNIArgArray(object[] args) => args.Select(a => a switch
        {
            int i => new jvalue { i = i },
            string s => new jvalue { l = AndroidJNI.NewStringUTF(s) },
            _ => new jvalue { l = Java.Handle(a) },
        }).ToArray();
    }

    public static class AndroidJNI
    {
        sealed class Method
        {
            internal string owner, name, signature;
        }

        public static IntPtr FindClass(string name) => Java.Handle(name.Substring(name.LastIndexOf('/') + 1));

        // Every method is found, by its name.
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) =>
            Java.Handle(new Method { owner = (string)Java.Of(clazz), name = name, signature = sig });

        public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) => GetMethodID(clazz, name, sig);

        public static IntPtr NewStringUTF(string bytes) => Java.Handle(bytes);
        public static IntPtr NewGlobalRef(IntPtr obj) => obj;
        public static void DeleteLocalRef(IntPtr obj) { }

        public static IntPtr NewObject(IntPtr clazz, IntPtr constructorID, jvalue[] args)
        {
            Write(constructorID, args);
            return Java.Handle(new AndroidJavaObject((string)Java.Of(clazz)));
        }

        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => Write(methodID, args);

        // getDirectoryDCIM answers a folder under the temp directory.
        public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) =>
            Write(methodID, args).name == "getDirectoryDCIM" ? Path.Combine(Path.GetTempPath(), "DCIM") + "/" : null;

        // Reads each argument by the method's signature: I an int, L a string or an object.
        static Method Write(IntPtr methodID, jvalue[] args)
        {
            var m = (Method)Java.Of(methodID);
            MatchCollection types = Regex.Matches(m.signature.Substring(1, m.signature.IndexOf(')') - 1), @"\[*(L[^;]*;|.)");
            Java.Write(m.owner, m.name, types.Select((t, i) => t.Value[0] == 'L' ? Java.Of(args[i].l) : args[i].i).ToArray());
            return m;
        }
    }
}
