/*
 * Builds a new PDF or extends an existing one from a list of images. Each image becomes one page
 * sized to its physical dimensions, with optional invisible text under it and an optional stamp
 * over it. Every BuildPDFFile overload ends in BuildThePDF, which opens the target (trying
 * passwords if needed) or creates it. It then places pages as the AppendChoice asks, adds metadata
 * and encryption, and saves. Progress, password prompts and failures all go out through the
 * PDFBuildingEvent delegate. The preferences are held in a field that the helpers read, so
 * BuildThePDF sets it before calling any of them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Security;

using Vallator.Images;
using Vallator.ToolKit.Log;
using Vallator.ToolKit.PDF;

using ScanToPDF;
using ScanToPDF.Translators;


namespace Vallator.ToolKit.PDF
{
	/// <summary>
	/// The PDF class wraps the PDF pdfDoc class
	/// </summary>
	internal class PDF
	{
		/// <summary>
		/// Replaced at the start of every build; the create, append, information, viewer and
		/// encryption helpers read it.
		/// </summary>
		private PDFPreferences pdfPreferences = null;

		public PDF()
		{

		}

		/// <summary>
		/// Gets Start, Progress, End, Failure, Password and WrongPassword notifications. For
		/// Password, the handler's value in the args' Password property is read after the call
		/// returns.
		/// </summary>
		internal ProgressEvent PDFBuildingEvent;

		/// <summary>
		/// The overloads differ only in the metadata and page text they pass, and anything omitted
		/// goes on as null. Page text is keyed by image path in a Hashtable or by position in a
		/// string array.
		/// </summary>
		public bool BuildPDFFile(
			string destFile, Hashtable metaData, object[] imagesToAppend, Hashtable pageTextToAppend, 
			PDFPreferences pdfPreferences, AppendChoice appendChoice, int insertAfterPageNumber)
		{
			return BuildThePDF(destFile, metaData, imagesToAppend, pageTextToAppend, pdfPreferences, appendChoice, insertAfterPageNumber);
		}

		public bool BuildPDFFile(
			string destFile, Hashtable metaData, object[] imagesToAppend, string[] pageTextToAppend, 
			PDFPreferences pdfPreferences, AppendChoice appendChoice, int insertAfterPageNumber)
		{
			return BuildThePDF(destFile, metaData, imagesToAppend, pageTextToAppend, pdfPreferences, appendChoice, insertAfterPageNumber);
		}

		public bool BuildPDFFile(
			string destFile, object[] imagesToAppend, string[] pageTextToAppend, PDFPreferences pdfPreferences, AppendChoice appendChoice, int insertAfterPageNumber)
		{
			return BuildThePDF(destFile, null, imagesToAppend, pageTextToAppend, pdfPreferences, appendChoice, insertAfterPageNumber);
		}

		public bool BuildPDFFile(
			string destFile, object[] imagesToAppend, PDFPreferences pdfPreferences, AppendChoice appendChoice, int insertAfterPageNumber)
		{
			return BuildThePDF(destFile, null, imagesToAppend, null, pdfPreferences, appendChoice, insertAfterPageNumber);
		}

		public bool BuildPDFFile(
			string destFile, Hashtable metaData, object[] imagesToAppend, PDFPreferences pdfPreferences, AppendChoice appendChoice, int insertAfterPageNumber)
		{
			return BuildThePDF(destFile, metaData, imagesToAppend, null, pdfPreferences, appendChoice, insertAfterPageNumber);
		}

		/// <summary>
		/// Returns true only when SaveToFile succeeds. It returns false when the existing file
		/// could not be opened or the save threw a PDFException.
		/// </summary>
		private bool BuildThePDF(
			string destFile, Hashtable metaData, object[] imagesToAppend, object pageTextToAppend, 
			PDFPreferences pdfPreferences, AppendChoice appendChoice, int insertAfterPageNumber)
		{
			// For example, 4 images give a maximum of 7 steps.
			int maxProgress = imagesToAppend.Length + 3; // Number of images to place, meta data, encryption and save.
			
			this.pdfPreferences = pdfPreferences;

			bool fileSaved = false;
			// Create the document
			if (PDFBuildingEvent != null)
			{
				PDFProgressEventArgs pea = new PDFProgressEventArgs(PDFProgressEventArgs.ActionType.Start, 0, maxProgress, 1, 0);
				PDFBuildingEvent(this, pea);
			}
			
			PDFDocument pdfDoc = null;
			// Deleting first makes the next existence check take the create branch.
			if (File.Exists(destFile) && (appendChoice == AppendChoice.OverWrite))
			{
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceInfo, "Append mode is overwrite - deleting " + destFile);
				Vallator.Core.GlobalHelper.DeleteFile(destFile);
			}
			
			if (File.Exists(destFile))
			{
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "AppendPDFDocument(" + destFile + ")");
				pdfDoc = AppendPDFDocument(destFile);
				if (pdfDoc != null && appendChoice == AppendChoice.InsertAfterPage)
				{
					// A negative page number falls back to appending. A number past the last page
					// is clamped, so 12 on a 10-page document becomes 10.
					if (insertAfterPageNumber < 0) appendChoice = AppendChoice.InsertAtEnd;
					else if (insertAfterPageNumber > pdfDoc.Pages.Count) insertAfterPageNumber = pdfDoc.Pages.Count;
				}
			}
			else
			{
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "CreatePDFDocument()");
				pdfDoc = CreatePDFDocument();
				// A new document has no pages to insert among, so every mode acts as appending.
				appendChoice = AppendChoice.InsertAtEnd;
			}
			
			// When the file could not be opened, nothing is saved and no End event is raised.
			if (pdfDoc != null)
			{
				// Add what needs to be added to the document
				int i = 0;
				foreach (object image in imagesToAppend)
				{
					PDFPage pdfPage = new PDFPage();
					// Offsetting by i keeps the images in their given order. With InsertAfterPage
					// and page number 3, the pages go to indices 3, 4, 5 and so on.
					if (appendChoice == AppendChoice.InsertAtEnd || appendChoice == AppendChoice.OverWrite)
						pdfDoc.AddPage(pdfPage);
					else if (appendChoice == AppendChoice.InsertAtStart)
						pdfDoc.InsertPage(i, pdfPage);
					else if (appendChoice == AppendChoice.InsertAfterPage)
						pdfDoc.InsertPage(insertAfterPageNumber + i, pdfPage);

					SetPDFPageSize(pdfPage, image);

					if (pageTextToAppend != null)
					{
						string textToInline = "";
						if (pageTextToAppend is Hashtable)
						{
							// The key is the image itself cast to string, so it matches only
							// images given as file paths. A failed cast leaves the text empty, and
							// a missing key gives null; either way the check below skips the text.
							try{textToInline = (string) ((Hashtable)pageTextToAppend)[(string)image];}
							catch{}
						}
						else
						{
							// An index past the end of the array throws, which is caught and
							// leaves the text empty.
							try{textToInline = ((string[])pageTextToAppend)[i];}
							catch{}
						}
						// Text goes onto the page before the image, so the image is drawn over it.
						if (textToInline != null && textToInline.Length > 0) WriteTransparentText(pdfPage, textToInline);
					}

					PlaceImage(pdfPage, image);
					if (this.pdfPreferences.stampIt) WriteScanToPDFStamp(pdfPage);

					i++;
					TriggerProgressEvent(PDFProgressEventArgs.ActionType.Progress, i, maxProgress);
				} // foreach (object image in imagesToAppend)

				// A step is counted for metadata even when there is none, which keeps the count in
				// line with maxProgress.
				i++;
				if (metaData != null)
					WriteMetaData(pdfDoc, "http://ns.adobe.com/pdfx/1.3/", "pdfx", metaData);

				TriggerProgressEvent(PDFProgressEventArgs.ActionType.Progress, i, maxProgress);
				i++;
				
				if (pdfPreferences.useSecurity)
				{
					Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "Encrypting PDF doc");
					EncryptFile(pdfDoc);
					TriggerProgressEvent(PDFProgressEventArgs.ActionType.Progress, i, maxProgress);
				}
				
				try
				{
					Trace.WriteLineIf(MainFrame.traceSwitch.TraceInfo, "SavePDF(" + destFile + ")");
					pdfDoc.SaveToFile(destFile);
					// The counter advances only after a successful save, so End reports one step
					// less after a failure.
					i++;
					fileSaved = true;
				}
				catch (GARSALIX.Components.PDF4NET.PDFException pex)
				{
					if (PDFBuildingEvent != null)
					{
						PDFProgressEventArgs pea = new PDFProgressEventArgs(PDFProgressEventArgs.ActionType.Failure, 0, maxProgress, 1, i);
						pea.ex = pex;
						pea.FileName = destFile;
						PDFBuildingEvent(this, pea);
					}
				}
				finally 
				{
					// End is raised on both success and failure. Exceptions other than
					// PDFException propagate after it.
					TriggerProgressEvent(PDFProgressEventArgs.ActionType.End, i, maxProgress);
				}
			} // if (pdfDoc != null)
			return fileSaved;
		}

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		private void TriggerProgressEvent(PDFProgressEventArgs.ActionType actionType, int i, int maxProgress)
		{
			if (PDFBuildingEvent != null)
			{
				PDFProgressEventArgs pea = new PDFProgressEventArgs(actionType, 0, maxProgress, 1, i);
				PDFBuildingEvent(this, pea);
			}
		}

		/// <summary>
		/// Document information and viewer preferences are set only on new documents; appended
		/// files keep their own.
		/// </summary>
		private PDFDocument CreatePDFDocument()
		{
			PDFDocument pdfDoc = new PDFDocument();
			if (pdfPreferences != null)
			{
				SetDocumentInformation(pdfDoc);
				SetDocumentPreferences(pdfDoc);
			}
			return pdfDoc;
		}

		/// <summary>
		/// First opens without a password. A parser error then leads to tries with the master
		/// password, then the user password, then one asked from the handler. Any other exception
		/// raises Failure. The result is null whenever every attempt fails.
		/// </summary>
		private PDFDocument AppendPDFDocument(string pdfFileName)
		{
			PDFDocument pdfDoc = null;
			try
			{
				pdfDoc = new PDFDocument(pdfFileName);
			}
			catch (PDFParserException) // File won't open - do we need a password?
			{
				if (pdfPreferences.masterPassword.Length > 0) pdfDoc = AppendToEncryptedPDFDocument(pdfFileName, pdfPreferences.masterPassword);
				if (pdfDoc == null && pdfPreferences.userPassword.Length > 0) pdfDoc = AppendToEncryptedPDFDocument(pdfFileName, pdfPreferences.userPassword);

				if (pdfDoc == null && PDFBuildingEvent != null)
				{
					PDFProgressEventArgs pea = new PDFProgressEventArgs(PDFProgressEventArgs.ActionType.Password, pdfFileName);
					PDFBuildingEvent(this, pea);
					// An empty reply ends the attempt with null, without raising WrongPassword.
					if (pea.Password.Length > 0)	pdfDoc = AppendToEncryptedPDFDocument(pdfFileName, pea.Password);
					else return null;
				}

				if (pdfDoc == null && PDFBuildingEvent != null)
				{
					PDFProgressEventArgs pea = new PDFProgressEventArgs(PDFProgressEventArgs.ActionType.WrongPassword);
					pea.minValue = 0;
					pea.step = 1;
					pea.FileName = pdfFileName;
					PDFBuildingEvent(this, pea);
				}
			}
			catch (Exception ex)
			{
				if (PDFBuildingEvent != null) 
				{
					PDFProgressEventArgs pea = new PDFProgressEventArgs(PDFProgressEventArgs.ActionType.Failure);
					pea.minValue = 0;
					pea.step = 1;
					pea.ex = ex;
					pea.FileName = pdfFileName;
					PDFBuildingEvent(this, pea);
				}
			}
			return pdfDoc;
		}

		/// <summary>
		/// The password is sent as ASCII bytes, so non-ASCII characters become '?'. A wrong
		/// password shows as a parser exception and yields null.
		/// </summary>
		private PDFDocument AppendToEncryptedPDFDocument(string pdfFileName, string givenPassword)
		{
			PDFDocument pdfDoc = null;
			try
			{
				// Convert the password to a byte array;
				byte[] pwBytes = new ASCIIEncoding().GetBytes(givenPassword);
				// Re-try
				pdfDoc = new PDFDocument(pdfFileName, pwBytes);
			}
			catch (PDFParserException) 
			{
				// Wrong password.
			}
			return pdfDoc;
		}

		/// <summary>
		/// Accepts an Image, a MemoryStream or a file path. Size in inches is pixels divided by
		/// DPI, so 2550x3300 pixels at 300 DPI gives an 8.5x11 inch page, which is then converted
		/// to PDF units.
		/// </summary>
		private static void SetPDFPageSize(PDFPage pdfPage, object imageToAppend)
		{
			Image image = null;
			if (imageToAppend is Image) image = (Image) imageToAppend;
			else if (imageToAppend is MemoryStream) image = Image.FromStream((MemoryStream)imageToAppend);
			else if (imageToAppend is string) image = ImageHelper.ImageFromFile((string)imageToAppend); // Expecting file path
			
			// PDF is in different unit form: we should convert it.
			PDFInchLogicalUnit convertor = new PDFInchLogicalUnit();
			float width = (image.Width/(float)image.HorizontalResolution);
			float height = (image.Height/(float)image.VerticalResolution);
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceInfo, "SetPDFPageSize(" + width.ToString() +"," +  height.ToString()+ ")");
			pdfPage.Width = convertor.ToPDFUnitX(width);
			pdfPage.Height = convertor.ToPDFUnitY(height);
		}

		/// <summary>
		/// An exception on any field leaves that field and the later ones unset without stopping
		/// the build. The Creator field includes the running product version.
		/// </summary>
		private void SetDocumentInformation(PDFDocument pdfDoc)
		{
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "SetDocumentInformation()");
   
			try
			{
				pdfDoc.DocumentInformation.Author = pdfPreferences.author;
				pdfDoc.DocumentInformation.Title = pdfPreferences.title;
				pdfDoc.DocumentInformation.Subject = pdfPreferences.subject;
				pdfDoc.DocumentInformation.Keywords = pdfPreferences.keywords;
				string creator = "ScanToPDF " + Application.ProductVersion + " (http://www.imaging-tools.example)";
				pdfDoc.DocumentInformation.Creator = creator;
			}
			catch
			{
			}
		}   

		/// <summary>
		/// As with document information, an exception leaves the remaining viewer settings
		/// untouched.
		/// </summary>
		private void SetDocumentPreferences(PDFDocument pdfDoc)
		{
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "SetDocumentPreferences()");
			try
			{
				pdfDoc.ViewerPreferences.PageLayout = pdfPreferences.pageLayout;
				pdfDoc.ViewerPreferences.FitWindow = pdfPreferences.fitWindow;
				pdfDoc.ViewerPreferences.DisplayMode = pdfPreferences.displayMode;            
				pdfDoc.ViewerPreferences.HideMenubar = pdfPreferences.hideMenubar;  
				pdfDoc.ViewerPreferences.HideToolbar = pdfPreferences.hideToolbar;
				pdfDoc.ViewerPreferences.HideWindowUI = pdfPreferences.hideWindowUI;
				pdfDoc.ViewerPreferences.DisplayDocTitle = pdfPreferences.displayDocTitle;
			}
			catch
			{
			}
		}   

		/// <summary>
		/// An Image is first turned into a memory stream; objects of any other type add nothing to
		/// the page.
		/// </summary>
		private static void PlaceImage(PDFPage pdfPage, object imageToAppend)
		{
			if (imageToAppend is Image) PlaceImageStream(pdfPage, ImageHelper.GetMemoryStream((Image) imageToAppend));
			else if (imageToAppend is MemoryStream) PlaceImageStream(pdfPage, (MemoryStream) imageToAppend);
			else if (imageToAppend is string) // Expecting file path
			{
				PlaceImageFile(pdfPage, (string)imageToAppend);
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceInfo, "PlaceImageFile(" + (string)imageToAppend + ")");
			}
		}

		private static void PlaceImageStream(PDFPage pdfPage, MemoryStream imageStream)
		{
			// Draws from the page origin across the full page size, keeping the image's aspect
			// ratio.
			pdfPage.Canvas.DrawImage(imageStream, 0, 0, pdfPage.LogicalUnit.ToPDFUnitX(pdfPage.Width), pdfPage.LogicalUnit.ToPDFUnitX(pdfPage.Height), 0, KeepAspectRatio.KeepBoth);
		}

		private static void PlaceImageFile(PDFPage pdfPage, string imageFilePath)
		{
			pdfPage.Canvas.DrawImage(imageFilePath, 0, 0, pdfPage.LogicalUnit.ToPDFUnitX(pdfPage.Width), pdfPage.LogicalUnit.ToPDFUnitX(pdfPage.Height), 0, KeepAspectRatio.KeepBoth);
		}

		/// <summary>
		/// Font sizes scale with the page (height/30 and width/40), so a 792-unit-high page gets a
		/// 26.4 size. The stamp is drawn twice: along the bottom edge, and rotated 270 degrees
		/// along the right edge. Each copy has a link strip with a zero-width pen.
		/// </summary>
		private static void WriteScanToPDFStamp(PDFPage pdfPage)
		{
			PDFFont pdfFont = new PDFFont(FontFace.Helvetica, (pdfPage.Height/30));
			PDFFont pdfFont2 = new PDFFont(FontFace.Helvetica, (pdfPage.Width/40));
			PDFColor pdfRed = new PDFColor(Color.Red);
			PDFBrush pdfRedBrush = new PDFBrush(pdfRed);
			float densableTextLength = pdfPage.Width - 50 ;

			pdfPage.Canvas.DrawText("Produced with ScanToPDF", pdfFont, null, pdfRedBrush, 0, pdfPage.Height, 0, TextAlign.BottomLeft);
			pdfPage.Canvas.DrawText("www.imaging-tools.example", pdfFont2, null, pdfRedBrush, densableTextLength, pdfPage.Height, 0, TextAlign.BottomRight);
			pdfPage.Canvas.DrawAreaWebLink("http://www.imaging-tools.example/", 0, pdfPage.Height - pdfFont.Size, pdfPage.Width, pdfFont.Size, new PDFPen(new PDFColor(), 0));

			pdfPage.Canvas.DrawText("Produced with ScanToPDF", pdfFont, null, pdfRedBrush, pdfPage.Width, 0, 270, TextAlign.TopLeft);
			pdfPage.Canvas.DrawText("www.imaging-tools.example", pdfFont2, null, pdfRedBrush, pdfPage.Width, pdfPage.Height - 50, 270, TextAlign.TopRight);
			pdfPage.Canvas.DrawAreaWebLink("http://www.imaging-tools.example/", pdfPage.Width - pdfFont.Size, 0, pdfFont.Size, pdfPage.Height, new PDFPen(new PDFColor(), 0));
		}

		/// <summary>
		/// Font size is page height/100. A transparent pen and brush leave the text in the page
		/// content but not visible, and the box stops 1 unit short of the page edges.
		/// </summary>
		private static void WriteTransparentText(PDFPage pdfPage, string text)
		{
			PDFFont pdfFont = new PDFFont(FontFace.Helvetica, (pdfPage.Height/100));
			PDFColor clrText = new PDFColor(Color.Transparent);
			pdfPage.Canvas.DrawTextBox(text, pdfFont, new PDFPen(clrText), new PDFBrush(clrText), 0, 0, pdfPage.Width-1, pdfPage.Height-1);
		}

		/// <summary>
		/// Reads the pdfPreferences field, so it must run after a build has set it. It applies a
		/// 128-bit key, ASCII user and owner passwords, and the four permission flags.
		/// </summary>
		public void EncryptFile(PDFDocument pdfDoc)
		{
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "EncryptFile()");
			
			PDFSecurityManager pdfSecMgr = new PDFSecurityManager();
			pdfDoc.SecurityManager = new PDFSecurityManager();

			pdfDoc.SecurityManager.KeySize = EncryptionKeySize.Use128BitKey;
			pdfDoc.SecurityManager.UserPassword = Encoding.ASCII.GetBytes(pdfPreferences.userPassword);
			pdfDoc.SecurityManager.OwnerPassword = Encoding.ASCII.GetBytes(pdfPreferences.masterPassword);

			pdfDoc.SecurityManager.AllowPrint = pdfPreferences.allowPrint;
			pdfDoc.SecurityManager.FullQualityPrint = pdfPreferences.allowFullQualityPrint;
			pdfDoc.SecurityManager.AllowModifyDocument = pdfPreferences.allowModifyDocument;				   
			pdfDoc.SecurityManager.AllowExtractContent = pdfPreferences.allowExtractContent;			   
		}

		/// <summary>
		/// Every key and value must be a string, or the cast throws. StoreSchemaInDocInfo also
		/// copies the entries into the document information dictionary.
		/// </summary>
		private static void WriteMetaData(PDFDocument pdfDoc, string schemaName, string schemaPrefix, Hashtable metaData)
		{
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "WriteMetaData()");

			PDFMetadataSchema pdfSchema = new PDFMetadataSchema();
			pdfSchema.Name = schemaName;
			pdfSchema.NamespacePrefix = schemaPrefix;
			pdfSchema.StoreSchemaInDocInfo = true;

			IDictionaryEnumerator e = metaData.GetEnumerator();
			while (e.MoveNext())
			{
				pdfSchema[(string)e.Key] = (string) e.Value;
			}
			pdfDoc.MetadataSchemas.Add(pdfSchema);
		}
	}
}
