using System.Runtime.InteropServices;

namespace System.Win32API
{
    /// <summary>
    /// kernel32 error-mode call used at start (no general-protection-fault box).
    /// </summary>
    internal static class Kernel32Dll
    {
        internal const uint SEM_NOGPFAULTERRORBOX = 0x0002;

        [DllImport("kernel32.dll")]
        internal static extern uint SetErrorMode(uint mode);
    }
}
