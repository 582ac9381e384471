namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represent a collection of FDF fields <see cref="FDFField"/>.
    /// </summary>
    public class FDFFieldCollection : PDFCollection<FDFField, FDFFile>
    {
        /// <summary>
        /// Items belong to the FDFFile passed in as the parent.
        /// </summary>
        internal FDFFieldCollection(FDFFile parent) : base(parent) { }
    }
}
