/*
 * Ways a click can change which pages are selected.
 */
namespace ScanToPDF.Core
{
    internal enum SelectMode { Replace, Toggle, Range }
}
