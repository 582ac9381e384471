using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET.PDFFile
{
	/// <summary> Represnets information about an imported page.</summary>
	/// <remarks>
	/// Please look at <a href="pdf4net_Namespace.htm">GARSALIX.Components.PDF4NET Namespace</ a> for a full list of PDF Components.
	/// </remarks>
	public class PDFImportedPageInfo
	{
		private PDFRotationMode rotation;

		private PDFRectangle mediaBox;

		private PDFRectangle cropBox;

		private PDFRectangle artBox;

		private PDFRectangle trimBox;

		private PDFRectangle bleedBox;

		private PDFSeparationInfo separationInfo;

		/// <summary> Returns the rotation value for page. </summary>
		public PDFRotationMode Rotation => rotation;

		/// <summary> Returns the MediaBox value for page. </summary>
		public PDFRectangle MediaBox => mediaBox;

		/// <summary> Returns the CropBox value for page. </summary>
		public PDFRectangle CropBox => cropBox;

		/// <summary> Returns the ArtBox value for page. </summary>
		public PDFRectangle ArtBox => artBox;

		/// <summary> Returns the TrimBox value for page. </summary>
		public PDFRectangle TrimBox => trimBox;

		/// <summary> Returns the BleedBox value for page. </summary>
		public PDFRectangle BleedBox => bleedBox;

		/// <summary> Returns the SeparationInfo value for page. </summary>
		public PDFSeparationInfo SeparationInfo => separationInfo;

		internal PDFImportedPageInfo(PDFRotationMode rotation, PDFRectangle mediaBox, PDFRectangle cropBox, PDFRectangle artBox, PDFRectangle trimBox, PDFRectangle bleedBox, PDFSeparationInfo separationInfo)
		{
			this.rotation = rotation;
			this.mediaBox = mediaBox;
			this.cropBox = cropBox;
			this.artBox = artBox;
			this.trimBox = trimBox;
			this.bleedBox = bleedBox;
			this.separationInfo = separationInfo;
		}
	}
}
