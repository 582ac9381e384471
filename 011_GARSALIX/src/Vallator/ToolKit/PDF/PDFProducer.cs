/*
 * Builds PDF files from ScanToPDF documents with the PDF4NET library, and splits an existing PDF
 * into one file per page. A build validates the preferences and then either opens the existing
 * output file to add pages or creates a new document. It places each page's content (a page
 * supplied by a plugin or the captured image file), then stamps, a demo watermark and OCR text,
 * and then applies bookmarks, document information, metadata, signing and security before writing
 * the file page by page. Plugins take part through named events whose arguments can cancel a step
 * or ask for a retry. The outputPDFDoc field carries a document from CreateAppendDoc into the next
 * BuildTheDocument, and a build that gets past its save check disposes and clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Security;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.PDFFile;
using ScanToPDF;


namespace Vallator.ToolKit.PDF
{

    /// <summary>
    /// PDFProducer uses the PDF4NET library to produce PDF output files
    /// </summary>
    public class PDFProducer : ScanToPDF.Plugin.DocumentProducerBase
    {
        /// <summary>
        /// Assigned to the SerialNumber of every document this class creates, opens or splits,
        /// before that document is used further.
        /// </summary>
        private const string PDF4NETSerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

        /// <summary>
        /// The current PDF document object
        /// </summary>
        public PDFDocument outputPDFDoc;
        /// <summary>
        /// Starts false and is set only by ValidatePreferences. Once true, BuildTheDocument and
        /// CreateAppendDoc skip validation, so the ActivePDFPreferences chosen at that point stay
        /// in force for later builds.
        /// </summary>
        private bool preferencesValidated;

        /// <summary>
        /// Constructor for the PDFProducer base class
        /// </summary>
        public PDFProducer():base()
        {
            // Every event handler and the active preferences start out null. CreatedByScanToPDF
            // stays false until a document is created here or an existing one is opened and its
            // Producer is checked.
            scanToPDFInstance = null;
            outputPDFDoc = null;
            PDFProgressEvent = null;
            PDFStampingEvent = null;
            PDFBookmarkingEvent = null;

            ActivePDFPreferences = null;
            CreatedByScanToPDF = false;
        }

        #region static methods

        /// <summary>
        /// Get the version from the PDF API assembly
        /// </summary>
        /// <returns>the assembly version</returns>
        public static Version GetVersion()
        {
            // Reads the version of the assembly that defines PDFDocument, which is the PDF
            // library's version and not the version of this producer.
            return typeof(GARSALIX.Components.PDF4NET.PDFDocument).Assembly.GetName().Version;
        }
        #endregion

        /// <summary>
        /// Validates preferences underpinning document build process
        /// </summary>
        /// <param name="scanToPDFInstance">the owning application instance</param>
        /// <param name="pdfPreferences">the PDF prefs instance which may or may not override current properties</param>
        /// <param name="errorMsg">output parameter with optional details of problem</param>
        /// <returns>true if OK else false</returns>
        public override bool ValidatePreferences(ScanToPDF.Plugin.IScanToPDF scanToPDFInstance, PDFPreferences pdfPreferences, out string errorMsg)
        {
            // errorMsg stays null unless a conflict is found. A null pdfPreferences returns false
            // with no message and leaves ActivePDFPreferences and preferencesValidated as they
            // were.
            errorMsg = null;
            if (null!=pdfPreferences)
            {
                // The preferences become active before they are checked, so an invalid set still
                // replaces the earlier ActivePDFPreferences.
                ActivePDFPreferences = pdfPreferences;
                ActivePDFPreferences.scanToPDFInstance = scanToPDFInstance;

                bool isValid = true;
                // PDF/A output combined with PDF security is the only rejected combination. For
                // example, UsePDFAFormat true and UsePDFSecurity true gives isValid false and one
                // problem line in the message.
                if (pdfPreferences.UsePDFAFormat)
                {
                    List<string> problemsList = new List<string>();
                    if (pdfPreferences.UsePDFSecurity)
                    {
                        problemsList.Add(this.scanToPDFInstance.Localiser.ResourceString("Error.PDFA.NoEncryptionCompliance"));
                        isValid = false;
                    }

                    if (!isValid)
                    {
                        // Problems are joined with newlines and inserted as the argument of the
                        // localised Error.InvalidPreferences string. The caller then shows that
                        // string in a message box.
                        string problems = string.Join("\n", problemsList.ToArray());
                        errorMsg = this.scanToPDFInstance.Localiser.ResourceString("Error.InvalidPreferences", problems);
                    }
                }

                // Set only when valid, so a later build validates invalid preferences again.
                preferencesValidated = isValid;

                return isValid;
            }

            // A null preferences object fails validation silently, because errorMsg is still null
            // and the callers show a message only when it has text.
            return false;
        }

        /// <summary>
        /// Create and write a PDF document 
        /// </summary>
        /// <remarks>A document object model for the PDF is built in memory. When that's complete it is used when writing the PDF output file</remarks>
        /// <param name="outputDocument">the document which contains a list of all the wanted pages</param>
        /// <param name="pdfPreferences">the preferences object which may of may not override current properties</param>
        /// <param name="saveCancellationReason">the reason if cancelled</param>
        /// <returns>true if saved else false</returns>
        public override bool BuildTheDocument(ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out ScanToPDF.Plugin.SaveCancellationReason saveCancellationReason)
        {
            bool docSaved = true;
            // On every return path other than the failures handled below, the cancellation reason
            // stays None, including when a plugin cancels the start of the build.
            saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.None;

            string errorMsg = null;
            // Validation runs here only when ValidatePreferences has not already passed. An
            // earlier successful call leaves the preferences set then in force, and pdfPreferences
            // is ignored.
            if (!this.preferencesValidated && !ValidatePreferences(scanToPDFInstance, pdfPreferences, out errorMsg))
            {
                // A message box appears only when validation produced text. Null preferences
                // therefore cancel with the InvalidPreferences reason but without any dialog.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    scanToPDFInstance.ScanToPDFUI.MessageBox(ScanToPDF.Plugin.MessageBoxType.Error, errorMsg);
                }

                saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.InvalidPreferences;
                return false;
            }

            // The progress maximum is one step per page in the document plus three for the
            // document-level stages after the page loop. For example, 5 pages give restep = 8.
            // Pages that are skipped still count toward this maximum.
            int restep = outputDocument.Count + 3;
            bool retVal = false;

            // Send a marker for a new build 
            scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.Minimum, string.Empty, 0, restep, 1, 0), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);

            // The start-of-build arguments carry attempt number 0 and no exception, which marks
            // this as a first notification and not a retry.
            ScanToPDF.Plugin.DocumentOperationEventArgs eventArgs = new ScanToPDF.Plugin.DocumentOperationEventArgs(scanToPDFInstance, outputDocument, 0, null);

            // plugInDocumentOperation forces all plugins to reset
            scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", eventArgs, ScanToPDF.Plugin.EventTriggerId.DocumentStartBuild);
            // A plugin cancelling DocumentStartBuild ends the build before any document is opened,
            // with false returned and the cancellation reason left as None.
            if (eventArgs.Cancel)
            {
                return false;
            }

            bool saveAllowed = true;

            // Append path: the output file exists and the choice is anything except OverWrite. An
            // outputPDFDoc left by CreateAppendDoc is reused; otherwise the existing file is
            // opened here.
            if (File.Exists(outputDocument.OutputFilePath) && outputDocument.AppendChoice != ScanToPDF.AppendChoice.OverWrite)
            {
                if (null == this.outputPDFDoc)
                {
                    this.outputPDFDoc = AppendPDFDocument(outputDocument);
                }

                // OutputIOStatus is set to Append even if the open failed and outputPDFDoc is
                // null. In that case the build then skips straight to returning false.
                outputDocument.OutputIOStatus = ScanToPDF.Plugin.OutputIOStatus.Append;

                // PDF/A output cannot be applied to a file this product did not produce, so the
                // user is asked whether to continue. Any answer greater than zero allows the save.
                // Otherwise page placement and writing are skipped and false is returned.
                if (ActivePDFPreferences.UsePDFAFormat && !CreatedByScanToPDF)
                {
                    string question = scanToPDFInstance.Localiser.ResourceString("Warning.CannotPDFAOnExternalPDFFiles", scanToPDFInstance.VallatorProductName);
                    saveAllowed = scanToPDFInstance.ScanToPDFUI.MessageBoxQuestion(ScanToPDF.Plugin.MessageBoxType.Warning, question, null, ScanToPDF.Plugin.MessageBoxButtonType.YesNo, true) > 0;
                }

                // Paranoid check
                if (outputDocument.AppendChoice == ScanToPDF.AppendChoice.InsertAfterPage)
                {
                    // A negative insertion page falls back to appending. A page number beyond the
                    // end is clamped, for example 12 on a 10-page document becomes 10, so the new
                    // pages go after the last page.
                    if (outputDocument.InsertionPageNumber < 0)
                    {
                        outputDocument.AppendChoice = ScanToPDF.AppendChoice.InsertAtEnd;
                    }
                    else if (outputDocument.InsertionPageNumber > this.outputPDFDoc.Pages.Count)
                    {
                        outputDocument.InsertionPageNumber = this.outputPDFDoc.Pages.Count;
                    }
                }
            }
            else
            {
                // New-document path, taken when the file is missing or OverWrite was chosen. The
                // status records whether an existing file will be replaced. The choice is forced
                // to InsertAtEnd so the placement code below appends.
                outputPDFDoc = CreatePDFDocument();
                outputDocument.OutputIOStatus = File.Exists(outputDocument.OutputFilePath) ? ScanToPDF.Plugin.OutputIOStatus.Overwrite : ScanToPDF.Plugin.OutputIOStatus.Create;
                outputDocument.AppendChoice = ScanToPDF.AppendChoice.InsertAtEnd;
            }

            // outputPDFDoc is null when the append open was cancelled or failed. Both that case
            // and a declined PDF/A warning skip all building and writing, and the method returns
            // false.
            if (null != this.outputPDFDoc && saveAllowed)
            {
                outputPDFDoc.SerialNumber = PDF4NETSerialNumber;
                // The preferences' version value is cast numerically into the library's
                // PDFVersion, so the two enums must keep matching numeric values.
                outputPDFDoc.PDFVersion = (GARSALIX.Components.PDF4NET.PDFVersion)ActivePDFPreferences.pdfVersion;

                // currModStep starts at -1 so the first placed page gets 0, and after the loop it
                // keeps counting the document-level progress steps. newPageIndex is the position
                // passed to stamps. newPageCount counts placed pages and is reduced when the
                // bookmarking plugins drop pages.
                int currModStep = -1;
                int newPageIndex = -1;
                int newPageCount = 0;

                foreach (ScanToPDFPage outputPage in outputDocument)
                {
                    // pageAlreadyHasImage marks content supplied by a plugin, which is neither
                    // resized nor drawn from the image file. A plugin can also switch off OCR text
                    // for its page through includeOCR.
                    bool pageAlreadyHasImage = false;
                    bool includeOCR = true;

                    if (outputPage == null)
                    {
                        if (scanToPDFInstance.TraceSwitch.TraceError)
                        {
                            scanToPDFInstance.WriteLine("Skip page (null)");
                        }
                        continue;
                    }

                    // Any PDFPage attached to this page object by an earlier build is cleared, so
                    // only content produced in this pass is added.
                    outputPage.PDFPage = null;

                    if (!outputPage.IncludeInOutputDocument)
                    {
                        if (scanToPDFInstance.TraceSwitch.TraceError)
                        {
                            scanToPDFInstance.WriteLine("Skip page (!IncludeInOutputDocument)");
                        }
                        continue;
                    }


                    // Plugins may supply a finished page through Value. Cancel and Value are read
                    // only when the trigger call returns true, and a cancelled page is skipped
                    // without advancing any counter.
                    ScanToPDF.Plugin.GetPageContentEventArgs eventArgsGetContent = new ScanToPDF.Plugin.GetPageContentEventArgs(scanToPDFInstance, outputDocument, outputPage);
                    if (scanToPDFInstance.TriggerSpecificPlugInEvent("plugInGetPageContent", eventArgsGetContent, ScanToPDF.Plugin.EventTriggerId.DocumentGetPageContent))
                    {
                        if (eventArgsGetContent.Cancel)
                        {
                            if (scanToPDFInstance.TraceSwitch.TraceError)
                            {
                                scanToPDFInstance.WriteLine("Skip page (DocumentGetPageContent returned Cancelled)");
                            }
                            continue;
                        }
                        else if (null != eventArgsGetContent.Value)
                        {
                            try
                            {
                                // If Value is not a PDFPage, the cast throws before the
                                // assignment. The exception is logged, PDFPage stays null, and the
                                // page falls back to its captured image file below.
                                outputPage.PDFPage = (GARSALIX.Components.PDF4NET.PDFPage)eventArgsGetContent.Value;
                                pageAlreadyHasImage = true;
                                includeOCR = eventArgsGetContent.AllowOCRContent;

                                // The rotation applied since capture becomes the page's Rotation
                                // property. Only exactly 90, 180 or 270 are mapped, and any other
                                // non-zero angle leaves the supplied page's rotation as it is.
                                if (outputPage.RotationAngleSinceCapture != 0)
                                {
                                    if (outputPage.RotationAngleSinceCapture == 180)
                                    {
                                        outputPage.PDFPage.Rotation = PDFRotationMode.Rotate180Degrees;
                                    }
                                    else if (outputPage.RotationAngleSinceCapture == 90)
                                    {
                                        outputPage.PDFPage.Rotation = PDFRotationMode.Rotate90Degrees;
                                    }
                                    else if (outputPage.RotationAngleSinceCapture == 270)
                                    {
                                        outputPage.PDFPage.Rotation = PDFRotationMode.Rotate270Degrees;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                if (scanToPDFInstance.TraceSwitch.TraceError)
                                {
                                    scanToPDFInstance.WriteLine(string.Format("Exception raised in DocumentGetPageContent\n{0})", ex.Message));
                                }
                            }
                        }
                    }

                    // Without a plugin page, the page needs a captured image file. Otherwise it is
                    // skipped and the counters do not advance, so later pages keep consecutive
                    // positions.
                    if (outputPage.PDFPage == null)
                    {
                        if (!outputPage.HasExistingFile)
                        {
                            if (scanToPDFInstance.TraceSwitch.TraceError)
                            {
                                scanToPDFInstance.WriteLine("Skip page (!HasExistingFile)");
                            }
                            continue;
                        }

                        outputPage.PDFPage = new PDFPage();
                        pageAlreadyHasImage = false;
                    }

                    // Both counters advance only for pages that are actually placed, so
                    // currModStep is the zero-based index among placed pages. The third placed
                    // page, for example, has currModStep 2.
                    currModStep++;
                    newPageCount++;
                    if ((outputDocument.AppendChoice == ScanToPDF.AppendChoice.InsertAtEnd) || (outputDocument.AppendChoice == ScanToPDF.AppendChoice.OverWrite))
                    {
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                        {
                            scanToPDFInstance.WriteLine("pdfDoc.Pages.Add(page)");
                        }

                        // Appending makes newPageIndex the new page count, which is the one-based
                        // position of the page just added. For example, adding to a 4-page file
                        // gives 5.
                        outputPDFDoc.Pages.Add(outputPage.PDFPage);
                        newPageIndex = outputPDFDoc.Pages.Count;
                    }
                    else if (outputDocument.AppendChoice == ScanToPDF.AppendChoice.InsertAtStart)
                    {
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                        {
                            scanToPDFInstance.WriteLine(string.Format("pdfDoc.Pages.Insert({0},page)", outputDocument.InsertionPageNumber + currModStep));
                        }

                        // Inserting at index currModStep puts the new pages at the front in their
                        // original order, ahead of the existing pages. Pages A and B go to 0 and
                        // 1, with newPageIndex 1 and 2.
                        outputPDFDoc.Pages.Insert(currModStep, outputPage.PDFPage);
                        newPageIndex = currModStep + 1;
                    }
                    else if (outputDocument.AppendChoice == ScanToPDF.AppendChoice.InsertAfterPage)
                    {
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                        {
                            scanToPDFInstance.WriteLine(string.Format("pdfDoc.Pages.Insert({0},page)", outputDocument.InsertionPageNumber + currModStep));
                        }

                        // Each new page goes at InsertionPageNumber plus its placed index. With
                        // InsertionPageNumber 3, the first new page goes to index 3, right after
                        // the third existing page, and the second goes to index 4. newPageIndex
                        // takes that insertion index.
                        outputPDFDoc.Pages.Insert(outputDocument.InsertionPageNumber + currModStep, outputPage.PDFPage);
                        newPageIndex = outputDocument.InsertionPageNumber + currModStep;
                    }

                    if (outputPage.PDFPage == null)
                    {
                        if (scanToPDFInstance.TraceSwitch.TraceError)
                        {
                            scanToPDFInstance.WriteLine("Error: newPage is null");
                        }

                        continue;
                    }

                    // Update the page size to reflect the size of the captured image
                    if (!pageAlreadyHasImage)
                    {
                        // Only pages built here from an image get the captured size. This happens
                        // before the header and image are drawn, because both use the page's Width
                        // and Height.
                        SetPDFPageSize(outputPage);
                    }

                    // Write a whole load of headers and other stuff on every page
                    if (ActivePDFPreferences.embedInfo)
                    {
                        // When embedding info, the product link annotation and text are added
                        // before the image is drawn, so the image is painted after them on the
                        // same canvas.
                        PlaceHText(outputPage.PDFPage, ProductionStamp, ProductionURLLink, true);
                    }

                    if (!pageAlreadyHasImage)
                    {
                        try
                        {
                            // The captured image is opened read-only and disposed by the using
                            // block. Any failure to open or draw is logged, and the page stays in
                            // the document without an image.
                            using (FileStream fileStream = new FileStream(outputPage.FilePath, FileMode.Open, FileAccess.Read))
                            {
                                if (fileStream != null)
                                {
                                    // Possibly use Color Transparent Mask to improve size of output file
                                    PDFColorImageMask colorImageMask = null;

                                    // The colour-transparency option builds a mask that makes a
                                    // colour range in the image transparent. If building the mask
                                    // fails, the error is logged and the image is drawn without a
                                    // mask.
                                    if (this.UseColorTransparency)
                                    {
                                        try
                                        {
                                            if (outputPage.IsMonochrome)
                                            {
                                                // We need to specify black as 0 and white as 1 (assuming that those choices match the transparency )
                                                int grayElement = -1;

                                                // A monochrome image is masked on a single gray
                                                // value. If either end of the range is white it
                                                // masks 1; otherwise, if either end is black, it
                                                // masks 0. For example, white to gray gives 1, and
                                                // red to blue gives no mask at all.
                                                if ((TransparencyColorStart.ToArgb() == Color.White.ToArgb()) || (TransparencyColorEnd.ToArgb() == Color.White.ToArgb()))
                                                {
                                                    grayElement = 1;
                                                }
                                                else if ((TransparencyColorStart.ToArgb() == Color.Black.ToArgb()) || (TransparencyColorEnd.ToArgb() == Color.Black.ToArgb()))
                                                {
                                                    grayElement = 0;
                                                }

                                                if( grayElement != -1)
                                                { 
                                                    colorImageMask = new PDFColorImageMask(new PDFGrayColor(grayElement), new PDFGrayColor(grayElement));
                                                }
                                            }
                                            else
                                            {
                                                // A colour image is masked on the RGB range from
                                                // TransparencyColorStart to TransparencyColorEnd.
                                                colorImageMask = new PDFColorImageMask(new PDFRgbColor(TransparencyColorStart), new PDFRgbColor(TransparencyColorEnd));
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                                            {
                                                scanToPDFInstance.WriteLine(string.Format("Exception creating color mask: {0}", ex.Message));
                                            }
                                        }
                                    }

                                    // With a mask, the stream is wrapped in a PDFImage so the mask
                                    // can be attached; otherwise the stream is drawn directly.
                                    // Both paths stretch the image from the origin to the full
                                    // page width and height.
                                    if (null != colorImageMask)
                                    {
                                        PDFImage image = new PDFImage(fileStream);
                                        image.Mask = colorImageMask;

                                        outputPage.PDFPage.Canvas.DrawImage(image, 0, 0, outputPage.PDFPage.Width, outputPage.PDFPage.Height);
                                    }
                                    else
                                    {
                                        outputPage.PDFPage.Canvas.DrawImage(fileStream, 0, 0, outputPage.PDFPage.Width, outputPage.PDFPage.Height);
                                    }
                                }
                                else
                                {
                                    if (scanToPDFInstance.TraceSwitch.TraceError)
                                    {
                                        scanToPDFInstance.WriteLine(string.Format("Error accessing file stream {0}\nStream is null.", outputPage.FilePath));
                                    }
                                }
                            }//using

                        }
                        catch (Exception ex)
                        {
                            if (scanToPDFInstance.TraceSwitch.TraceError)
                            {
                                scanToPDFInstance.WriteLine(string.Format("Exception accessing file stream {0}\n{1}", outputPage.FilePath, ex));
                            }
                        }
                    }//if

                    // Stamp plugins receive the output path and newPageIndex, so they can tell
                    // where the page landed in the output document.
                    PDFStampingEventArgs eventArgsStamping = new PDFStampingEventArgs(scanToPDFInstance, outputDocument, outputPage, outputDocument.OutputFilePath, newPageIndex);

                    // Stamps are drawn only when the trigger call returns true and the arguments
                    // are not cancelled. Null entries in the returned stamp list are skipped.
                    if (scanToPDFInstance.TriggerPlugInEvent("PDFStampingEvent", this.PDFStampingEvent, null, eventArgsStamping, ScanToPDF.Plugin.EventTriggerId.PDFStamping))
                    {
                        if (!eventArgsStamping.Cancel)
                        {
                            if (null != eventArgsStamping.PDFStamps)
                            {
                                foreach (IPDFStamp stamp in eventArgsStamping.PDFStamps)
                                {
                                    if (null != stamp)
                                    {
                                        bool writeStamp = true;

                                        // A FirstPageOnly stamp is skipped whenever newPageIndex
                                        // is above 1. Appending to a 4-page file gives index 5, so
                                        // the stamp is skipped, while the first page inserted at
                                        // the start has index 1 and gets the stamp.
                                        if (stamp.FirstPageOnly && (newPageIndex > 1))
                                        {
                                            writeStamp = false;
                                        }

                                        if (writeStamp)
                                        {
                                            stamp.DrawOnPDFPage(this.scanToPDFInstance, this, outputPage, eventArgsStamping);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Watermark for product demo mode
                    if (StampProduct)
                    {
                        // The demo watermark is drawn in red after the plugin stamps. The PDF/A
                        // flag tells it to leave out transparency and link annotations.
                        WriteProductDemoStamp(outputPage.PDFPage, Color.Red, ActivePDFPreferences.UsePDFAFormat);
                    }

                    // OCR text is placed after the image and the stamps, unless the plugin that
                    // supplied the page turned it off.
                    if (includeOCR)
                    {
                        PlaceSearchableText(outputPage, currModStep);
                    }

                    // One progress step per placed page, using currModStep as the current value
                    // against the restep maximum.
                    scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.Step, "StatusBar.DocumentBuild", 0, restep, 1, currModStep), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);
                }

                // After the loop currModStep moves on to the document-level steps. For example, 3
                // placed pages leave it at 2, and it becomes 3 here.
                currModStep++;

                // The output intent is added only to documents this product created or produced
                // earlier. External files appended in PDF/A mode were already covered by the
                // warning question.
                if (CreatedByScanToPDF && ActivePDFPreferences.UsePDFAFormat)
                {
                    // Need to create PDFA compliant document
                    MakePDFA(outputPDFDoc, PDFOutputIntentType.PDFA1);
                }

                currModStep++;

                // Bookmarking runs only when a handler is subscribed. It fires a tree-creation
                // event, then one page event for each page that has a captured file, and then a
                // tree-runout event, all three skipped if tree creation is cancelled.
                if (null != this.PDFBookmarkingEvent)
                {
                    ScanToPDF.Plugin.BookmarkingEventArgs eventArgsBookmark = new ScanToPDF.Plugin.BookmarkingEventArgs(scanToPDFInstance, outputDocument, this);

                    scanToPDFInstance.TriggerPlugInEvent("PDFBookmarkingEvent", PDFBookmarkingEvent, null, eventArgsBookmark, ScanToPDF.Plugin.EventTriggerId.PDFBookmarkTreeCreation);

                    if (!eventArgsBookmark.Cancel)
                    {
                        foreach (ScanToPDFPage outputPage in outputDocument)
                        {
                            // Pages are offered to the bookmark handlers only when they have a
                            // captured file, so plugin-supplied pages without a file are not
                            // revisited here.
                            if ((outputPage != null) && outputPage.HasExistingFile)
                            {
                                if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                                {
                                    scanToPDFInstance.WriteLine(string.Format("BookmarkProcess: {0}", ScanToPDF.Plugin.EventTriggerId.PDFBookmarkPage));
                                }

                                // Each page event carries the current newPageCount, so handlers
                                // see the count after any pages removed earlier in this loop.
                                ScanToPDF.Plugin.BookmarkingEventArgs eventArgsPageBookmark = new ScanToPDF.Plugin.BookmarkingEventArgs(scanToPDFInstance, outputDocument, this, newPageCount, outputPage);
                                scanToPDFInstance.TriggerPlugInEvent("PDFBookmarkingEvent", PDFBookmarkingEvent, null, eventArgsPageBookmark, ScanToPDF.Plugin.EventTriggerId.PDFBookmarkPage);

                                if (null != eventArgsPageBookmark.Page)
                                {
                                    if (!eventArgsPageBookmark.Page.IncludeInOutputDocument)
                                    {
                                        // A handler can exclude a page after it was placed. The
                                        // page is removed from the document only if it is actually
                                        // there, and only then is newPageCount reduced.
                                        if ((null != eventArgsPageBookmark.Page.PDFPage) && this.outputPDFDoc.Pages.Contains(eventArgsPageBookmark.Page.PDFPage))
                                        {
                                            this.outputPDFDoc.Pages.Remove(eventArgsPageBookmark.Page.PDFPage);
                                            newPageCount--;
                                        }
                                    }
                                }
                            }
                        }

                        // The runout event reuses the tree-creation arguments, so anything a
                        // handler stored on them during creation is still there.
                        scanToPDFInstance.TriggerPlugInEvent("PDFBookmarkingEvent", PDFBookmarkingEvent, null, eventArgsBookmark, ScanToPDF.Plugin.EventTriggerId.PDFBookmarkTreeRunout);
                    }
                }

                // The docinfo_ global variables (e.g. from /assign), then the document's own metadata.
                ScanToPDF.IScanToPDFVariableCollection globalVars = scanToPDFInstance.GlobalVars;
                // SetDocInfo ignores null or empty values, so only the docinfo_ global variables
                // that have a value override the author, title, subject or keywords. The
                // document's own docinfo_ metadata entries below can override them again.
                SetDocInfo(outputPDFDoc, globalVars.ReadStringValue("docinfo_author", false), globalVars.ReadStringValue("docinfo_title", false),
                    globalVars.ReadStringValue("docinfo_subject", false), globalVars.ReadStringValue("docinfo_keywords", false));
                if (outputDocument.HasMetaData)
                {
                    // Metadata goes into a custom XMP schema with prefix pdfx and
                    // StoreSchemaInDocInfo set. Any docinfo_ keys in the metadata are diverted to
                    // the document information instead.
                    WriteMetaData(outputPDFDoc, "http://ns.adobe.com/pdfx/1.3/", "pdfx", true, outputDocument.MetaData);
                }

                // A signature plugin receives the output path and the in-memory document. If the
                // event is handled and cancelled, the build ends without writing: the reason
                // becomes CannotSignDocument, progress ends, and the document is disposed.
                if (null !=this.PDFDigitalSignatureEvent)
                {
                    var eventDigitalSigArgs = new ScanToPDF.Plugin.PDFDigitalSignatureEventArgs(scanToPDFInstance, outputDocument.OutputFilePath, outputPDFDoc);

                    if (scanToPDFInstance.TriggerPlugInEvent("PDFDigitalSignatureEvent", this.PDFDigitalSignatureEvent, null, eventDigitalSigArgs, ScanToPDF.Plugin.EventTriggerId.PDFDigitalSignature)
                        && eventDigitalSigArgs.Cancel)
                    {
                        saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.CannotSignDocument;
                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.End, string.Empty, 0, restep, 1, currModStep), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);

                        if (null != this.outputPDFDoc)
                        {
                            this.outputPDFDoc.Dispose();
                            this.outputPDFDoc = null;
                        }

                        return false;
                    }
                }

                // This progress step follows the PDF/A, bookmarking and metadata stages. A further
                // step is reported only when security is applied.
                scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.Step, "StatusBar.DocumentBuild", 0, restep, 1, currModStep), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);
                currModStep++;

                // Security is set up just before writing, after the document information and
                // metadata are in place.
                if (ActivePDFPreferences.UsePDFSecurity)
                {
                    PDFSecurity(outputPDFDoc);
                    scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.Step, "StatusBar.DocumentBuild", 0, restep, 1, currModStep), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);
                }

                if (scanToPDFInstance.TraceSwitch.TraceInfo)
                {
                    scanToPDFInstance.WriteLine(string.Format("PDF SaveToFile({0})", outputDocument.OutputFilePath));
                }


                // Plugins can cancel the write through DocumentStartWrite. The document is still
                // disposed below, and the method returns false because retVal was never set.
                ScanToPDF.Plugin.DocumentOperationEventArgs eventArgsWrite = new ScanToPDF.Plugin.DocumentOperationEventArgs(scanToPDFInstance, outputDocument, 0, null);
                scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", eventArgsWrite, ScanToPDF.Plugin.EventTriggerId.DocumentStartWrite);

                if (!eventArgsWrite.Cancel)
                {
                    if (docSaved)
                    {
                        FileStream outputStream = null;
                        Exception exception;
                        int attemptCount;

                        // FileMode.Create truncates an existing file. If opening fails, plugins
                        // are asked, through GetDocumentFileStream, whether to retry or give up.
                        outputStream = GetDocumentFileStream(outputDocument, FileMode.Create, out attemptCount, out exception);
                        // The exception is reset on each attempt, so it is non-null only when the
                        // final attempt failed. The stream is then null, so nothing is written and
                        // retVal stays false.
                        if (null != exception)
                        {
                            scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.ReportException, string.Empty, 0, restep, 1, currModStep, exception, outputDocument.OutputFilePath), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgressError);
                        }

                        if (null != outputStream)
                        {
                            try
                            {
                                // The document is written incrementally: each page is saved and
                                // reported as write progress against the document's page count.
                                // PDF/A output uses the PDFA1b save format.
                                outputPDFDoc.BeginSave(outputStream, ActivePDFPreferences.UsePDFAFormat ? PDFDocumentSaveFormat.PDFA1b : PDFDocumentSaveFormat.Regular);

                                for (int i = 0; i < outputPDFDoc.Pages.Count; i++)
                                {
                                    outputPDFDoc.SavePage(i);
                                    scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.Step, "StatusBar.DocumentWrite", 0, outputPDFDoc.Pages.Count, 1, i), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);
                                }

                                outputPDFDoc.EndSave();
                                currModStep++;
                                retVal = true;

                            }
                            catch (PDFInvalidPDFAFormatException pdfaEx)
                            {
                                // A PDF/A conformance failure is reported as a warning rather than
                                // an exception. retVal stays false, so the build still counts as
                                // not saved.
                                scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.ReportWarning, string.Empty, 0, restep, 1, currModStep, pdfaEx, outputDocument.OutputFilePath), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgressError);
                            }
                            catch (Exception ex)
                            {
                                scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.ReportException, string.Empty, 0, restep, 1, currModStep, ex, outputDocument.OutputFilePath), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgressError);
                            }
                            finally
                            {
                                // The output stream is closed on every outcome of the write,
                                // including failures.
                                outputStream.Close();
                            }
                        }

                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.End, string.Empty, 0, restep, 1, currModStep), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);
                    }
                    else
                    {
                        PDFDocumentSaveOptions saveOptions = new PDFDocumentSaveOptions();
                        saveOptions.SaveFormat = ActivePDFPreferences.UsePDFAFormat ? PDFDocumentSaveFormat.PDFA1b : PDFDocumentSaveFormat.Regular;

                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.Step, "StatusBar.DocumentWrite", 0, outputPDFDoc.Pages.Count, 1, 0), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);

                        outputPDFDoc.Save(outputDocument.OutputFilePath, saveOptions);

                        currModStep++;
                        retVal = true;

                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.End, string.Empty, 0, restep, 1, currModStep), ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress);
                    }
                } // if (!eventArgsWrite.Cancel)

                // On every path that reaches this point the document is disposed and the field
                // cleared. A later build therefore creates or opens a fresh document instead of
                // reusing this one.
                if (null != this.outputPDFDoc)
                {
                    this.outputPDFDoc.Dispose();
                    this.outputPDFDoc = null;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Opens the output file for reading and writing while allowing others to read it. After
        /// each failure, plugins get a DocumentOpenStream event with the attempt number (starting
        /// at 1) and the exception, and may cancel or ask to repeat. If neither happens, the loop
        /// ends and null is returned.
        /// </summary>
        private FileStream GetDocumentFileStream(ScanToPDFDocument outputDoc, FileMode mode, out int attemptCount, out Exception returnedException)
        {
            FileStream outputStream = null;
            bool repeatOperation = false;

            attemptCount = 0;

            do
            {
                repeatOperation = false;
                // The exception is cleared at the start of each attempt, so a later successful
                // attempt returns a stream together with a null exception.
                returnedException = null;

                try
                {
                    attemptCount++;
                    outputStream = new FileStream(outputDoc.OutputFilePath, mode, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (Exception ex)
                {
                    returnedException = ex;

                    ScanToPDF.Plugin.DocumentOperationEventArgs eventArgs = new ScanToPDF.Plugin.DocumentOperationEventArgs(scanToPDFInstance, outputDoc, attemptCount, ex);
                    scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", eventArgs, ScanToPDF.Plugin.EventTriggerId.DocumentOpenStream);

                    if (eventArgs.Cancel)
                    {
                        break;
                    }

                    repeatOperation = eventArgs.RepeatOperation;
                }
            }
            while (repeatOperation);

            return outputStream;
        }

        private FontFace FontFace
        {
            // Every piece of text this class draws uses Helvetica, one of the standard PDF fonts.
            get { return GARSALIX.Components.PDF4NET.Graphics.FontFace.Helvetica; }
        }

        /// <summary>
        /// CreatePDFDocument
        /// </summary>
        /// <returns>a new PDF document with the required preferences settings</returns>
        private PDFDocument CreatePDFDocument()
        {
            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInstance.WriteLine("CreatePDFDocument()");
            }

            // CreatedByScanToPDF is set before SetDocumentInformation runs, because that method
            // writes the Producer field only when this flag is true.
            PDFDocument pdfDoc = new PDFDocument();
            this.CreatedByScanToPDF = true;

            // Without active preferences, the new document gets neither document information nor
            // viewer settings.
            if (null != ActivePDFPreferences)
            {
                SetDocumentInformation(pdfDoc);
                SetDocumentPreferences(pdfDoc);
            }

            return pdfDoc;
        }

        /// <remarks>
        /// Compared to BuildTheDocument, this does not write a new output file. Instead, it creates an appendable output document
        /// which needs to be written later when all the pages have been added.
        /// </remarks>
        public override bool CreateAppendDoc(ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out ScanToPDF.Plugin.SaveCancellationReason cancellationReason)
        {
            // Validates in the same way as BuildTheDocument, then opens the existing output file
            // and keeps it in outputPDFDoc. The next BuildTheDocument on the append path reuses
            // that document instead of reopening the file.
            cancellationReason = ScanToPDF.Plugin.SaveCancellationReason.None;
            string errorMsg = null;

            if (!this.preferencesValidated && !ValidatePreferences(scanToPDFInstance, pdfPreferences, out errorMsg))
            {
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    scanToPDFInstance.ScanToPDFUI.MessageBox(ScanToPDF.Plugin.MessageBoxType.Error, errorMsg);
                }

                cancellationReason = ScanToPDF.Plugin.SaveCancellationReason.InvalidPreferences;

                return false;
            }

            outputPDFDoc = AppendPDFDocument(outputDocument);

            // False means the open was cancelled by a plugin or failed to load. Any error was
            // already reported through the progress and plugin events.
            return null != outputPDFDoc;
        }

        /// <summary>
        /// Opens the existing output PDF document so that new pages can be added to it.
        /// If the document cannot be opened, passwords are tried and the plugins may ask
        /// for the load to be repeated.
        /// </summary>
        private PDFDocument AppendPDFDocument(ScanToPDFDocument outputDoc)
        {
            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInstance.WriteLine(string.Format("AppendPDFDocument('{0}')", outputDoc.OutputFilePath));
            }

            // When the dbgbackup command-line argument converts to true, the existing output file
            // is first copied to dbgbackup.pdf in the application folder, replacing any earlier
            // copy.
            if (Convert.ToBoolean(scanToPDFInstance.CommandLineArguments["dbgbackup"]))
            {
                string backupFilePath = Path.Combine(scanToPDFInstance.ApplicationFolder, "dbgbackup.pdf");
                File.Copy(outputDoc.OutputFilePath, backupFilePath, true);
                if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                {
                    scanToPDFInstance.WriteLine(string.Format("Backing up PDF copy to ({0})", backupFilePath));
                }
            }

            ScanToPDF.Plugin.DocumentOperationEventArgs eventArgs = new ScanToPDF.Plugin.DocumentOperationEventArgs(scanToPDFInstance, outputDoc, 0, null);
            // A plugin cancelling DocumentStartAppend makes this method return null, which stops
            // the build on the append path.
            scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", eventArgs, ScanToPDF.Plugin.EventTriggerId.DocumentStartAppend);
            if (eventArgs.Cancel)
            {
                return null;
            }

            PDFDocument pdfDoc = null;

            FileStream oldDocFileStream = null;
            int attemptCount;
            Exception exception;

            oldDocFileStream = GetDocumentFileStream(outputDoc, FileMode.Open, out attemptCount, out exception);

            // A failure to open the file is reported as an OpenFile action by invoking
            // PDFProgressEvent directly, and only when a handler is subscribed.
            if ((null != exception) && (null != this.PDFProgressEvent))
            {
                var eventArgsOperation = new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.OpenFile);
                eventArgsOperation.minValue = 0;
                eventArgsOperation.step = 1;
                eventArgsOperation.Exception = exception;
                eventArgsOperation.FileName = outputDoc.OutputFilePath;
                this.PDFProgressEvent(this, eventArgsOperation);
            }

            if (null != oldDocFileStream)
            {
                bool repeatOperation = false;
                PDFDocumentLoadOptions pdfLoadOptions = new PDFDocumentLoadOptions();
                bool userPasswordProvided = false;
                bool masterPasswordProvided = false;
                bool passwordRequestIssued = false;
                // attemptCounter numbers the load attempts for the DocumentLoad event. The three
                // flags make sure each password source is tried at most once.
                int attemptCounter = 0;

                do
                {
                    string exceptionType = null;
                    Exception ex = null;
                    repeatOperation = false;

                    try
                    {
                        attemptCounter++;

                        pdfDoc = new PDFDocument(oldDocFileStream, pdfLoadOptions);
                        if ((null != pdfDoc) && (null != pdfDoc.DocumentInformation))
                        {
                            // The Producer field decides whether the file counts as produced by
                            // this product. That in turn decides the PDF/A warning and whether an
                            // output intent is added during the build.
                            CreatedByScanToPDF = pdfDoc.DocumentInformation.Producer.Contains("PDF4NET") || pdfDoc.DocumentInformation.Producer.Contains("ScanToPDF");
                        }
                    }
                    catch (PDFInvalidPasswordException ex1)
                    {
                        exceptionType = "PDFInvalidPasswordException";
                        ex = ex1;
                    }
                    catch (PDFException ex2)
                    {
                        exceptionType = "PDFException";
                        ex = ex2;
                    }
                    catch (PDFParserException ex3)
                    {
                        exceptionType = "PDFParserException";
                        ex = ex3;
                    }
                    catch (Exception ex4)
                    {
                        exceptionType = "Exception";
                        ex = ex4;
                    }

                    if (!string.IsNullOrEmpty(exceptionType))
                    {
                        // the user may have provided a user password or a master password
                        // so use this to open the existing document
                        if ((exceptionType == "PDFParserException") || (exceptionType == "PDFInvalidPasswordException"))
                        {
                            if (!masterPasswordProvided && !string.IsNullOrEmpty(ActivePDFPreferences.MasterPassword))
                            {
                                // Passwords are turned into bytes with ASCII encoding, so any
                                // non-ASCII character becomes a question mark before the load is
                                // retried.
                                byte[] pwdBytes = new System.Text.ASCIIEncoding().GetBytes(ActivePDFPreferences.MasterPassword);
                                pdfLoadOptions.Password = pwdBytes;
                                masterPasswordProvided = true;
                                repeatOperation = true;
                            }
                            else if (!userPasswordProvided && !string.IsNullOrEmpty(ActivePDFPreferences.UserPassword))
                            {
                                byte[] pwdBytes = new System.Text.ASCIIEncoding().GetBytes(ActivePDFPreferences.UserPassword);
                                pdfLoadOptions.Password = pwdBytes;
                                userPasswordProvided = true;
                                repeatOperation = true;
                            }
                            else if (!passwordRequestIssued && null != this.PDFProgressEvent) {
                                // The password request goes through the progress event. A retry
                                // happens only if the event is handled, not cancelled, and returns
                                // a non-empty password.
                                PDFProgressEventArgs pwdEventArgs = new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.RequestPassword, outputDoc.OutputFilePath);

                                // the user has not provided a valid user or master password and so
                                // any protested PDF file will be unopenable long term.
                                // issue a password request for otherwiser we end up with an un-appendable file
                                // and the user has to delete the file anyway and reproduce from scratch
                                if (scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", PDFProgressEvent, null, pwdEventArgs, ScanToPDF.Plugin.EventTriggerId.PDFBuildProgress))
                                {
                                    if (!pwdEventArgs.Cancel && !string.IsNullOrEmpty(pwdEventArgs.Password))
                                    {
                                        byte[] pwdBytes = new System.Text.ASCIIEncoding().GetBytes(pwdEventArgs.Password);
                                        pdfLoadOptions.Password = pwdBytes;
                                        passwordRequestIssued = true;
                                        repeatOperation = true;
                                    }
                                }
                            }
                        }

                        // Every failed attempt, password-related or not, is reported to plugins
                        // with its number and exception. A cancel ends the loop at once with the
                        // document still not loaded.
                        ScanToPDF.Plugin.DocumentOperationEventArgs pdfLoadEventArgs = new ScanToPDF.Plugin.DocumentOperationEventArgs(scanToPDFInstance, outputDoc, attemptCounter, ex);
                        scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", pdfLoadEventArgs, ScanToPDF.Plugin.EventTriggerId.DocumentLoad);

                        if (pdfLoadEventArgs.Cancel)
                        {
                            break;
                        }

                        // The plugins can ask for a retry too; one just set by a password attempt
                        // stays.
                        repeatOperation = repeatOperation || pdfLoadEventArgs.RepeatOperation;

                        // When no further attempt will be made, the last exception is reported as
                        // a ReportException progress action, but only if a handler is subscribed.
                        if (!repeatOperation && !string.IsNullOrEmpty(exceptionType) && (null != ex) && (null != this.PDFProgressEvent))
                        {
                            var eventArgsOperation = new PDFProgressEventArgs(scanToPDFInstance, PDFProgressEventArgs.ActionType.ReportException);
                            eventArgsOperation.minValue = 0;
                            eventArgsOperation.step = 1;
                            eventArgsOperation.Exception = ex;
                            eventArgsOperation.FileName = outputDoc.OutputFilePath;
                            this.PDFProgressEvent(this, eventArgsOperation);
                        }

                    }

                } while (repeatOperation);

                // The source stream is disposed after the load loop whatever the outcome.
                oldDocFileStream.Dispose();
                oldDocFileStream = null;
            }

            if (null != pdfDoc)
            {
                if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                {
                    if (null != pdfDoc.Pages)
                    {
                        scanToPDFInstance.WriteLine(string.Format("Existing pages={0} ({1})", pdfDoc.Pages.Count, pdfDoc.ID));
                    }
                    else
                    {
                        scanToPDFInstance.WriteLine("No existing pages founds");
                    }
                }

                // Only viewer and layout settings are applied to an opened file. Its existing
                // author, title and other document information are kept unless later steps
                // override them.
                SetDocumentPreferences(pdfDoc);
            }

            return pdfDoc;
        }

        private void SetPDFPageSize(ScanToPDFPage page)
        {
            // Nothing happens when the page or its PDF page is missing.
            if ((page != null) && (null != page.PDFPage))
            {
                // The page is set from the captured size in points, the page's own unit.
                page.PDFPage.Width = page.PageWidthInPoints;
                // The size comes from the captured page dimensions in points, and the image is
                // later stretched to fill it.
                page.PDFPage.Height = page.PageHeightInPoints;

                if (scanToPDFInstance.TraceSwitch.TraceInfo)
                {
                    scanToPDFInstance.WriteLine(string.Format("SetPDFPageSize({0},{1})", page.PDFPage.Width, page.PDFPage.Height));
                }
            }
        }

        /// <summary>
        /// Sets the document information.
        /// </summary>
        /// <param name="pdfDoc">The PDF doc.</param>
        private void SetDocumentInformation(PDFDocument pdfDoc)
        {
            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInstance.WriteLine("SetDocumentInformation()");
            }

            // The document information is replaced entirely. Producer is written only for
            // documents created here, while Creator is always written. Author, title, subject and
            // keywords then come from the preferences, and empty values are skipped.
            pdfDoc.DocumentInformation = new PDFDocumentInformation();
            if (CreatedByScanToPDF)
            {
                // The Producer attribute specifies what product created the PDF.
                pdfDoc.DocumentInformation.Producer = Creator;
            }

            // The Creator attribute specifies what product was used to convert  
            // its native format into PDF.
            pdfDoc.DocumentInformation.Creator = Creator;

            SetDocInfo(pdfDoc, ActivePDFPreferences.Author, ActivePDFPreferences.Title, ActivePDFPreferences.Subject, ActivePDFPreferences.Keywords);
        }

        private void SetDocInfo(PDFDocument pdfDoc, string author, string title, string subject, string keywords)
        {
            // Only non-empty arguments are written, so a null or empty value leaves the existing
            // field untouched. Callers rely on this to change a single field. Without document
            // information nothing is set, and errors while setting are ignored.
            if (null != pdfDoc.DocumentInformation)
            {
                try
                {
                    if (!string.IsNullOrEmpty(author))
                    {
                        pdfDoc.DocumentInformation.Author = author;
                    }

                    if (!string.IsNullOrEmpty(title))
                    {
                        pdfDoc.DocumentInformation.Title = title;
                    }

                    if (!string.IsNullOrEmpty(subject))
                    {
                        pdfDoc.DocumentInformation.Subject = subject;
                    }

                    if (!string.IsNullOrEmpty(keywords))
                    {
                        pdfDoc.DocumentInformation.Keywords = keywords;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Apply document level PDF preferences
        /// </summary>
        /// <param name="pdfDoc"></param>
        private void SetDocumentPreferences(PDFDocument pdfDoc)
        {
            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInstance.WriteLine("SetDocumentPreferences()");
            }

            // Page layout and display mode are cast numerically from the preference enums into the
            // library's enums.
            pdfDoc.PageLayout = (GARSALIX.Components.PDF4NET.PDFPageLayout)ActivePDFPreferences.pageLayout;
            pdfDoc.DisplayMode = (GARSALIX.Components.PDF4NET.PDFDisplayMode)ActivePDFPreferences.displayMode;

            try
            {
                // The viewer preferences are replaced as a whole, so any an opened file already
                // had are overwritten. An exception here leaves whatever settings were applied
                // before it.
                pdfDoc.ViewerPreferences = new PDFViewerPreferences();
                pdfDoc.ViewerPreferences.FitWindow = ActivePDFPreferences.fitWindow;
                pdfDoc.ViewerPreferences.CenterWindow = ActivePDFPreferences.centerWindow;
                pdfDoc.ViewerPreferences.HideMenubar = ActivePDFPreferences.hideMenubar;
                pdfDoc.ViewerPreferences.HideToolbar = ActivePDFPreferences.hideToolbar;
                pdfDoc.ViewerPreferences.HideWindowUI = ActivePDFPreferences.hideWindowUI;
                pdfDoc.ViewerPreferences.DisplayDocTitle = ActivePDFPreferences.displayDocTitle;
            }
            catch
            {
            }
        }

        /// <summary>
        /// WriteProductDemoStamp stamps pdfDoc pages with a demo warning. This is when no license is present.
        /// </summary>
        /// <param name="pdfPage">The PDF page.</param>
        /// <param name="sColor">The s color.</param>
        /// <param name="isPDFA">if set to <c>true</c> [is PDFA].</param>
        private void WriteProductDemoStamp(PDFPage pdfPage, Color sColor, bool isPDFA)
        {
            // position along page diagonal where text is drawn
            float diagonalPosition = (float)Math.Sqrt((pdfPage.Height * pdfPage.Height) + (pdfPage.Width * pdfPage.Width)) / 20;
            // The main font size is one twentieth of the page diagonal. A 612 by 792 page has a
            // diagonal of about 1000.9, giving about 50. The URL font is one fortieth of the
            // width, so 15.3 on that page.
            PDFFont fontText = new PDFFont(this.FontFace, diagonalPosition);
            PDFFont fontRight = new PDFFont(this.FontFace, pdfPage.Width / 40);
            PDFBrush colorBrush = new PDFBrush(new PDFRgbColor(sColor));
            

            float angleRot = 0;

            // The extra 50 units is because the text has its bottom left at this coordinate. Setting it for the baseline of the lower line of text
            pdfPage.Canvas.DrawText(ProductionURLStamp, fontRight, null, colorBrush, pdfPage.Width-50, pdfPage.Height, angleRot, TextAlign.BottomRight);

            // A clickable strip as high as the main font size is placed at Height minus that size,
            // spanning the full page width.
            DrawAreaWebLink(pdfPage, ProductionURLLink, 0, pdfPage.Height - fontText.Size, pdfPage.Width, fontText.Size);

            // Transparency is applied only outside PDF/A, since PDF/A-1 does not allow
            // transparency. It is set to 50 for the diagonal text and then reset to 0 so the later
            // drawing is opaque.
            if (!isPDFA)
            {
                pdfPage.Canvas.SetTransparency(50);
            }

            // The stamp is centred on the page and rotated 45 degrees.
            pdfPage.Canvas.DrawText(ProductionStamp, fontText, null, colorBrush, pdfPage.Width / 2, pdfPage.Height / 2, 45, TextAlign.MiddleCenter);            

            if (!isPDFA)
            {
                pdfPage.Canvas.SetTransparency(0);
            }

            // The second URL is rotated 270 degrees to run along the right edge. Its link strip is
            // one main-font-size wide and covers the full page height.
            angleRot = 270;

            // The extra 50 units is because the text has its bottom left at this coordinate. Setting it for the baseline of the lower line of text
            pdfPage.Canvas.DrawText(ProductionURLStamp, fontRight, null, colorBrush, pdfPage.Width, pdfPage.Height - 50, angleRot, TextAlign.TopRight);            
            DrawAreaWebLink(pdfPage, ProductionURLLink, pdfPage.Width - fontText.Size, 0, fontText.Size, pdfPage.Height);
        }

        private void WriteHorizontalStamp(PDFPage pdfPage, PDFFont fontText, PDFBrush colorBrush, TextAlign Alignment, string msgStamp)
        {
            try
            {
                // Draws the text in a box inset one unit from each page edge. Any drawing
                // exception is ignored.
                pdfPage.Canvas.DrawTextBox(msgStamp, fontText, null, colorBrush, 1, 1, pdfPage.Width - 1, pdfPage.Height - 1, 0, Alignment);
            }
            catch
            {
            }
        }

        /// <summary>Also place link to ScanToPDF website</summary>
        /// <param name="pdfPage"></param>
        /// <param name="urlStamp"></param>
        /// <param name="urlLink"></param>
        private void PlaceHText(PDFPage pdfPage, string urlStamp, string urlLink, bool renderingMode3)
        {
            // The font size is one four-hundredth of the page width, so 1.53 on a 612-wide page.
            // When renderingMode3 is true the brush stays null, and the text is drawn with no pen
            // or brush.
            PDFFont font = new PDFFont(this.FontFace, pdfPage.Width / 400);
            PDFBrush brush = null;

            if (!renderingMode3)
            {
                PDFRgbColor rgbColor = new PDFRgbColor(Color.PowderBlue);
                brush = new PDFBrush(rgbColor);
                PDFPen pen = new PDFPen(rgbColor);
            }

            // The link area is a 10 by 1 rectangle at the origin.
            DrawAreaWebLink(pdfPage, urlLink, 0, 0, 10, 1);

            float rotation = 0;

            // The extra 10 units is because the text has its bottom left at this coordinate and there are 10 pixel margins
            pdfPage.Canvas.DrawText(urlLink, font, null, brush, pdfPage.Width-10, pdfPage.Height, rotation, TextAlign.BottomRight);
        }



        private void DrawAreaWebLink(PDFPage page, string url, double left, double top, double width, double height)
        {
            // In PDF/A mode no link annotation is created at all, so demo and header links exist
            // only in ordinary PDFs.
            if (!ActivePDFPreferences.UsePDFAFormat)
            {
                PDFURIAction uri = new PDFURIAction();
                uri.URI = url;

                const double borderWidth = 0;
                // A zero-width border in a transparent colour makes the clickable area invisible
                // on the page.
                var borderColor = new PDFRgbColor(Color.Transparent);

                var link = CreateLinkAnnotation(page, left, top, width, height, borderColor, borderWidth);
                link.Action = uri;
            }
        }

        /// <summary>
        /// A link annotation
        /// </summary>
        /// <param name="page"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="borderColor"></param>
        /// <param name="borderWidth"></param>
        /// <returns></returns>
        private static PDFLinkAnnotation CreateLinkAnnotation(PDFPage page, double left, double top, double width, double height, PDFDeviceColor borderColor, double borderWidth)
        {
            // The annotation is added to the page before its action exists. The caller sets the
            // Action on the returned object, and the action is carried by the same annotation that
            // was added.
            PDFLinkAnnotation link = new PDFLinkAnnotation();
            link.DisplayRectangle = new DisplayRectangle(left, top, width, height);
            link.Border = new PDFAnnotationBorder(borderWidth, PDFBorderStyle.Solid);
            link.Color = borderColor;

            page.Annotations.Add(link);
            return link;
        }


        private void PlaceSearchableText(ScanToPDFPage page, int pageIndex)
        {
            if ((null != page) && (null != page.PDFPage))
            {
                // OCR text is placed only when the page asks for embedded tokens and has some.
                if (page.EmbedTokens && page.HasTokens)
                {
                    List<ScanToPDF.Plugin.IOCRToken> floatingTokens = new List<ScanToPDF.Plugin.IOCRToken>();

                    // Token coordinates are in inches, so the canvas unit is switched before any
                    // token is drawn.
                    page.PDFPage.Canvas.SetLogicalUnit(new PDFInchLogicalUnit());
                    float rotationAngle = page.RotationAngleSinceCapture;

                    // For a rotated page, the canvas is rotated about the page centre. The origin
                    // is moved to the centre, the canvas rotated, and the origin moved back. At
                    // 180 degrees it moves back by (-X, -Y); for 90 or 270 the offsets are swapped
                    // to (-Y, -X) because width and height exchange.
                    if (0 != rotationAngle)
                    {
                        page.PDFPage.Canvas.SaveGraphicState();
                        page.PDFPage.Canvas.SetOrigin(page.CenterPoint.X, page.CenterPoint.Y);
                        page.PDFPage.Canvas.RotateTransform(rotationAngle);

                        if (180 == rotationAngle)
                        {
                            page.PDFPage.Canvas.SetOrigin(-page.CenterPoint.X, -page.CenterPoint.Y);
                        }
                        else
                        {
                            page.PDFPage.Canvas.SetOrigin(-page.CenterPoint.Y, -page.CenterPoint.X);
                        }
                    }

                    int tokenNumber = 0;
                    foreach (ScanToPDF.Plugin.IOCRToken ocrToken in page.OCRTokenList)
                    {
                        // Null tokens and end-of-line markers are skipped. Tokens with absolute
                        // coordinates are set aside and drawn after the rotation is undone, so
                        // only relative tokens follow the captured image's rotation.
                        if ((null != ocrToken) && !ocrToken.IsEndOfLineMarker)
                        {
                            if (ocrToken.AbsoluteCoordinates)
                            {
                                floatingTokens.Add(ocrToken);
                            }
                            else
                            {
                                if (PlaceToken(page, ocrToken))
                                {
                                    tokenNumber++;
                                }
                            }
                        }
                    }
                    if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                    {
                        scanToPDFInstance.WriteLine(string.Format("OCR Text: positioned {0} word(s)", tokenNumber));
                    }

                    if (0 != rotationAngle)
                    {
                        // The saved state is restored only when it was saved, which keeps the
                        // graphics state stack balanced.
                        page.PDFPage.Canvas.RestoreGraphicState();
                    }

                    if (floatingTokens.Count > 0)
                    {
                        // The counter is restarted so the second trace line reports only the
                        // floating tokens.
                        tokenNumber = 0;
                        foreach (ScanToPDF.Plugin.IOCRToken ocrToken in floatingTokens)
                        {
                            if (PlaceToken(page, ocrToken))
                            {
                                tokenNumber++;
                            }
                        }
                    }

                    if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                    {
                        scanToPDFInstance.WriteLine(string.Format("Floating OCR Text: positioned {0} word(s)", tokenNumber));
                    }

                }
            }
        }

        private bool PlaceToken(ScanToPDFPage page, ScanToPDF.Plugin.IOCRToken ocrToken)
        {
            GARSALIX.Components.PDF4NET.Graphics.Fonts.PDFFontBase font = ocrToken.Font;

            try
            {
                // Boxed tokens use the default alignment. Other tokens are centred in their box,
                // and on a page rotated 180 degrees their box is shifted by its own width and
                // height. For example, a token at (1.0, 2.0) sized (0.5, 0.2) is drawn from (1.5,
                // 2.2).
                if (ocrToken.IsBoxed)
                {
                    // Pen and brush are passed as null for every token.
                    page.PDFPage.Canvas.DrawTextBox(ocrToken.Text, font, null, null, ocrToken.Coordinates.X, ocrToken.Coordinates.Y, ocrToken.Coordinates.Width, ocrToken.Coordinates.Height, ocrToken.Angle);
                }
                else
                {
                    if (page.RotationAngleSinceCapture == 180)
                    {
                        page.PDFPage.Canvas.DrawTextBox(ocrToken.Text, font, null, null, ocrToken.Coordinates.X + ocrToken.Coordinates.Width, ocrToken.Coordinates.Y + ocrToken.Coordinates.Height, ocrToken.Coordinates.Width, ocrToken.Coordinates.Height, ocrToken.Angle, TextAlign.MiddleCenter);
                    }
                    else
                    {
                        page.PDFPage.Canvas.DrawTextBox(ocrToken.Text, font, null, null, ocrToken.Coordinates.X, ocrToken.Coordinates.Y, ocrToken.Coordinates.Width, ocrToken.Coordinates.Height, ocrToken.Angle, TextAlign.MiddleCenter);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                if (scanToPDFInstance.TraceSwitch.TraceError)
                {
                    scanToPDFInstance.WriteLine(string.Format("Error placing text at ({0},{1})\n{2}", ocrToken.Coordinates.X, ocrToken.Coordinates.Y, ex.Message));
                }

                // A failed token is logged and returns false, so it is left out of the
                // positioned-word count while the remaining tokens are still drawn.
                return false;
            }
        }

        /// <summary>
        /// Adds an embedded ICC profile in the PDF document.
        /// RGB profile only
        /// </summary>
        private bool MakePDFA(PDFDocument pdfDoc, PDFOutputIntentType pdfOutputIntentType)
        {
            byte[] profileData = null;
            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInstance.WriteLine("Loading AdobeRGB1998.icc resource");
            }

            // The RGB ICC profile is loaded as a stream resource and read completely in a single
            // Read call into a buffer of the stream's length.
            using (Stream outputIntentsStream = scanToPDFInstance.Resourcer.GetResource(ScanToPDF.Plugin.LoadExternalResourceEventArgs.ResourceTypes.Stream, "AdobeRGB1998.icc") as Stream)
            {
                profileData = new byte[outputIntentsStream.Length];
                outputIntentsStream.Read(profileData, 0, profileData.Length);
                if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                {
                    scanToPDFInstance.WriteLine(string.Format("RGBICCResource: {0} bytes loaded", profileData.Length));
                }
            }

            if (null == profileData)
            {
                return false;
            }

            PDFICCColorSpace profile = new PDFICCColorSpace();
            profile.ProfileData = profileData;

            // The profile becomes the destination output profile of a new output intent of the
            // requested type.
            PDFOutputIntent intent = new PDFOutputIntent();
            intent.Type = pdfOutputIntentType;
            intent.DestinationOutputProfile = profile;

            // PDFA1 intents get a fixed Info text and the Custom output condition identifier.
            if (pdfOutputIntentType == PDFOutputIntentType.PDFA1)
            {
                intent.Info = "sRGB IEC61966-2.1";
                intent.OutputConditionIdentifier = "Custom";
            }

            // The intent is added to the document's existing output intents, and the collection is
            // created first if the document has none.
            if (pdfDoc.OutputIntents == null)
            {
                pdfDoc.OutputIntents = new PDFOutputIntentCollection();
            }

            pdfDoc.OutputIntents.Add(intent);

            return true;
        }

        /// <summary>
        /// Set encryption and security on the pdf document
        /// </summary>
        /// <param name="pdfDoc"></param>
        private void PDFSecurity(PDFDocument pdfDoc)
        {
            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInstance.WriteLine("PDFSecurity()");
            }

            // A new security manager replaces any the document already had, including one from an
            // appended file.
            pdfDoc.SecurityManager = new PDFSecurityManager();

            // Passwords and 128-bit keys are used when UseSecurity is on with a user password, or
            // whenever a master password exists. For example, UseSecurity false with a master and
            // a user password still sets both passwords.
            if ((ActivePDFPreferences.UseSecurity && !string.IsNullOrEmpty(ActivePDFPreferences.UserPassword)) || !string.IsNullOrEmpty(ActivePDFPreferences.MasterPassword))
            {
                pdfDoc.SecurityManager.KeySize = EncryptionKeySize.Use128BitKey;

                if (!string.IsNullOrEmpty(ActivePDFPreferences.UserPassword))
                {
                    pdfDoc.SecurityManager.UserPassword = Encoding.ASCII.GetBytes(ActivePDFPreferences.UserPassword);
                }

                if (!string.IsNullOrEmpty(ActivePDFPreferences.MasterPassword))
                {
                    pdfDoc.SecurityManager.OwnerPassword = Encoding.ASCII.GetBytes(ActivePDFPreferences.MasterPassword);
                }
            }

            // The permission flags are copied on every call, even when no password was set above.
            pdfDoc.SecurityManager.AllowAccessibilityExtractContent = ActivePDFPreferences.AllowAccessibilityExtractContent;
            pdfDoc.SecurityManager.AllowAssembleDocument = ActivePDFPreferences.AllowAssembleDocument;
            pdfDoc.SecurityManager.AllowExtractContent = ActivePDFPreferences.AllowExtractContent;
            pdfDoc.SecurityManager.AllowInteractiveEdit = ActivePDFPreferences.AllowInteractiveEdit;
            pdfDoc.SecurityManager.AllowModifyDocument = ActivePDFPreferences.AllowModifyDocument;
            pdfDoc.SecurityManager.AllowPrint = ActivePDFPreferences.AllowPrint;
            pdfDoc.SecurityManager.FullQualityPrint = ActivePDFPreferences.AllowFullQualityPrint;
            pdfDoc.SecurityManager.EncryptMetadata = ActivePDFPreferences.EncryptMetadata;
        }

        /// <summary>
        /// Write the metadata for the pdfDoc
        /// </summary>
        /// <param name="pdfDoc"></param>
        /// <param name="schemaName"></param>
        /// <param name="schemaPrefix"></param>
        /// <param name="storeSchemaInDocInfo"></param>
        /// <param name="metaData"></param>
        private void WriteMetaData(PDFDocument pdfDoc, string schemaName, string schemaPrefix, bool storeSchemaInDocInfo, ScanToPDF.IScanToPDFVariableCollection metaData)
        {
            if (scanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInstance.WriteLine("WriteMetaData()");
            }

            // Nothing happens for a null or empty collection. An entry is used only when it is
            // flagged for output metadata, has a valid key and has a non-empty value.
            if ((null != metaData) && (metaData.Count > 0))
            {
                PDFMetadataSchema ms = new PDFMetadataSchema();

                ms.Name = schemaName;
                ms.NamespacePrefix = schemaPrefix;
                ms.StoreSchemaInDocInfo = storeSchemaInDocInfo;
                bool customMetaDataInstalled = false;

                foreach (KeyValuePair<string, ScanToPDF.ScanToPDFVariable> metaDataEntry in metaData)
                {
                    if (metaDataEntry.Value.IncludeInOutputDocumentMetaData && IsValidMetadaKey(metaDataEntry.Key) && !string.IsNullOrEmpty(metaDataEntry.Value.StringValue))
                    {
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose)
                        {
                            scanToPDFInstance.WriteLine(string.Format("WriteMetaData {0}={1}", metaDataEntry.Key, metaDataEntry.Value.StringValue));
                        }

                        try
                        {
                            // Keys docinfo_author, docinfo_title, docinfo_subject and
                            // docinfo_keywords, compared case-insensitively, go to the document
                            // information through SetDocInfo instead of into the schema.
                            if (string.Compare(metaDataEntry.Key, "docinfo_author", true) == 0)
                            {
                                SetDocInfo(pdfDoc, metaDataEntry.Value.StringValue, null, null, null);
                            }
                            else if (string.Compare(metaDataEntry.Key, "docinfo_title", true) == 0)
                            {
                                SetDocInfo(pdfDoc, null, metaDataEntry.Value.StringValue, null, null);
                            }
                            else if (string.Compare(metaDataEntry.Key, "docinfo_subject", true) == 0)
                            {
                                SetDocInfo(pdfDoc, null, null, metaDataEntry.Value.StringValue, null);
                            }
                            else if (string.Compare(metaDataEntry.Key, "docinfo_keywords", true) == 0)
                            {
                                SetDocInfo(pdfDoc, null, null, null, metaDataEntry.Value.StringValue);
                            }
                            else
                            {
                                // Any other key becomes a schema property, and a repeated key
                                // overwrites the earlier value. A failure is logged, and the
                                // remaining entries are still processed.
                                if (ms.Properties.ContainsKey(metaDataEntry.Key))
                                {
                                    ms[metaDataEntry.Key] = metaDataEntry.Value.StringValue;
                                }
                                else
                                {
                                    ms.Properties.Add(metaDataEntry.Key, metaDataEntry.Value.StringValue);
                                }

                                customMetaDataInstalled = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (scanToPDFInstance.TraceSwitch.TraceError)
                            {
                                scanToPDFInstance.WriteLine(string.Format("WriteMetaData ERROR:{0}", ex.Message));
                            }
                        }
                    }
                }

                // The schema is attached only when at least one custom property was added. A
                // missing XMP metadata object is created first.
                if (customMetaDataInstalled)
                {
                    if (null == pdfDoc.Metadata)
                    {
                        pdfDoc.Metadata = new PDFXMPMetadata();
                    }

                    pdfDoc.Metadata.MetadataSchemas.Add(ms);

                    if (storeSchemaInDocInfo)
                    {
                        // When the schema is also stored in the document information, that object
                        // is created if the document lacks one.
                        if (null == pdfDoc.DocumentInformation)
                        {
                            pdfDoc.DocumentInformation = new PDFDocumentInformation();
                        }
                    }
                }
            }
        }

        private bool IsValidMetadaKey(string key)
        {
            // Blank keys and the %increment% key (compared case-insensitively) are kept out of the
            // output metadata.
            if (string.IsNullOrWhiteSpace(key))
            {
                return false;
            }

            if (string.Compare(key, "%increment%", true) == 0)
            {
                return false;
            }

            return true;
        }

        #region internal methods and nested classes

        internal static bool SplitPDFFile(string srcFilePath, string destFolder, string pattern, bool deleteSource, bool overwrite)
        {
            bool success = false;

            // A missing source file or destination folder fails at once, with the problem traced
            // and nothing written.
            if (string.IsNullOrEmpty(srcFilePath) || !System.IO.File.Exists(srcFilePath))
            {
                if (ScanToPDF.Core.ScanToPDFCore.StaticTraceSwitch.TraceError)
                {
                    ScanToPDF.Core.ScanToPDFCore.StaticWriteLine(string.Format("SplitFile srcFilePath '{0}' does not exist", srcFilePath));
                }

                return success;
            }

            if (string.IsNullOrEmpty(destFolder) || !System.IO.Directory.Exists(destFolder))
            {
                if (ScanToPDF.Core.ScanToPDFCore.StaticTraceSwitch.TraceError)
                {
                    ScanToPDF.Core.ScanToPDFCore.StaticWriteLine(string.Format("SplitFile Folder '{0}' does not exist", destFolder));
                }

                return success;
            }

            if (string.IsNullOrEmpty(pattern))
            {
                // An empty pattern defaults to three digits.
                pattern = "000";
            }

            PDFFile sourceFile = null;
            try
            {
                sourceFile = PDFFile.FromFile(srcFilePath);
            }
            catch (Exception ex)
            {
                if (ScanToPDF.Core.ScanToPDFCore.StaticTraceSwitch.TraceError)
                {
                    ScanToPDF.Core.ScanToPDFCore.StaticWriteLine(string.Format("SplitFile exception on  PDFFile.FromFile('{0}')\n{1}", srcFilePath, ex.Message));
                }
            }

            if (null != sourceFile)
            {
                // Every k in the template is replaced by the pattern, so "000" gives "{0}{1:000}".
                // Source "scan" with number 7 then becomes scan007.pdf.
                string formatString = "{0}{1:k}".Replace("k", pattern);
                string srcFileName = System.IO.Path.GetFileNameWithoutExtension(srcFilePath);
                // With overwrite, numbering starts at 1 for each page. Otherwise it starts from
                // the highest numeric suffix already in the folder, which already exists, so the
                // loop below moves past it. For example, with x004.pdf present, the first page
                // becomes 005.
                int wantedIncrment = overwrite ? 1 : GetFirstAvailableIncrementFromFolder(destFolder, pattern);

                for (int i = 0; i < sourceFile.PagesCount; i++)
                {
                    PDFImportedPage filePage = sourceFile.ExtractPage(i);

                    // Each page goes into its own new document, which shares the source's document
                    // information and security manager.
                    using (PDFDocument document = CreateDocument(sourceFile))
                    {
                        document.Pages.Add(filePage);
                        string outputFilePath = null;

                        if (!overwrite)
                        {
                            do
                            {
                                // The candidate number is bumped until no file has that name. Each
                                // bump also shifts every later page's number, so pages keep
                                // increasing numbers.
                                outputFilePath = GetSinglePageOutputFilepath(destFolder, srcFileName, formatString, wantedIncrment + i);
                                if (System.IO.File.Exists(outputFilePath))
                                {
                                    wantedIncrment++;
                                }
                            }
                            while (System.IO.File.Exists(outputFilePath));
                        }
                        else
                        {
                            outputFilePath = GetSinglePageOutputFilepath(destFolder, srcFileName, formatString, i + 1);
                        }

                        try
                        {
                            document.Save(outputFilePath);
                            // success becomes true as soon as any page is saved, and a failed page
                            // save is only traced.
                            success = true;
                        }
                        catch (Exception ex)
                        {
                            if (ScanToPDF.Core.ScanToPDFCore.StaticTraceSwitch.TraceError)
                            {
                                ScanToPDF.Core.ScanToPDFCore.StaticWriteLine(string.Format("SplitFile exception on  Save('{0}')\n{1}", outputFilePath, ex.Message));
                            }
                        }
                    }
                }

                // The source is released before it can be deleted below.
                sourceFile.Dispose();

                // The source is deleted once any page has saved, even when some page saves
                // failed, and any failure to delete is ignored.
                if (deleteSource && success)
                {
                    try
                    {
                        File.Delete(srcFilePath);
                    }
                    catch
                    {
                    }
                }
            }//if

            return success;
        }

        private static int GetFirstAvailableIncrementFromFolder(string destFolder, string pattern)
        {
            // Every PDF in the folder is checked, whatever its base name. The last pattern-length
            // characters are parsed as a number, and the highest is returned, with a minimum of 1.
            // For example, report012 with pattern 000 gives 12. Names shorter than the pattern are
            // ignored.
            int retVal = 1;
            foreach (string filePath in System.IO.Directory.GetFiles(destFolder, "*.pdf"))
            {
                string srcFileName = System.IO.Path.GetFileNameWithoutExtension(filePath);

                int startIndex = srcFileName.Length - pattern.Length;

                int fileIndex;
                if((startIndex >= 0) && int.TryParse(srcFileName.Substring(startIndex), out fileIndex))
                {
                    retVal = Math.Max(retVal, fileIndex);
                }
            }

            return retVal;
        }

        private static string GetSinglePageOutputFilepath(string destFolder, string srcFileName, string fmt, int ind)
        {
            // Applies the format to the source name and page number and adds the .pdf extension,
            // so ("scan", 3) with "{0}{1:000}" gives scan003.pdf in the destination folder.
            string outputFileName = string.Format(fmt, srcFileName, ind) + ".pdf";
            return System.IO.Path.Combine(destFolder, outputFileName);
        }

        private static PDFDocument CreateDocument(PDFFile file)
        {
            PDFDocument document = new PDFDocument();
            document.SerialNumber = PDF4NETSerialNumber;
            // The source's document information is carried over, and so is its security manager
            // when it has one.
            document.DocumentInformation = file.DocumentInformation;
            if (null != file.SecurityManager)
            {
                document.SecurityManager = file.SecurityManager;
            }
            return document;
        }
        #endregion
    }
}
