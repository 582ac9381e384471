/*
 * Plain data passed between the scanner backend and its callers: requested scan options, a
 * scanner's id and name, and one image's bytes and resolution.
 */
namespace ScanToPDF.Scanning
{
    internal sealed class ScanSettings
    {
        /// <summary>When set, the scanner's own options dialog is shown first.</summary>
        public bool UseDriverDialog;
        public int Dpi = 300;
        public ColorMode Color = ColorMode.Color;
    }

    internal sealed class ScannerInfo
    {
        public string Id;
        public string Name;
        public override string ToString() { return Name; }
    }

    internal sealed class ScanImage
    {
        public byte[] Data;
        public float Dpi;
    }
}
