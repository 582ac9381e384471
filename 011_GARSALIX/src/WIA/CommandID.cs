/*
 * Groups string constants naming WIA device commands, each a GUID in braces. The class is
 * abstract, so it only holds the constants; being const, their values are compiled into every
 * caller, and changing one means rebuilding those callers.
 */
using System.Runtime.InteropServices;

namespace WIA
{
    [Guid("5131AB08-ADB4-480F-BEE1-1ECE4EF64065")]
    abstract public class CommandID
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public const string wiaCommandSynchronize = "{9B26B7B2-ACAD-11D2-A093-00C04F72DC3C}";

        [MarshalAs(UnmanagedType.LPStr)]
        public const string wiaCommandTakePicture = "{AF933CAC-ACAD-11D2-A093-00C04F72DC3C}";

        [MarshalAs(UnmanagedType.LPStr)]
        public const string wiaCommandDeleteAllItems = "{E208C170-ACAD-11D2-A093-00C04F72DC3C}";

        [MarshalAs(UnmanagedType.LPStr)]
        public const string wiaCommandChangeDocument = "{04E725B0-ACAE-11D2-A093-00C04F72DC3C}";

        [MarshalAs(UnmanagedType.LPStr)]
        public const string wiaCommandUnloadDocument = "{1F3B3D8E-ACAE-11D2-A093-00C04F72DC3C}";

    }
}
