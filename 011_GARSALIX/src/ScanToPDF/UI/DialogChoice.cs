namespace ScanToPDF.UI
{
    /// <summary>Three-way dialog outcome.</summary>
    internal enum DialogChoice { Primary, Secondary, Cancel }
}
