/*
 * Runs capture batches for the core. A batch can come from a WIA or TWAIN scanner, from single
 * files, from folders or from dropped paths. Image files, TIFF frames, PDF pages and plug-in
 * output all become bitmaps that go through TriggerBitmapImport to the plug-ins and preprocessing.
 * Scan and ImportFileList first build the shared _CaptureStartEvArgs and raise the capture-start
 * plug-in event, and the import loops then poll its CaptureInterruption flag between files and
 * pages to stop early. Folder imports collect files through GetFilesUsingMultipleFilters, import
 * failures are written into the ImportFileEventArgs by BuildImportError instead of being thrown,
 * and batches end through WaitForCapturedPages.
 */
using Vallator.Core;
using Vallator.Core.Localisation;
using Vallator.Core.Security;
using Vallator.ToolKit;
using Vallator.ToolKit.PDF;
using Vallator.Twain;
using Vallator.Capture;
using Vallator.Wia;
using ScanToPDF.Plugin;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.PDFFile;
using System.Collections;
using Timer = System.Timers.Timer;

namespace ScanToPDF.Core
{
    public partial class ScanToPDFCore : IScanToPDF
    {
        private void AddLicFile(List<String> licPaths, String path)
        {
            // Records an existing licence file path and lowers LicCreationTime to the earliest
            // creation time seen across calls; a path with no file behind it is ignored entirely.
            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                licPaths.Add(path);
                if (TraceSwitch.TraceInfo)
                    WriteLine("Looking at licence file=" + path);
                // The current time is the fallback when the creation time cannot be read, so such
                // a file lowers LicCreationTime only if that property still holds a later value.
                DateTime crDate = DateTime.Now;
                try
                {
                    crDate = file.CreationTime;
                }
                catch (UnauthorizedAccessException ex)
                {
                    if (TraceSwitch.TraceInfo)
                        WriteLine(ex.Message);
                }
                // Keeps the minimum: for two files created on different days, LicCreationTime ends
                // as the earlier one whatever the call order.
                if (crDate < LicCreationTime)
                    LicCreationTime = crDate;
            }
        }


        ///// <summary>Obtains a value indicating if the Modules are fully licensed</summary>
        public bool IsFullyLicensed { get { return !ScanToPDFLicence.IsInvalid; } }
        ///// <summary>Obtains a value indicating if a "Modules" is licensed</summary>
        public bool IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID moduleID) { return ScanToPDFLicence.IsModuleLicensed(moduleID); }

        /// <summary>Initialises an empty active document.</summary>     
        /// <returns>The new empty active document</returns>
        private ScanToPDFDocument CreateEmptyActiveDocument()
        {
            ScanToPDFDocument newDoc = new ScanToPDFDocument(this);
            return newDoc;
        }

        /// <summary>Save a page in active capture mode at the specified index</summary>
        /// <param name="position">The 1-based index of the page to save</param>
        public async void SaveImageAt(int position)
        {
            // The page is put into a new document of its own so that only it is saved; being async
            // void, the method returns to its caller at the first await that does not complete at
            // once, and the caller cannot await the save.
            ScanToPDFDocument sDoc = CreateEmptyActiveDocument();
            sDoc.Add(CapturedPageCollection[position]);
            await SaveManuallySelectedPages(sDoc, false);
        }


        /// <summary>Imports a graphics file from a folder.</summary>
        private void ImportFromFolder()
        {
            object obj;
            try
            {   // Hack for debugging/diagnostics purposes
                // A "debugim" command-line argument replaces the folder import with generated test
                // pages, its value giving how many.
                obj = CommandLineArguments["debugim"];
                if (obj != null)
                {
                    // Ten pages are generated when the value cannot be converted to an int, since
                    // the conversion failure is swallowed.
                    int lmax = 10;
                    try
                    {
                        lmax = Convert.ToInt32(obj);
                    }
                    catch { }
                    LoadDebugFiles(lmax);
                }
                else
                {
                    // A capture interrupted before this point imports nothing but still reaches
                    // the finally block.
                    if (!_CaptureStartEvArgs.CaptureInterruption)
                        LoopThroughImageFiles(currentImportSourceDefinition.Folder);
                }

            }
            finally
            {
                // Runs on every path, including an exception thrown by the import, so the batch is
                // always handed to WaitForCapturedPages.
                WaitForCapturedPages("ImportFromFolder", null);
            }
        }

        private bool LoopThroughImageFiles(string folder)
        {
            // Returns whether any non-skipped file asked to cancel; a cancel is only recorded here
            // and does not end the loop by itself.
            bool cancel = false;

            int maxFileToImport = -1;
            // Zero or a negative value means no limit, because the stop test below requires a
            // positive maximum.
            maxFileToImport = currentImportSourceDefinition.MaxNumberOfFilesToImport;
            // An empty folder argument falls back to the configured import folder.
            if (string.IsNullOrEmpty(folder))
                folder = currentImportSourceDefinition.Folder;
            if (TraceSwitch.TraceVerbose)
                WriteLine(string.Format("Looking at {0}", folder));

            int importFileCount = 0;
            // The files arrive already filtered, de-duplicated and sorted by the configured sort
            // mode, so they are imported in that order.
            foreach(FileInfo foundFilePath in GetFilesUsingMultipleFilters(folder))
            {
                if (TraceSwitch.TraceVerbose)
                    WriteLine(string.Format("Importing={0} {1}", importFileCount, foundFilePath.Name));
                ImportFileEventArgs importFileEvArg = new ImportFileEventArgs(this, foundFilePath.FullName);
                // ImportSingleFile fills the event args, and their Skip, Cancel and BitmapCount
                // values decide what this loop does next.
                ImportSingleFile(this, importFileEvArg);
                // A skipped file is neither counted nor tested against the maximum or the
                // interruption flag.
                if (!importFileEvArg.Skip)
                {
                    if (importFileEvArg.Cancel)
                    {
                        cancel = true;
                    }

                    // Only files that produced at least one bitmap count toward the maximum.
                    // Example: with a maximum of 2 and files giving 0, 3 and 1 bitmaps, the count
                    // goes 0, 1, 2 and the loop stops after the third file.
                    if (importFileEvArg.BitmapCount > 0)
                    {
                        importFileCount++;
                    }
                    // The interruption flag, set during capture, is polled here once per
                    // non-skipped file.
                    if ((maxFileToImport > 0 && importFileCount >= maxFileToImport) || _CaptureStartEvArgs.CaptureInterruption)
                    {
                        if (TraceSwitch.TraceVerbose)
                            WriteLine(string.Format("Interrupting Import: captured={0}, max={1}, CaptureInterruption flag={2}", importFileCount, maxFileToImport, _CaptureStartEvArgs.CaptureInterruption));
                        break;
                    }
                }
            }
            // Zero can also mean that files were found but all were skipped or produced no bitmap;
            // the message reflects only the count.
            if (importFileCount == 0)
            {
                if (TraceSwitch.TraceVerbose)
                    WriteLine(string.Format("No file found to import in {0}", folder));
            }

            if (TraceSwitch.TraceVerbose)
                WriteLine(string.Format("Finished Importing Files (count ignoring skips)={0}", importFileCount));

            return cancel;
        }

        /// <summary>
        /// Collects files for every ';'-separated filter, then sorts them. A file matching two
        /// filters is taken once.
        /// </summary>
        private List<FileInfo> GetFilesUsingMultipleFilters(string sourceFolder)
        {
            // The result stays empty when the folder cannot be opened, is missing or times out,
            // and callers then import nothing.
            List<FileInfo> alfoundFilePath = new List<FileInfo>();

            DirectoryInfo diImportsourceFolder = null;
            try
            {
                // DirectoryInfo throws for an empty or malformed path, which is logged and leaves
                // the folder null.
                diImportsourceFolder = new DirectoryInfo(sourceFolder);
            }
            catch(Exception ex)
            {
                if (TraceSwitch.TraceError)
                    WriteLine(string.Format("Cannot access folder {0}\n{1}", sourceFolder, ex.Message));
            }

            if (diImportsourceFolder != null)
            {
                bool isTmeoutOccured = false;
                // The existence check is bounded by GetIOTimeoutValue so that an unreachable
                // folder does not block the import; the out flag separates a timeout from a
                // missing folder for the log.
                int dirCheck = GetIOTimeoutValue();
                if (TraceSwitch.TraceVerbose)
                    WriteLine(string.Format("Looking at {0} for {1}ms (T1)", sourceFolder, dirCheck));
                if (IOHelper.FolderExists(diImportsourceFolder, dirCheck, out isTmeoutOccured))
                {
                    // Get files
                    System.IO.SearchOption option = currentImportSourceDefinition.ImportSubFolders ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly;
                    string fileFilter = currentImportSourceDefinition.FileFilter;
                    // No filter means every file, with "*" handed to GetFiles as the pattern.
                    if (string.IsNullOrEmpty(fileFilter))
                        fileFilter = "*";
                    // Example: "*.tif;*.jpg;" splits into "*.tif", "*.jpg" and an empty entry,
                    // which is skipped.
                    foreach (string ff in fileFilter.Split(new char[] { ';' }))
                    {
                        if (!string.IsNullOrEmpty(ff))
                        {

                            if (TraceSwitch.TraceVerbose)
                                WriteLine(string.Format("Importing from {0} Filter={1} [GetFiles]", diImportsourceFolder.FullName, ff));
                            try
                            {
                                // Matches are gathered in a temporary list and appended after
                                // enumeration, so the duplicate test only looks at files taken by
                                // earlier filters: with "*.tif;*.t*", a.tif is taken by the first
                                // filter and left out by the second.
                                List<FileInfo> tmpfile = new List<FileInfo>();
                                foreach (FileInfo file in diImportsourceFolder.GetFiles(ff, option))
                                {
                                    // Only files, each once
                                    if ((file.Attributes & FileAttributes.Directory) != FileAttributes.Directory && !alfoundFilePath.Exists(found => found.FullName == file.FullName))
                                        tmpfile.Add(file);
                                }
                                alfoundFilePath.AddRange(tmpfile);
                            }
                            catch (Exception ex)
                            {
                                // A failing filter is logged and shown to the user in a message
                                // box, and the remaining filters still run.
                                if (TraceSwitch.TraceError)
                                    WriteLine(string.Format("Cannot access files in {0}\n{1}", diImportsourceFolder.FullName, ex.Message));
                                MessageBox(MessageBoxType.Error, ex.Message, null);
                            }
                        }
                    }
                }
                else
                {
                    // Both failure cases only log and leave the list empty.
                    if (isTmeoutOccured)
                    {
                        if (TraceSwitch.TraceError)
                            WriteLine(string.Format("{0} cannot be accessed (Timed out after {1}ms)- Nothing to import", diImportsourceFolder.FullName, dirCheck));
                    }
                    else
                    {
                        if (TraceSwitch.TraceError)
                            WriteLine(string.Format("{0} does not exist or cannot be accessed - Nothing to import (T1)", diImportsourceFolder.FullName));
                    }
                }
            }
            // Without a source folder the list is sorted with no comparison mode, ascending;
            // otherwise the configured mode and direction sort all collected files together, not
            // filter by filter.
            FileComparer fc = string.IsNullOrEmpty(sourceFolder) ? new FileComparer(FileCompareMode.None, true) : new FileComparer(currentImportSourceDefinition.FileSortMode, currentImportSourceDefinition.AscendingSort);
            alfoundFilePath.Sort(fc);
            return alfoundFilePath;
        }

        private void LoadDebugFiles(int lmax)
        {
            // Generates lmax numbered pages in memory, each a 24-bit 2200 by 3800 bitmap filled
            // with one colour and carrying its step number.
            Size bitmapSize = new Size(2200, 3800);
            // Example: 2200 / 1000 is 2 in integer division, so the font size is 40 * 2 = 80.
            int fontSize = 40 * Math.Max(1, bitmapSize.Width / 1000);
            // The brush is picked once, so every generated page in the run shares the same
            // background.
            Brush bkColor = PickBrush(bitmapSize);
            Rectangle imageSize = new Rectangle(0, 0, bitmapSize.Width, bitmapSize.Height);

            for (int stepNo = 1; stepNo <= lmax; stepNo++)
            {
                try
                {
                    // Each bitmap passes to TriggerBitmapImport, which disposes it if a plug-in
                    // cancels the page; an exception while drawing loses only that page.
                    Bitmap theWorkingImage = new Bitmap(imageSize.Width, imageSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    using (Graphics workingGraph = Graphics.FromImage(theWorkingImage))
                    {
                        using (Font font = new Font(FontFamily.GenericSansSerif, fontSize))
                        {
                            workingGraph.FillRectangle(bkColor, imageSize);
                            workingGraph.DrawString(stepNo.ToString(), font, Brushes.Black, imageSize, StringFormat.GenericTypographic);
                        }
                    }

                    if (theWorkingImage != null)
                        TriggerBitmapImport(theWorkingImage, null, 1, null);
                }
                catch { }
            }
        }

        private Brush PickBrush(Size size)
        {
            // Returns one of the static brushes of System.Drawing.Brushes, chosen at random
            // through reflection.
            Random rnd = new Random();
            // Every public property of Brushes is a static Brush, so reading it with a null target
            // and casting the value holds.
            PropertyInfo[] props = typeof(Brushes).GetProperties();
            int index = rnd.Next(props.Length);
            return (Brush)props[index].GetValue(null, null);
        }
        /// <summary>Pushes an image file into the processing chain</summary>


        public void PushImageFile(object sender, ImportFileEventArgs evArgs, string importFilePath)
        {
            // Counts the bitmaps pushed for this file; folder loops use the count to decide
            // whether the file counts toward their maximum.
            evArgs.BitmapCount = 0;

            // A separate importFilePath lets the bytes be read from another location while the
            // pushed pages still record evArgs.FilePath as their source.
            if (string.IsNullOrEmpty(importFilePath))
                importFilePath = evArgs.FilePath;


            if (TraceSwitch.TraceVerbose)
                WriteLine(string.Format("PushImageFile on: {0} (open filestream)", evArgs.FilePath));


            Bitmap bitmap = null;
            FileStream stream = null;

            try
            {
                // A file that cannot be opened leaves the stream null, records the error through
                // BuildImportError and pushes nothing.
                stream = new FileStream(importFilePath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                if (TraceSwitch.TraceError)
                    WriteLine(string.Format("Error Cannot read image from {0} (FileStream): {1}", evArgs.FilePath, ex.Message));
                BuildImportError(evArgs, "Error.ImportImageFile.Message", importFilePath, ex);
            }
            if (stream != null)
            {
                try
                {
                    // The "as" cast gives null for an image that decodes but is not a Bitmap, and
                    // such a file then pushes nothing without an error being recorded.
                    bitmap = Image.FromStream(stream) as Bitmap;
                }
                catch (Exception)
                {
                    try
                    {
                        // The retry decodes without embedded colour management and with image data
                        // validation; only if it also throws is the import error recorded.
                        bitmap = Image.FromStream(stream, false, true) as Bitmap;
                    }
                    catch (Exception ex)
                    {
                        if (TraceSwitch.TraceError)
                            WriteLine(string.Format("Error Cannot read bitmap from stream: {0}", ex.Message));
                        BuildImportError(evArgs, "Error.ImportImageFile.Message", importFilePath, ex);
                    }
                }
            }




            if (bitmap != null)
            {
                if (!_CaptureStartEvArgs.CaptureInterruption)
                {
                    int frameCount = 1;
                    try
                    {
                        // A frame count that cannot be read is treated as one frame, so the whole
                        // image is pushed as a single page.
                        frameCount = bitmap.GetFrameCount(FrameDimension.Page);
                    }
                    catch (Exception ex)
                    {
                        if (TraceSwitch.TraceError)
                            WriteLine("Error Cannot extract GetFrameCount from image: " + ex.Message);
                    }

                    // Multi-frame images are split into one new bitmap per frame, numbered from 1;
                    // a frame that fails to extract is skipped and not counted.
                    if (frameCount > 1)
                    {
                        // Interpret as multi frame Tiff
                        for (short pageNo = 0; pageNo < frameCount; pageNo++)
                        {
                            // Checked before each frame so that an interruption stops the rest of
                            // the file; frames already pushed stay pushed.
                            if (_CaptureStartEvArgs.CaptureInterruption)
                                break;
                            Bitmap extractedBitmap = this.ExtractSpecificTifPage(ref bitmap, pageNo);
                            if (extractedBitmap != null)
                            {
                                TriggerBitmapImport(extractedBitmap, evArgs.FilePath, pageNo + 1, null);
                                evArgs.BitmapCount++;
                            }
                        }
                    }
                    else
                    {
                        // A single-frame image is pushed as the decoded bitmap itself, not a copy.
                        TriggerBitmapImport(bitmap, evArgs.FilePath, 1, null);
                        evArgs.BitmapCount++;
                    }
                }
            }

            if (stream != null)
            {
                // The stream is closed only after every push has returned, so the whole import
                // chain runs while it is still open.
                stream.Dispose();
                stream = null;
            }

            if (TraceSwitch.TraceVerbose)
                WriteLine(string.Format("PushImageFile done"));
        }




        /// <summary>Pushes a PDF file into the processing chain</summary>
        private void PushPDFFile(object sender, ImportFileEventArgs evArgs)
        {
            // Turns each page of a PDF into bitmaps through PDFEngine and pushes them with 1-based
            // page numbers; open failures and a PDF that yields no bitmap at all are reported
            // through BuildImportError.
            evArgs.BitmapCount = 0;

            Stream inStream = null;

            try
            {
                inStream = File.Open(evArgs.FilePath, FileMode.Open, FileAccess.Read);
            }
            catch (IOException ex)
            {
                // An IOException is traced only at verbose level and any other exception at error
                // level; both record the same import error.
                if (TraceSwitch.TraceVerbose)
                    WriteLine(string.Format("PDF Import exception {0}", ex.Message));
                BuildImportError(evArgs, "Error.ImportPDF.Message", evArgs.FilePath, ex);
                inStream = null;
            }
            catch (Exception ex)
            {
                if (TraceSwitch.TraceError)
                    WriteLine(string.Format("PDF Import exception {0}", ex.Message));
                BuildImportError(evArgs, "Error.ImportPDF.Message", evArgs.FilePath, ex);
                inStream = null;
            }
            if (inStream != null)
            {
                try
                {
                    using (PDFDocument doc = new PDFDocument(inStream))
                    {
                        doc.SerialNumber = @"PDF4NET-SERIAL-NUMBER-PLACEHOLDER";
                        // Set by the first bitmap yielded by any page, before the interruption
                        // test.
                        bool converted = false;
                        for (int i = 0; i < doc.Pages.Count; i++)
                        {
                            PDFImportedPage page = doc.Pages[i] as PDFImportedPage;
                            // The extractor can yield several bitmaps for one page; all of them
                            // carry that page's number i + 1.
                            IEnumerable<Bitmap> bitmapsexpected = PDFEngine.ExtractBitmapFromImportedPDFPage(evArgs, page);
                            foreach (Bitmap bitmap in bitmapsexpected)
                            {
                                converted = true;
                                if (_CaptureStartEvArgs.CaptureInterruption)
                                    break;
                                TriggerBitmapImport(bitmap, evArgs.FilePath, i + 1, null);
                                evArgs.BitmapCount++;
                            }
                        }
                        // A PDF with no pages, or whose pages yield nothing, raises an exception
                        // that the catch below turns into an import error with an empty exception
                        // text.
                        if (!converted)
                            throw new Exception("");
                    }
                }
                catch (Exception ex2)
                {
                    // Parsing and extraction errors, including the one raised above, are recorded;
                    // bitmaps already pushed stay pushed.
                    BuildImportError(evArgs, "Error.ImportPDF.Message", evArgs.FilePath, ex2);
                }
                // Closed after the PDFDocument has been disposed by its using block.
                inStream.Dispose();
                inStream = null;
            }
        }

        /// <summary>Pushes a text Based PDF's bitmaps, render and text into the processing chain</summary>
        private void TriggerTextPDFFileImport(object sender, ImportFileEventArgs evArgs)
        {
            // Hands a text-based PDF to the convert plug-in, which returns page bitmaps with their
            // OCR tokens; without that plug-in nothing is imported and no error is set.
            if (this.plugInConvertTextBasedPDF != null)
            {
                // RenderText is set on the file's event args before the plug-in runs, and stays
                // set even when the plug-in cancels.
                evArgs.RenderText = true;
                // The plug-in fills a fresh, empty document, which the last branch reads back page
                // by page.
                DocumentImportEventArgs textPdfArgs = new DocumentImportEventArgs(this, new ScanToPDFDocument(this), evArgs.FilePath);
                TriggerPlugInEvent(nameof(plugInConvertTextBasedPDF), plugInConvertTextBasedPDF, null, textPdfArgs, EventTriggerId.ConvertTextBasedPDF, null);

                if (textPdfArgs.Cancel)
                    return;

                if (_CaptureStartEvArgs.CaptureInterruption)
                    return;

                // When the plug-in did the whole job, the file counts as one bitmap regardless of
                // its page count, so folder loops treat it as imported.
                if (textPdfArgs.JobDoneByPlugIn)
                {
                    evArgs.BitmapCount++;
                }
                else if (textPdfArgs.RaisedError)
                {
                    // The plug-in's own exception becomes the import error message.
                    BuildImportError(evArgs, "Error.ImportPDF.Message", evArgs.FilePath, textPdfArgs.Exception);
                }
                else
                {
                    if (!_CaptureStartEvArgs.CaptureInterruption)
                    {
                        evArgs.BitmapCount = 0;

                        try
                        {
                            // Pages are pushed with their OCR token lists, so the text found in
                            // the PDF travels with each bitmap into the chain.
                            if (textPdfArgs.DocumentHasPages)
                            {
                                int lpage = 0;
                                foreach (ScanToPDFPage page in textPdfArgs.Document)
                                {
                                    if (_CaptureStartEvArgs.CaptureInterruption)
                                        break;
                                    TriggerBitmapImport(page.Bitmap, evArgs.FilePath, lpage++, page.OCRTokenList);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            BuildImportError(evArgs, "Error.ImportPDF.Message", evArgs.FilePath, ex);
                        }

                    }
                }
            }
        }

        #region Image frames from TIF Manipulations
        private Bitmap ExtractSpecificTifPage(ref Bitmap bm, short frameIndex)
        {
            Bitmap bitmap = null;
            try
            {
                // Selecting the frame changes the source bitmap's active frame; the frame is then
                // encoded to TIFF in memory and decoded again, so the returned bitmap holds only
                // that frame and no longer depends on the source.
                bm.SelectActiveFrame(FrameDimension.Page, frameIndex);
                MemoryStream memStream = new MemoryStream();
                ScanToPDFPage.SaveToTiffFormat(bm, memStream);
                bitmap = new Bitmap(memStream);
                // libgdiplus (Mono) writes no resolution into the TIFF: the frame's is kept, as GDI+ does.
                bitmap.SetResolution(bm.HorizontalResolution, bm.VerticalResolution);
            }
            catch (ExternalException ex)
            {
                // Any failure is logged and yields null, which the caller skips without counting.
                if (TraceSwitch.TraceError)
                    WriteLine("Image frame extraction exception: " + ex.Message);
            }
            catch (Exception ex)
            {
                if (TraceSwitch.TraceError)
                    WriteLine("Image frame extraction exception: " + ex.Message);
            }
            return bitmap;
        }
        #endregion

        #region Import Error Handling

        private void BuildImportError(ImportFileEventArgs evArgs, String errorMsgId, String filePath, Exception ex)
        {
            // Marks the file as failed and to be reported instead of throwing, so the calling
            // import loop carries on with the next file.
            evArgs.ErrorOnImport = true;
            // The localised message gets three values: the file path, the exception message and
            // the inner exception message, which is empty when there is none.
            String more = String.Empty;
            if (ex != null && ex.InnerException != null)
                more = ex.InnerException.Message;
            evArgs.ErrorMessage = Localiser.ResourceString(errorMsgId, filePath, ex.Message, more);
            evArgs.ReportError = true;
        }
        #endregion


        #region Trigger Import File

        public void TriggerSingleFileImport(String importFile, bool followWithCaptureComplete, bool deleteFileAfterUse)
        {
            // Imports one file given by path, outside the folder loop.
            if (TraceSwitch.TraceVerbose)
                WriteLine("TriggerSingleFileImport----------------->");
            ImportFileEventArgs importFileEvArg = new ImportFileEventArgs(this, importFile);
            // The file is deleted only when ImportSingleFile returns true and deletion was
            // requested; otherwise it is kept.
            if (ImportSingleFile(this, importFileEvArg))
            {
                if (deleteFileAfterUse)
                {
                    if (TraceSwitch.TraceVerbose)
                        WriteLine("DeleteFile(" + importFile + ")");
                    GlobalHelper.DeleteFile(importFile);
                }
            }

            // WaitForCapturedPages runs only when requested and when the file was neither
            // cancelled nor skipped.
            if (followWithCaptureComplete)
                if (!importFileEvArg.Cancel && !importFileEvArg.Skip)
                    WaitForCapturedPages("Singlefile import", null);
        }
        #endregion

        #region ImageEventArgs
        public void TriggerBitmapImport(Bitmap bitmap, String importFile, Int32 importFilePageNo, IEnumerable<IOCRToken> txtTokenList)
        {
            // Every imported bitmap, whether from a file, a TIFF frame, a PDF page, the text PDF
            // plug-in or a generated test page, enters the chain here as a new page recording its
            // source path and page number.
            ScanToPDFPage page = new ScanToPDFPage(bitmap, false);
            page.ImportFilePath = importFile;
            page.ImportFilePageNo = importFilePageNo;
            if (txtTokenList != null)
                page.AddOCRTokens(txtTokenList);
            ImageEventArgs imgArgs = new ImageEventArgs(this, page);
            // Plug-ins see the page first and may cancel it or change its bitmap.
            TriggerPlugInEvent(nameof(plugInImportBitmap), plugInImportBitmap, null, imgArgs, EventTriggerId.BitmapCapture, null);
            // A cancelled page has its bitmap disposed here, so a plug-in must not keep using it;
            // the null bitmap then keeps the page out of preprocessing.
            if (imgArgs.Cancel)
            {
                imgArgs.Page.Bitmap.Dispose();
                imgArgs.Page.Bitmap = null;
            }
            // Preprocessing runs only while a bitmap remains, which also covers a plug-in that
            // removes the bitmap without cancelling.
            if (imgArgs.Page.Bitmap != null)
                DelegatedPreprocessBitmap(this, new ImagesEventArgs(imgArgs));
            if (TraceSwitch.TraceVerbose)
                WriteLine("ImportBitmap done");
        }

        #endregion

        #region Scanners and Capture

        private void EndScanBatch(object sender, ScanToPDFBaseEventArgs args)
        {
            // After a TWAIN batch the device is released unless TWAINBlindness is set; any error
            // there is ignored so that the batch still ends.
            if (SelectedDevice.Engine == ImageCaptureEngine.TWAIN)
            {
                try
                {
                    if (!TWAINBlindness)
                        Vallator.Capture.TWAINManager.Release(SelectedDevice as TwainDevice);
                }
                catch { }
            }

            // Reached for both engines as the continuation of the scan task, and closes the batch
            // with the scan's event args.
            WaitForCapturedPages("Scanning", args);

        }

        /// <summary>Pilots the scan batch.</summary>
        public void Scan()
        {
            // Same as calling Scan with CaptureMode.Scan.
            this.Scan(CaptureMode.Scan);
        }


        /// <summary>Pilots the scan batch.</summary>
        /// <param name="captureMode">Determines the mode of capture</param>
        public void Scan(CaptureMode captureMode)
        {
            if (TraceSwitch.TraceVerbose)
                WriteLine(string.Format("Scan({0})", captureMode));
            // Any file import mode, or a folder given through ScanFromFolderArg, sets the state to
            // local scanning; only device capture sets Scanning.
            this.CurrentApplicationState = (captureMode == CaptureMode.ImportFromFolder || captureMode == CaptureMode.ImportSingleFile || this.ScanFromFolderArg != null) ? ApplicationState.ScanningLocal : ApplicationState.Scanning;

            if (captureMode == CaptureMode.Scan)
            {
                // Device capture builds its start args from the device settings for
                // SelectedDevice; the other modes build them from the capture mode alone.
                _CaptureStartEvArgs = new ImageCaptureEventArgs(this, this.MinimizeDuringCapture, CoreSettings.CaptureDeviceSettings.Enabled, CoreSettings.CaptureDeviceSettings.Create(SelectedDevice));
                if (_CaptureStartEvArgs.DeviceParameters != null && _CaptureStartEvArgs.DeviceParameters.CaptureDeviceDescriptor != null)
                {

                    try
                    {
                        // Usage statistics are best effort, and a failure here never stops the
                        // scan.
                        StoreDeviceNameToUsageStats(_CaptureStartEvArgs.DeviceParameters.CaptureDeviceDescriptor.DisplayName);
                    }
                    catch { }
                }
            }
            else
                _CaptureStartEvArgs = new ImageCaptureEventArgs(this, captureMode, this.MinimizeDuringCapture);

            // The page counter is reset and the batch counter advanced before plug-ins receive the
            // start event.
            this.pageCaptureCounter = 0;

            IncrementCaptureBatchCounter();

            // A plug-in can cancel the batch or perform it itself; either flag sends control to
            // ResetStateToIdleOrWaitingForSave instead of capturing.
            TriggerPlugInEvent(nameof(plugInCaptureStart), plugInCaptureStart, null, _CaptureStartEvArgs, EventTriggerId.CaptureStart, null);

            if (UseRefreshEcoMode)
                ScanToPDFUI.ExecuteCommand(UICommand.SetEcoMode, true);

            if (!_CaptureStartEvArgs.Cancel && !_CaptureStartEvArgs.JobDoneByPlugIn)
            {


                // Device capture is used only when ScanFromFile is off and the mode is none of the
                // file modes; every other case goes to FileImportScan.
                if (!this.ScanFromFile && captureMode != CaptureMode.ImportFromFolder && captureMode != CaptureMode.ImportSingleFile && captureMode != CaptureMode.ImportSingleTextPDFFile && captureMode != CaptureMode.FileOrFolderDrop)
                {
                    // Without a usable device the user gets an error and the state is reset before
                    // returning.
                    if (!this.CanScan)
                    {
                        String msgstring = Localiser.ResourceString("Error.NoDeviceSourceAvailable");

                        MessageBox(MessageBoxType.Error, msgstring, null);
                        ResetStateToIdleOrWaitingForSave();
                        return;
                    }
                    CaptureDeviceDescriptor currentSelectedDevice = null;
                    // A plug-in that set parameters decides the device, and so the engine;
                    // otherwise SelectedDevice decides.
                    if (_CaptureStartEvArgs.DoSetParameters)
                    {
                        currentSelectedDevice = _CaptureStartEvArgs.DeviceParameters.CaptureDeviceDescriptor;
                    }
                    else
                        currentSelectedDevice = SelectedDevice;


                    if (currentSelectedDevice.Engine == ImageCaptureEngine.WIA)
                    {
                        // With no WIA device chosen yet, the configured device is applied and
                        // selected, and the user is asked to pick a source if that selection
                        // fails.
                        if (Vallator.Wia.WIAManager.SelectedDevice == null)
                        {
                            this.SetCaptureDevice(SelectedDevice);
                            WIA.Device dev;
                            if (!Vallator.Wia.WIAManager.SelectDevice(Vallator.Wia.WIAManager.SelectedDevice, out dev))
                            {
                                if (SelectCaptureSource(ScanToPDFCommand.SelectWiaSource))
                                    SelectedDevice = Vallator.Wia.WIAManager.SelectedDevice;
                            }
                        }

                        // The WIA scan runs on a thread-pool task and Scan returns at once;
                        // EndScanBatch follows as a continuation once the scan task ends, whatever
                        // its outcome.
                        Task asyncScan = new Task(() => WIAScan(this,_CaptureStartEvArgs));
                        var taskContinueEOS = asyncScan.ContinueWith((antecendent)
                            => EndScanBatch(this, new ScanToPDFBaseEventArgs(this)));
                        asyncScan.Start();

                    }
                    else
                    {
                        this.SetCaptureDevice(SelectedDevice);
                        // The TWAIN scan runs synchronously on the calling thread, so Scan returns
                        // only after the scan ends; EndScanBatch is still attached as a
                        // continuation and runs after it.
                        Task asyncScan = new Task(() => EZTwainScan(this, _CaptureStartEvArgs));
                        var taskContinueEOS = asyncScan.ContinueWith((antecendent)
                            => EndScanBatch(this, new ScanToPDFBaseEventArgs(this)));
                        asyncScan.RunSynchronously();

                    }

                 

                }
                else
                {
                    // File imports run on a thread-pool task, and Scan returns without waiting for
                    // them.
                    Task asyncScan = new Task(() => FileImportScan(captureMode));
                    asyncScan.Start();
                }
            }
            else
                ResetStateToIdleOrWaitingForSave();
        }

        /// <summary>Drives the file or folder import operation.</summary>
        /// <param name="scanMode">The mode of capture.</param>
        private void FileImportScan(CaptureMode scanMode)
        {
            // ImportFileArg is the default path; in single-file modes a string returned by the
            // file dialog replaces it.
            String path = ImportFileArg;
            if (scanMode == CaptureMode.ImportSingleFile || scanMode == CaptureMode.ImportSingleTextPDFFile)
            {
                // The plug-in supplies the import source definition before its filter and start
                // folder are read for the dialog.
                RetrieveImportSource(EventTriggerId.GetImportSourceForSingleFile);
                String fileFilter = String.Empty;
                String importType = scanMode == CaptureMode.ImportSingleTextPDFFile ? Localiser.ResourceString("OutputFormat.Filter.PDF") : Localiser.ResourceString("Dialog.BrowseForImageFile.Filter");
                // Example: a custom filter "*.tif" becomes the localised custom filter text, then
                // '|', then the type filter, so the custom entry comes first in the filter string.
                if (String.IsNullOrEmpty(currentImportSourceDefinition.FileFilter))
                {
                    fileFilter = importType;
                }
                else
                    fileFilter = String.Format(Localiser.ResourceString("Dialog.BrowseForImageFile.CustomFilter"), currentImportSourceDefinition.FileFilter) + '|' + importType;

                String startPath = currentImportSourceDefinition.Folder;

                if (BroadcastUICommand(UICommand.GetImportFile, out object ctrlContent, Localiser.ResourceString("Dialog.BrowseForImageFile.ChooseImportFile"), fileFilter, startPath))
                {
                    // A dialog that returns nothing, or returns something other than a string,
                    // keeps the previous path.
                    if (ctrlContent != null && ctrlContent is String)
                        path = (String)ctrlContent;
                }
            }

            // An existing file is imported directly in any mode, so in the folder mode an existing
            // ImportFileArg is used instead of the folder.
            if (!String.IsNullOrEmpty(path) && File.Exists(path))
            {
                ImportFileEventArgs importFileEvArg = new ImportFileEventArgs(this, path);
                importFileEvArg.RenderText = scanMode == CaptureMode.ImportSingleTextPDFFile;
                ImportSingleFile(this, importFileEvArg);

                // A cancelled or skipped file does not reach WaitForCapturedPages here and falls
                // through to the state reset at the end.
                if (!importFileEvArg.Cancel && !importFileEvArg.Skip)
                {
                    WaitForCapturedPages("ImportSingleFile (ImportSingleTextPDFFile)", null);
                    return;
                }
            }
            else if (scanMode != CaptureMode.ImportSingleTextPDFFile && scanMode != CaptureMode.ImportSingleFile)
            {
                // Reached only in folder modes when there is no existing file to import; a
                // single-file mode without a file goes straight to the state reset.
                RetrieveImportSource(EventTriggerId.GetImportSource);

                // Only an interactive, non-automatic run prompts for a folder when the configured
                // one is missing or unreachable.
                if (!Silent && !AutoFileImportMode)
                {
                    // get a new folder
                    if (!IOHelper.FolderExists(currentImportSourceDefinition.Folder, GetIOTimeoutValue()))
                    {
                        if (TraceSwitch.TraceError)
                            WriteLine(string.Format("{0} does not exist or cannot be accessed - Prompting for folder", currentImportSourceDefinition.Folder));

                        currentImportSourceDefinition.Folder = ScanToPDFUI.BrowseForFolder(Localiser.ResourceString("Dialog.BrowseForFolder.ChooseScanFolder"),
                            String.Empty);
                    }
                }
                // An empty folder ends in the state reset without importing or calling
                // WaitForCapturedPages.
                if (!String.IsNullOrEmpty(currentImportSourceDefinition.Folder))
                {
                    bool isFolderAvailable = true;

                    _CaptureStartEvArgs.ImportFolder = currentImportSourceDefinition.Folder;
                    bool timer_elapsedDirCheck = false;

                    int dirCheck = 0;
                    // Automatic imports and services skip the availability check, so the folder is
                    // taken as available and access problems show up only when files are listed.
                    if (!AutoFileImportMode && !IsService)
                    {
                        dirCheck = GetIOTimeoutValue();
                        if (TraceSwitch.TraceVerbose)
                            WriteLine(string.Format("Looking at {0} for {1}ms (T2)", currentImportSourceDefinition.Folder, dirCheck));

                        isFolderAvailable = IOHelper.FolderExists(currentImportSourceDefinition.Folder, dirCheck, out timer_elapsedDirCheck);
                    }

                    if (isFolderAvailable)
                    {
                        if (!_CaptureStartEvArgs.CaptureInterruption)
                        {
                            // ImportFromFolder closes the batch itself, and the method returns
                            // without the state reset below.
                            ImportFromFolder();
                            return;
                        }
                        // An interruption before the import still closes the batch, then falls
                        // through to the state reset.
                        WaitForCapturedPages("ImportFromFolder (Not done)", null);
                    }
                    else
                    {
                        // The timeout flag only chooses the log message; both cases close the
                        // batch without importing anything.
                        if (timer_elapsedDirCheck)
                        {
                            if (TraceSwitch.TraceError)
                                WriteLine(string.Format("{0} cannot be accessed (Timed out after {1}ms)- Nothing to import", currentImportSourceDefinition.Folder, dirCheck));
                        }
                        else
                        {
                            if (TraceSwitch.TraceError)
                                WriteLine(string.Format("{0} does not exist or cannot be accessed - Nothing to import (T2)", currentImportSourceDefinition.Folder));
                        }
                        WaitForCapturedPages("ImportFromFolder (Not done)", null);
                    }
                }
            }


            // Every path that did not return early resets the state and, in eco mode, switches the
            // UI eco mode off again.
            ResetStateToIdleOrWaitingForSave();
            if (UseRefreshEcoMode)
                ScanToPDFUI.ExecuteCommand(UICommand.SetEcoMode, false);
        }

        private int GetIOTimeoutValue()
        {
            // Resolves the folder-check timeout in milliseconds from the global variable
            // CORE_iotimeout, a "noiotimeout" argument or a default of 500.
            int retVal = -1;

            object value = GlobalVars.Read("CORE_iotimeout");
            if (value != null)
            {
                // int.TryParse writes 0 when the text does not parse, so "abc" yields 0, not the
                // default; a value of any other type leaves -1 and so gets 500.
                if (value is int)
                    retVal = (int)value;
                else if (value is String)
                    int.TryParse((String)value, out retVal);
            }

            // The "noiotimeout" argument overrides any stored value with 0.
            if (CommandLineArguments["noiotimeout"] != null)
                retVal = 0;

            // Example: with no stored value and no argument, -1 becomes 500; a stored -1 gives the
            // same result.
            if (retVal == -1)
                retVal = 500;

            return retVal;
        }
        /// <summary>Processes a file recieved by drag and drop in DocThumbView</summary>
        public void ImportFileList(Int32 index, String[] fileDropList)
        {
            // Starts a batch for files and folders dropped at a position in the thumbnail view,
            // passing that index and the drop list into the capture-start args.
            _CaptureStartEvArgs = new ImageCaptureEventArgs(this, index, MinimizeDuringCapture, fileDropList);
            IncrementCaptureBatchCounter();

            TriggerPlugInEvent(nameof(plugInCaptureStart), plugInCaptureStart, null, _CaptureStartEvArgs, EventTriggerId.CaptureStart, null);

            if (UseRefreshEcoMode)
                ScanToPDFUI.ExecuteCommand(UICommand.SetEcoMode, true);

            // When a plug-in cancels or handles the drop itself, this method does nothing further.
            if (!_CaptureStartEvArgs.Cancel && !_CaptureStartEvArgs.JobDoneByPlugIn)
            {
                // The insert position is taken from the start args after the plug-in event has
                // run.
                _CaptureProperties.CaptureInsertPosition = _CaptureStartEvArgs.CapturePosition;

                foreach (String path in fileDropList)
                {
                    if (TraceSwitch.TraceVerbose)
                        WriteLine(string.Format("Importing={0} [ImportFileList]", path));

                    bool isFolder = false;
                    // Quotes around a dropped path are removed before it is tested.
                    String stripedArg = StripArgument(path);
                    // An exception from the folder test counts as not a folder, so the path is
                    // then tried as a file.
                    try { isFolder = Directory.Exists(stripedArg); } catch { }
                    // A dropped folder is imported with the configured filters, sort order and
                    // import maximum.
                    if (isFolder)
                        LoopThroughImageFiles(stripedArg);
                    else
                    {
                        ImportFileEventArgs importFileEvArg = new ImportFileEventArgs(this, stripedArg);
                        ImportSingleFile(this, importFileEvArg);
                    }
                    // In eco mode the UI is given a chance to process events between dropped
                    // items.
                    if (ScanToPDFUI.UseRefreshEcoMode)
                        BroadcastUICommand(UICommand.DoEvents);
                }


                // The batch is closed once after all dropped items, not once per item.
                WaitForCapturedPages("ImportFileList", null);
            }
        }

        /// <summary>
        /// Strip chars around DnD string is presenst
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private String StripArgument(String arg)
        {
            // Removes one pair of matching single or double quotes around the whole string.
            // Example: 'C:\scans' becomes C:\scans, while "C:\scans' with mismatched quotes is
            // returned unchanged, and a string shorter than two characters is never stripped.
            if (arg.Length >= 2)
            {
                string firstChar = arg.Substring(0, 1);
                string lastChar = arg.Substring(arg.Length - 1, 1);
                if ((firstChar == @"'" && lastChar == @"'") || (firstChar == @"""" && lastChar == @""""))
                {
                    return arg.Substring(1, arg.Length - 2);
                }
            }

            return arg;
        }
        #endregion

    }
}
