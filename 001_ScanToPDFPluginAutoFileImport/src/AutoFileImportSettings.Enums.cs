/*
 * Option values read by the import plug-in: name-clash handling when copying and how imports are
 * triggered.
 */
namespace ScanToPDF.Plugin.AutoFileImport
{
    public enum CopyMode
    {
        Overwrite,
        MakeUniqueFileNameUsingIncrementSuffix
    }

    public enum OperatingMode
    {
        None,
        Timer,
        Watch
    }
}
