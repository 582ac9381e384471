namespace Pdf4Net.Graphics
{
    /// <summary>
    /// CCITT coding of an image: Group 4 (/K &lt; 0), Group 3 one-dimensional (/K 0) or Group 3
    /// two-dimensional (/K &gt; 0).
    /// </summary>
    internal enum CompressionType
    {
        CCITTG4,
        CCITTG31D,
        CCITTG32
    }
}
