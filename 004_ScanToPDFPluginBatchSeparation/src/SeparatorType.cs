using System;


namespace ScanToPDF.Plugin.BatchSeparation
{
    /// <summary>
    /// Bit flags that can be combined. Value 1 is unused, and 0 means no separator.
    /// </summary>
    [Flags]
    public enum SeparatorType : int
    {
        /// <summary>
        /// Barcoded page text pattern.
        /// </summary>
        Barcoded = 2,
        /// <summary>
        /// Mostly black page.
        /// </summary>
        Black = 4,
        /// <summary>
        /// Mostly white page.
        /// </summary>
        Blank = 8,
        /// <summary>
        /// An expression separator (not really a tangible separator but a split by expression as such).
        /// </summary>
        ChangingExpression = 16
    }
}
