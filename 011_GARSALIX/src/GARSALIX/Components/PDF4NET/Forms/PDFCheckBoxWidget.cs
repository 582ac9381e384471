using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// Represents a checkbox form widget
	/// </summary>
	public class PDFCheckBoxWidget : PDFCheckWidget
	{
		/// <summary>
		/// Initializes a new instance of the <code>PDFCheckBoxWidget</code> class.
		/// </summary>
		public PDFCheckBoxWidget()
		{
		}

		/// <summary>
		/// Loads a checkbox from an existing widget object. All parsing happens in the
		/// PDFCheckWidget constructor.
		/// </summary>
		internal PDFCheckBoxWidget(PDFCosObject rawWidget)
			: base(rawWidget)
		{
		}
	}
}
