using System.Windows.Forms;

namespace ScanToPDF.Scanning
{
    internal enum ColorMode { BlackWhite, Grayscale, Color }

    /// <summary>
    /// A scanning backend; IsAvailable tells whether it can be used on this machine.
    /// </summary>
    internal interface IScannerBackend
    {
        string Name { get; }
        bool IsAvailable { get; }
        /// <summary>
        /// Returns the scanners this backend can reach.
        /// </summary>
        System.Collections.Generic.IList<ScannerInfo> ListScanners();
        /// <summary>Lets the user pick a scanner.</summary>
        ScannerInfo SelectScanner(IWin32Window owner);
        /// <summary>Performs the scan; returns the scanned images.</summary>
        System.Collections.Generic.IList<ScanImage> Scan(IWin32Window owner, ScannerInfo scanner, ScanSettings settings);
    }
}
