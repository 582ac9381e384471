using System;
using System.Collections.Generic;
using ScanToPDF;
using ScanToPDF.Plugin;
namespace Vallator.ToolKit.PDF
{
	/// <summary>
	/// A stamp a plug-in asks to be drawn on the pages of the document being built.
	/// </summary>
	public interface IPDFStamp
	{
		/// <summary>
		/// A condition (expression) the page must meet for the stamp to be drawn; empty for every page.
		/// </summary>
		string Condition { get; }

		/// <summary>
		/// The stamp is drawn on the first page only.
		/// </summary>
		bool FirstPageOnly { get; }

		/// <summary>
		/// Draws the stamp on the page's PDF page.
		/// </summary>
		void DrawOnPDFPage(IScanToPDF scanToPDFInstance, DocumentProducerBase producer, ScanToPDFPage page, PDFStampingEventArgs e);
	}

	/// <summary>
	/// Passed to a stamping handler for one page. The handler may set Message, Action, Alignment,
	/// font and brush before the stamp is drawn.
	/// </summary>
	public class PDFStampingEventArgs : ScanToPDFCancelBaseEventArgs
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
		public GARSALIX.Components.PDF4NET.Graphics.Fonts.PDFFont PdfFont = null;
		public GARSALIX.Components.PDF4NET.Graphics.PDFBrush PdfColorBrush = null;
		/// <summary>
		/// The stamps the handlers ask to be drawn on the page.
		/// </summary>
		public List<IPDFStamp> PDFStamps = new List<IPDFStamp>();

		public PDFStampingEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, ScanToPDFPage page, string filePath, int pageNumber)
			: base(scanToPDFInstance)
		{
			this.PdfPage = page != null ? page.PDFPage : null;
			this.FilePath = filePath;
			this.PageImageFileName = page != null ? page.FilePath : string.Empty;
			this.PageNumber = pageNumber;
		}
		public PDFStampingEventArgs(GARSALIX.Components.PDF4NET.PDFPage pdfPage, string filePath, string pageImageFileName, int pageNumber)
			: base(null)
		{
			this.PdfPage = pdfPage;
			this.FilePath = filePath;
			this.PageImageFileName = pageImageFileName;
			this.PageNumber = pageNumber;
		}
	}
}
