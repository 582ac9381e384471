using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace ScanToPDF.Core
{
    /// <summary>
    /// Answers questions about the operating system the program runs on: which Windows version,
    /// whether calls into user32 work and whether the process runs under the system account.
    /// </summary>
    public static class EnvironmentHelper
    {
        private static bool? pInvokeOK = null;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// True on the Windows NT family; false on other platforms (e.g. Mono on Linux).
        /// </summary>
        public static bool IsWindows()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        /// <summary>
        /// Windows Vista is version 6.0.
        /// </summary>
        public static bool IsVistaOrHigher()
        {
            return IsWindows() && Environment.OSVersion.Version.Major >= 6;
        }

        public static bool IsWin10()
        {
            return IsWindows() && Environment.OSVersion.Version.Major >= 10;
        }

        /// <summary>
        /// True when a call into user32 succeeds. The answer is worked out once.
        /// </summary>
        public static bool PInvokeOK
        {
            get
            {
                if (pInvokeOK == null)
                {
                    try
                    {
                        pInvokeOK = IsWindows() && GetDesktopWindow() != IntPtr.Zero;
                    }
                    catch (Exception)
                    {
                        // DllNotFoundException or EntryPointNotFoundException where user32 is not there.
                        pInvokeOK = false;
                    }
                }
                return pInvokeOK.Value;
            }
        }

        /// <summary>
        /// True when the process runs under the local system account, as a service does.
        /// </summary>
        public static bool IsServiceSystemAccount()
        {
            if (!IsWindows())
            {
                return false;
            }
            try
            {
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    return identity.IsSystem;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
