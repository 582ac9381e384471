/*
 * Wraps late-bound COM automation. Objects are created from a ProgID, and properties and methods
 * are reached by name through InvokeMember. Get, Set and Call differ only in the binding flag they
 * pass to the shared Invoke. Invoke also unwraps reflection's TargetInvocationException, so
 * callers catch the COM error itself. Count and Item build on Get to reach WIA collections.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ScanToPDF.Scanning
{
    /// <summary>Late-bound COM helpers for driving WIA through IDispatch.</summary>
    internal static class ComUtil
    {
        public static object Create(string progId)
        {
            // With throwOnError false, an unregistered ProgID returns null instead of throwing.
            Type t = Type.GetTypeFromProgID(progId, false);
            return t == null ? null : Activator.CreateInstance(t);
        }

        public static object Get(object target, string name, params object[] args)
        {
            return Invoke(target, name, BindingFlags.GetProperty, args);
        }

        public static void Set(object target, string name, object value)
        {
            Invoke(target, name, BindingFlags.SetProperty, new object[] { value });
        }

        public static object Call(object target, string name, params object[] args)
        {
            return Invoke(target, name, BindingFlags.InvokeMethod, args);
        }

        public static int Count(object collection)
        {
            // Converts whatever numeric variant Count returns into an int.
            return Convert.ToInt32(Get(collection, "Count"));
        }

        /// <summary>WIA collections are 1-based only; never use a 0-based loop.</summary>
        public static object Item(object collection, int oneBasedIndex)
        {
            return Get(collection, "Item", oneBasedIndex);
        }

        public static void Release(object o)
        {
            // Ignores null and non-COM objects and swallows release failures, so it can be called
            // from finally blocks on objects that were never created.
            if (o != null && Marshal.IsComObject(o))
                try { Marshal.ReleaseComObject(o); } catch { }
        }

        private static object Invoke(object target, string name, BindingFlags flags, object[] args)
        {
            // Failing here names the member being reached, which a bare failure inside
            // InvokeMember would not.
            if (target == null) throw new ArgumentNullException("target", "COM object is null (" + name + ")");
            try
            {
                return target.GetType().InvokeMember(name, flags, null, target, args);
            }
            catch (TargetInvocationException tie)
            {
                // Rethrowing the inner exception with its original stack lets callers catch
                // COMException directly; otherwise every failure would arrive wrapped.
                if (tie.InnerException != null)
                    ExceptionDispatchInfo.Capture(tie.InnerException).Throw();
                // With no inner exception, the wrapper is rethrown unchanged.
                throw;
            }
        }
    }
}
