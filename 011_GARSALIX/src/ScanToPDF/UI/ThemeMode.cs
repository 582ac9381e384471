/*
 * The two colour themes the interface can use.
 */
using ScanToPDF.UI;

namespace ScanToPDF.UI
{
    internal enum ThemeMode { Dark, Light }
}
