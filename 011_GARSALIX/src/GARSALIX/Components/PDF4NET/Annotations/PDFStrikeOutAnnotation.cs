using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF Strike Out annotation.
	/// </summary>
	/// <remarks>
	/// <para>The strike out annotation allows text to be marked as deleted in a document.</para>
	/// </remarks>
	public class PDFStrikeOutAnnotation : PDFTextMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFStrikeOutAnnotation"/>.
		/// </summary>
		public PDFStrikeOutAnnotation() : base()
		{
			this.RawAnnotation.SetName(PDFCosName.Subtype, "/StrikeOut");
			// The subtype and red colour are set before OnAnnotationModified builds the
			// appearance.
			this.Color = new PDFRgbColor(255, 0, 0); //Red
			this.annotationType = PDFAnnotationType.StrikeOut;
			this.OnAnnotationModified();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFStrikeOutAnnotation"/>.
		/// </summary>
		public PDFStrikeOutAnnotation(string author, string contents) : this()
		{
			this.Author = author;
			this.Contents = contents;
		}


		/// <summary>
		/// Loaded strike-outs keep their stored colour and appearance.
		/// </summary>
		internal PDFStrikeOutAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			this.annotationType = PDFAnnotationType.StrikeOut;
		}
	}
}
