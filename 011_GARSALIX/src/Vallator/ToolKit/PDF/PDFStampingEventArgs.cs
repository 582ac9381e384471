using System;
namespace Vallator.ToolKit.PDF
{
	/// <summary>
	/// Passed to a stamping handler for one page. The handler may set Message, Action, Alignment,
	/// font and brush before the stamp is drawn.
	/// </summary>
	public class PDFStampingEventArgs : System.EventArgs
	{
		public enum StampActionType : short
		{
			None = 0,
			Horizontal = 1,
			Diagonal = 2
		}
		public GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign Alignment = GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign.MiddleLeft;
		/// <summary>
		/// The default is a diagonal stamp, so a handler that only sets Message still gets one.
		/// </summary>
		public StampActionType Action = StampActionType.Diagonal;
		public string Message = string.Empty;
		public int PageNumber = 0;
		public string FilePath = string.Empty;
		public string PageImageFileName = string.Empty;
		public GARSALIX.Components.PDF4NET.PDFPage PdfPage = null;
		public GARSALIX.Components.PDF4NET.Graphics.PDFFont PdfFont = null;
		public GARSALIX.Components.PDF4NET.Graphics.PDFBrush PdfColorBrush = null;
		public PDFStampingEventArgs(GARSALIX.Components.PDF4NET.PDFPage pdfPage, string filePath, string pageImageFileName, int pageNumber)
		{
			this.PdfPage = pdfPage;
			this.FilePath = filePath;
			this.PageImageFileName = pageImageFileName;
			this.PageNumber = pageNumber;
		}
	}
}
