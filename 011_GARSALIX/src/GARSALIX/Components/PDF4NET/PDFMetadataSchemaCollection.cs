using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Collection of PDFMetadataSchema objects.
    /// </summary>
    public class PDFMetadataSchemaCollection : PDFCollection<PDFMetadataSchema, PDFDocument>
    {
        #region Construct/Destruct

		/// <summary>
		/// Constructor. 
		/// </summary>
		internal PDFMetadataSchemaCollection(PDFDocument parent) : base(parent)
        {
        }

        #endregion
    }
}
