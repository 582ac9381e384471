using System.Diagnostics;

namespace Vallator
{
	/// <summary>
	/// Writes trace lines, filtered by its trace switch.
	/// </summary>
	public interface ITracer
	{
		TraceSwitch TraceSwitch { get; }

		void WriteLine(string traceMessage);

		void WriteLine(string moduleName, string traceMessage);

		void WriteLineIf(bool traceCondition, string traceMessage);
	}
}
