using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF Rectangle (square) annotation.
	/// </summary>
	public class PDFRectangleAnnotation : PDFSCAnnotation
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PDFRectangleAnnotation"/> class.
		/// </summary>
		public PDFRectangleAnnotation() : base()
		{
			this.RawAnnotation.SetName(PDFCosName.Subtype, PDFCosName.Square);
			this.annotationType = PDFAnnotationType.Rectangle;
			// The default appearance is built only after the Square subtype has been set.
			this.OnAnnotationModified();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PDFRectangleAnnotation"/> class.
		/// </summary>
		public PDFRectangleAnnotation(string author, string contents) : this()
		{
			this.Author = author;
			this.Contents = contents;
		}


		/// <summary>
		/// Loaded rectangles keep the dictionary as read; no appearance is generated here.
		/// </summary>
		internal PDFRectangleAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			this.annotationType = PDFAnnotationType.Rectangle;
		}

	}
}
