/*
 * Writes text straight to each listener in the shared Trace.Listeners collection, either always or
 * only when the static TraceSwitch level is at least the given level, so a switch at Info passes
 * Error messages but not Verbose ones.
 */
using System.Diagnostics;

namespace Vallator.Core.Trace
{
	public class TraceHelper
	{

		public static TraceSwitch TraceSwitch = new TraceSwitch("TraceHelper", "TraceHelper");

		public static void WriteLine(string message)
		{
			foreach(TraceListener listener in System.Diagnostics.Trace.Listeners) 
			{
				listener.WriteLine(message);
			}
		}

		public static void WriteLineIf(TraceLevel traceLevel, string message)
		{
			if(TraceSwitch.Level >= traceLevel)
			{
				foreach(TraceListener listener in System.Diagnostics.Trace.Listeners) 
				{
					listener.WriteLine(message);
				}
			}
		}

	}
}
