using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF Squiggly annotation.
	/// </summary>
	/// <remarks>
	/// <para>The squiggly annotation displays a jagged underline under a portion of text in a document.</para>
	/// </remarks>
	public class PDFSquigglyAnnotation : PDFTextMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFSquigglyAnnotation"/>.
		/// </summary>
		public PDFSquigglyAnnotation() : base()
		{
			this.RawAnnotation.SetName(PDFCosName.Subtype, "/Squiggly");
			// Text marks default to red and build their appearance only after the subtype and
			// colour are set.
			this.Color = new PDFRgbColor(255, 0, 0); //Red
			this.annotationType = PDFAnnotationType.Squiggly;
			this.OnAnnotationModified();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFSquigglyAnnotation"/>.
		/// </summary>
		public PDFSquigglyAnnotation(string author, string contents) : this()
		{
			this.Author = author;
			this.Contents = contents;
		}



		/// <summary>
		/// Loaded squiggly marks keep their stored colour and appearance.
		/// </summary>
		internal PDFSquigglyAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			this.annotationType = PDFAnnotationType.Squiggly;
		}
	}
}
