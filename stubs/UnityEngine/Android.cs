// Stand-in for the Android device: each Java call prints one line "android: ..." instead of reaching the OS.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Object results are new objects named after the member, string results name the member, bool
    /// results are true, and Base64 decode decodes.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string className;

        protected AndroidJavaObject(string className, bool quiet) { this.className = className; }

        public AndroidJavaObject(string className, params object[] args) : this(className, true)
        {
            Print("new " + className, args);
        }

        public void Call(string methodName, params object[] args) => Print(className + "." + methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Print(className + "." + methodName, args);
            return Result<T>(methodName, args);
        }

        /// <summary>
        /// Prints and answers as an instance call here, whereas Unity invokes the Java class's
        /// static method.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);

        public T GetStatic<T>(string fieldName)
        {
            Print(className + "." + fieldName, null);
            return Result<T>(fieldName, null);
        }

        static T Result<T>(string member, object[] args)
        {
            object result = null;
            if (typeof(T) == typeof(AndroidJavaObject)) result = new AndroidJavaObject(member, true);
            else if (typeof(T) == typeof(string)) result = member;
            else if (typeof(T) == typeof(bool)) result = true;
            else if (member == "decode") result = Convert.FromBase64String((string)args[0]);
            // Any other result type comes back as its default here, e.g. 0 for int, whatever the
            // Java side would return.
            return result == null ? default : (T)result;
        }

        static void Print(string call, object[] args)
        {
            string list = args == null ? "" : "(" + string.Join(", ", args.Select(Show)) + ")";
            Console.WriteLine("android: " + call + list);
        }

        static string Show(object arg)
        {
            if (arg is byte[] bytes) return "byte[" + bytes.Length + "]";
            if (arg is string text && text.Length > 80) return text.Substring(0, 80) + "...";
            return arg.ToString();
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
