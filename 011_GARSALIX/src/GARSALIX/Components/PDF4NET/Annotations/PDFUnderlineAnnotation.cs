using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF Underline annotation.
	/// </summary>
	/// <remarks>
	/// <para>The underline annotation is used to add underline to a portion of text in a document.</para>
	/// </remarks>
	public class PDFUnderlineAnnotation : PDFTextMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFUnderlineAnnotation"/>.
		/// </summary>
		public PDFUnderlineAnnotation() : base()
		{
			// The subtype and red colour are set before OnAnnotationModified builds the
			// appearance.
			this.RawAnnotation.SetName(PDFCosName.Subtype, "/Underline");
			this.Color = new PDFRgbColor(255, 0, 0); //Red
			this.annotationType = PDFAnnotationType.Underline;
			this.OnAnnotationModified();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFUnderlineAnnotation"/>.
		/// </summary>
		public PDFUnderlineAnnotation(string author, string contents) : this()
		{
			this.Author = author;
			this.Contents = contents;
		}



		/// <summary>
		/// Loaded underlines keep their stored colour and appearance.
		/// </summary>
		internal PDFUnderlineAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			this.annotationType = PDFAnnotationType.Underline;
		}
	}
}
