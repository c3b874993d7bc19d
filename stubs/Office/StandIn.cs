// STAND-IN, not the real assembly: internal helpers of the Office/Outlook/VSTO stand-in
// (not part of any real Office API).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.StandIn
{
    internal static class EventSink
    {
        /// <summary>
        /// Calls each handler of an event on its own. A handler that throws is reported on
        /// Console.Error and the next handler still runs, as with Office's COM event sinks.
        /// </summary>
        internal static void Raise<T>(T handlers, string eventName, Action<T> call) where T : Delegate
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    call((T)handler);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("[Office stand-in] a handler of " + eventName + " threw: " + ex.GetType().Name + ": " + ex.Message);
                }
            }
        }
    }

    internal static class OneBased
    {
        /// <summary>Turns an Outlook-style 1-based index into a 0-based one, or throws as Outlook does.</summary>
        internal static int Index(object index, int count)
        {
            int i;
            try
            {
                i = Convert.ToInt32(index);
            }
            catch (Exception)
            {
                throw new COMException("The index is not valid.", unchecked((int)0x80020005));
            }
            if (i < 1 || i > count)
            {
                throw new COMException("Array index out of bounds.", unchecked((int)0x8002000B));
            }
            return i - 1;
        }
    }
}
