/*
 * Runs the save pipeline for the active output document, from choosing a format and output path to
 * building the file, mailing it and ending the batch.
 * GetPossibleOutputFileFormatsAndNameOutputFile picks formats and a path, then passes control to
 * MakeOutputFile, which handles an existing file and hands ProduceOutputFile on through
 * TriggerWaitEventOrFollowThrough. ProduceOutputFile builds the file through a plug-in or a
 * built-in producer, and on success calls DocumentSaved, which mails it, clears or keeps pages and
 * may loop to save the next group. Every failing branch ends in SaveHasBeenCancelled, which sets
 * ActiveOutputDocument to null and returns the application to Idle. Plug-ins take part at each
 * step through TriggerPlugInEvent, where they can cancel, take over the job or change values on
 * the shared event arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using ScanToPDF.Plugin;
using Vallator.ToolKit.PDF;
using ScanToPDF.Core;
using Vallator.Gui.ThumbnailListBox;

namespace ScanToPDF
{
    /// <summary>
    /// Represents an ScanToPDF instance and its user interface.
    /// </summary>
    public partial class MainFrame : Form
    {
        /// <summary>
        /// Handles the PlugInGetPossibleOutputFileFormats event.
        /// </summary>
        private void GetPossibleOutputFileFormatsAndNameOutputFile(object sender, ScanToPDFBaseEventArgs e)
        {
            // PDF is set before plug-ins are asked, so PDF is the starting choice that handlers of
            // the formats event can widen or replace.
            ActiveOutputDocument.AllowedOutputFormats = OutputFormat.PDF;

            DocumentJobEventArgs evArgs = new DocumentJobEventArgs(scanToPDFCore, this.ActiveOutputDocument);
            TriggerPlugInEvent("plugInGetPossibleOutputFileFormats",
                PlugInGetPossibleOutputFileFormats, evArgs, EventTriggerId.GetPossibleOutputFileFormats);
            // A plug-in that cancels here means no output format is usable, so the save stops with
            // NoSupportedFormats before any path is chosen.
            if (evArgs.Cancel)
            {
                SaveHasBeenCancelled(this, new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.NoSupportedFormats));
                return;
            }

            // A handler may clear every format flag; falling back to PDF keeps at least one format
            // for the filters and extension checks that follow.
            if (this.ActiveOutputDocument.AllowedOutputFormats == 0)
            {
                this.ActiveOutputDocument.AllowedOutputFormats = OutputFormat.PDF;
            }

            string defaultSaveFolder = GetDefaultSaveFolder();
            // A preset path skips the path-choosing block below entirely. The folder found above
            // is still passed in the arguments so that handlers and the dialog have a default.
            this.ActiveOutputDocument.OutputFilePath = this.GetPresetPdfFilePath();

            OutputPathEventArgs outputPathArgs = new OutputPathEventArgs(scanToPDFCore, ActiveOutputDocument, defaultSaveFolder);

            if (string.IsNullOrEmpty(this.ActiveOutputDocument.OutputFilePath))
            {
                if (this.DoOnlySend)
                {
                    // Send-only mode writes to a fixed name in the local application data folder.
                    // The temporary flag makes MakeOutputFile overwrite an existing file without
                    // asking and makes DocumentSaved delete it after mailing through MAPI.
                    this.ActiveOutputDocument.OutputFilePath = Path.Combine(defaultSaveFolder, Localiser.ResourceString("Standard.DocumentName") + this.ActiveOutputDocument.StringExtension);
                    this.ActiveOutputDocument.OutputFilePathIsTemporary = true;
                }
                else
                {
                    // Plug-ins get the first chance to supply the path; JobDoneByPlugIn means a
                    // handler already set it, and a DialogResult of false from a handler skips the
                    // built-in save dialog.
                    TriggerPlugInEvent("plugInGetOutputPath", PlugInGetOutputPath, outputPathArgs, EventTriggerId.GetOutputPath);
                    if (!outputPathArgs.Cancel)
                    {
                        if (!outputPathArgs.JobDoneByPlugIn)
                        {
                            if (outputPathArgs.DialogResult != false)
                            {
                                DecideOnOutputFilePath(this, outputPathArgs);
                            }
                        }
                    }
                }
            }

            // Only a confirmed path goes on; every other outcome, including a plug-in cancel or a
            // closed dialog, drops to the SaveDialogCancelled call at the end.
            if (outputPathArgs.DialogResult == true)
            {
                // Cancel is reset so that a flag left by the path-choosing handlers cannot stop
                // the formatting handlers, which get to rewrite the chosen path.
                outputPathArgs.Cancel = false;
                TriggerPlugInEvent("plugInFormatOutputPath",
                    PlugInFormatOutputPath, outputPathArgs, EventTriggerId.FormatOuputPath);
                if (!outputPathArgs.Cancel)
                {
                    // The save dialog does not check that the path exists, so this is where a
                    // typed folder that does not exist is caught, and the user is shown an error
                    // instead of getting a failed write.
                    if (Directory.Exists(Path.GetDirectoryName(outputPathArgs.Document.OutputFilePath)))
                    {
                        MakeOutputFile(this, new DocumentDialogEventArgs(scanToPDFCore, this.ActiveOutputDocument));
                        return;
                    }
                    else
                    {
                        ScanToPDFUI.MessageBoxError(Localiser.ResourceString("Error.PathDoesNotExist", outputPathArgs.Document.OutputFolder));
                    }
                }
            }
            SaveHasBeenCancelled(this, new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.SaveDialogCancelled));
        }

        /// <summary>
        /// Picks the folder the save dialog starts in when the document has no usable folder of its
        /// own.
        /// </summary>
        private string GetDefaultSaveFolder()
        {
            if (DoOnlySend)
            {
            	//Scan to email need to create an email file that we will want to attach to th email app
                return System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToString();
            }

            // Fallback order: command-line folder, then the folder from the save options, then the
            // user's personal documents folder; each step applies only when the previous one gave
            // an empty string.
            string defaultSaveFolder = GetCmdDefaultSaveFolder();
            if (defaultSaveFolder == string.Empty)
            {
                defaultSaveFolder = SaveOptionsDefinition.DefaultFolder;
            }
            if (defaultSaveFolder == string.Empty)
            {
                defaultSaveFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return defaultSaveFolder;
        }

        /// <summary>
        /// Determines where the generated PDF file will go.
        /// </summary>
        public void DecideOnOutputFilePath(object sender, OutputPathEventArgs evArgs)
        {
            // The page shown in the viewer is moved on for the GetOutputPath trigger, and pending
            // window messages are pumped so the view repaints before the modal dialog blocks the
            // thread.
            DealWithGetNextPageToDisplayEvent(CapturedPageCollection, EventTriggerId.GetOutputPath);
            Application.DoEvents();

            using (SaveFileDialog f = new SaveFileDialog())
            {
                // When a path is already known, the dialog starts in its folder if that folder
                // exists, otherwise in the default folder, and offers the known file name if it is
                // a valid name.
                if (!string.IsNullOrEmpty(evArgs.Document.OutputFilePath))
                {
                    string initialDirectory = evArgs.Document.OutputFolder;

                    bool initialDirectoryExists = false;
                    if (!String.IsNullOrEmpty(initialDirectory))
                    {
                        try
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(initialDirectory);
                            initialDirectoryExists = directoryInfo.Exists;
                        }
                        catch { } //a Syntax exception may have been raised...
                    }
                    if (initialDirectoryExists)
                    {
                        f.InitialDirectory = initialDirectory;
                    }
                    else
                    {
                        f.InitialDirectory = evArgs.DefaultSaveFolder;
                    }

                    string pdfFileName = evArgs.Document.OutputFileName;
                    if (pdfFileName != string.Empty &&
                        Vallator.Core.GlobalHelper.IsValidFileName(pdfFileName))
                    {
                        f.FileName = pdfFileName;
                    }
                }
                else
                {
                    f.InitialDirectory = evArgs.DefaultSaveFolder;
                }

                // Filters come from the document's allowed formats, so only those formats are
                // offered.
                f.Filter = GetDisplayFileFilters(evArgs.Document);
                f.FilterIndex = 0;
                // Path and file existence checks are turned off so a new file can be named; the
                // folder is checked later by the caller.
                f.CheckPathExists = false;
                f.CheckFileExists = false;
                f.AddExtension = true;
                f.OverwritePrompt = false; //Because we will deal with it in MakeOutputFile

                // With the sub-folder restriction on, saveFileDialogFileOk validates the choice
                // before the dialog closes and can keep it open.
                if (this.SaveOptionsDefinition.OnlySubFolders)
                {
                    f.FileOk += new System.ComponentModel.CancelEventHandler(saveFileDialogFileOk);
                }

                if (this.PlugInFileDialogFileOk != null)
                {
                    f.FileOk += this.PlugInFileDialogFileOk;
                }

                ScanToPDFUI.SetStatusBarMessage(Localiser.ResourceString("StatusBar.EnterFileName"));
                try
                {
                    // On an InvalidOperationException the error is shown and the dialog is opened
                    // once more with an empty file name; an exception on that second attempt is
                    // not caught here.
                    evArgs.DialogResult = (f.ShowDialog(evArgs.ScanToPDFInstance.ScanToPDFUI.IWin32Window) == DialogResult.OK);
                }
                catch (System.InvalidOperationException ie)
                {
                    ScanToPDFUI.MessageBoxError(ie.Message);
                    f.FileName = string.Empty;
                    evArgs.DialogResult = (f.ShowDialog(evArgs.ScanToPDFInstance.ScanToPDFUI.IWin32Window) == DialogResult.OK);
                }
                if (evArgs.DialogResult == true)
                {
                    evArgs.Document.OutputFilePath = f.FileName;
                    // An OK with an empty name counts as a cancel. A name whose extension does not
                    // fit the allowed formats gets the first allowed extension in its place, for
                    // example "scan.txt" becoming "scan.pdf" when PDF is the first format.
                    if (string.IsNullOrEmpty(evArgs.Document.OutputFilePath))
                    {
                        evArgs.DialogResult = false;
                    }
                    else
                    {
                        if (!evArgs.Document.IsValidExtension)
                        {
                            evArgs.Document.ChangeOutputFileExtension(FindFirstValidExtension(evArgs.Document));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the document's first available extension, or ".pdf" when the list is empty.
        /// </summary>
        private string FindFirstValidExtension(ScanToPDFDocument doc)
        {
            List<string> availableOutputFileExtensions = doc.AvailableOutputFileExtensions;
            if (availableOutputFileExtensions.Count > 0)
            {
                return availableOutputFileExtensions[0];
            }
            else
            {
                return ".pdf";
            }
        }

        /// <summary>
        /// Joins the localised text of each filter resource key with '|', the separator
        /// SaveFileDialog.Filter expects; for keys A and B the result is text(A) + "|" + text(B),
        /// and no filters give an empty string.
        /// </summary>
        private string GetDisplayFileFilters(ScanToPDFDocument doc)
        {
            string filters = string.Empty;
            int end = doc.OutputFormatFilters.Count;
            for (int i = 0; i < end; ++i)
            {
                string filter = doc.OutputFormatFilters[i];
                filters += Localiser.ResourceString(filter);
                if (i < end - 1)
                {
                    filters += '|';
                }
            }
            return filters; 
        }

        /// <summary>
        /// Guarantees that a valid PDF flie is finally created,
        /// Checks if the user selected filename already exists.
        /// </summary>
        public void MakeOutputFile(object sender, DocumentDialogEventArgs evArgs)
        {
            // Stays None unless the append dialog is cancelled, so other cancellations here are
            // reported without a specific reason.
            ScanToPDF.Plugin.SaveCancellationReason cancellationReason = ScanToPDF.Plugin.SaveCancellationReason.None;
            
            // An existing file is only dealt with here. A temporary send-only file is deleted
            // without asking; for a file the user chose, only multi-page formats get the append
            // dialog, and a single-page format goes on without a prompt.
            if (File.Exists(ActiveOutputDocument.OutputFilePath))
            {
                if (ActiveOutputDocument.OutputFilePathIsTemporary)
                {
                    ActiveOutputDocument.DeleteOutputFile();
                }
                else
                {
                    if (ActiveOutputDocument.OutputFormatSupportsMultiPage)
                    {
                        // The stored save options are dropped just before AppendChoice is read
                        // from the SaveOptionsDefinition property, which then sets the choice the
                        // dialog starts with.
                        _SaveOptionsDefinition = null;
                        evArgs.Document.AppendChoice = this.SaveOptionsDefinition.AppendChoice;
                        // A plug-in can answer the append question itself by setting
                        // JobDoneByPlugIn; then it must also set DialogResult to true, or the save
                        // is cancelled.
                        TriggerPlugInEvent("plugInShowAppendChoiceDialog", PlugInShowAppendChoiceDialog, evArgs, EventTriggerId.ShowAppendChoiceDialog);
                        if (!evArgs.JobDoneByPlugIn)
                        {
                            using (FileAppendDialog appendDlg = new FileAppendDialog(evArgs, this.SaveOptionsDefinition))
                            {
                                ScanToPDFUI.SetStatusBarMessage(evArgs.ScanToPDFInstance.Localiser.ResourceString("StatusBar.FileExists", evArgs.Document.OutputFilePath));
                                evArgs.DialogResult = (appendDlg.ShowDialog(evArgs.ScanToPDFInstance.ScanToPDFUI.IWin32Window) == DialogResult.OK);
                                // The insertion page and append choice are copied back even when
                                // the dialog is cancelled; the cancel check that follows stops the
                                // save before they are used.
                                evArgs.Document.InsertionPageNumber = appendDlg.InsertAfterPageNumber;
                                evArgs.Document.AppendChoice = appendDlg.AppendChoice;
                            }
                        }
                        if (evArgs.Cancel || (evArgs.DialogResult != true))
                        {
                            cancellationReason = ScanToPDF.Plugin.SaveCancellationReason.AppendChoiceDialogCancelled;
                        }
                    }
                }
            }

            // This check also covers a file that did not exist, where DialogResult is whatever the
            // caller's arguments carry.
            if (evArgs.Cancel || (evArgs.DialogResult != true))
            {
                SaveHasBeenCancelled(this,
                    new SaveCancelledEventArgs(scanToPDFCore, cancellationReason));
            }
            else
            {
                // ProduceOutputFile runs either at once or after the WaitBeforeBuildOutputDocument
                // wait with its progress handler, so the build does not start while that wait is
                // pending.
                TriggerWaitEventOrFollowThrough(EventTriggerId.WaitBeforeBuildOutputDocument,
                    new EventHandler<PDFProgressEventArgs>(PlugInWaitUntilIdleProgress),
                    new EventHandler<ScanToPDFBaseEventArgs>(ProduceOutputFile));
            }
        }

        /// <summary>
        /// Receives progress callbacks from the document producer and turns each action into
        /// progress bar, status bar or dialog updates.
        /// </summary>
        private void PDFBuildProgress(object sender, PDFProgressEventArgs e)
        {
            string str = string.Empty;
            switch (e.Action)
            {
                case PDFProgressEventArgs.ActionType.Progress:
                    // The Progress case differs from Start and ChangeBounds only in forcing a
                    // repaint and pumping messages, so the bar moves while the build keeps the UI
                    // thread busy.
                    this.InitializeProgressBar(200, e.minValue, e.maxValue, e.step, e.currentValue);
                    this.statusStripProgressBar.ProgressBar.Refresh();
                    Application.DoEvents();
                    if (String.IsNullOrEmpty(e.Message))
                    {
                        // With no message key supplied, the generic build key is used; the
                        // percentage is passed as a format argument to the localised text.
                        e.Message = "StatusBar.PDFBuild";
                    }
                    this.ScanToPDFUI.SetStatusBarMessage(Localiser.ResourceString(e.Message, e.percent));
                    break;

                case PDFProgressEventArgs.ActionType.Start:
                    this.InitializeProgressBar(200, e.minValue, e.maxValue, e.step, e.currentValue);

                    if (String.IsNullOrEmpty(e.Message))
                    {
                        e.Message = "StatusBar.PDFBuild";
                    }
                    this.ScanToPDFUI.SetStatusBarMessage(Localiser.ResourceString(e.Message, e.percent));
                    break;

                case PDFProgressEventArgs.ActionType.ChangeBounds:
                    this.InitializeProgressBar(200, e.minValue, e.maxValue, e.step, e.currentValue);

                    if (String.IsNullOrEmpty(e.Message))
                    {
                        e.Message = "StatusBar.PDFBuild";
                    }
                    this.ScanToPDFUI.SetStatusBarMessage(Localiser.ResourceString(e.Message, e.percent));
                    break;

                case PDFProgressEventArgs.ActionType.End:
                    this.ClearProgressBar();
                    this.ClearStatusMessages();
                    this.ScanToPDFUI.SetStatusBarMessage(string.Empty);
                    break;

                case PDFProgressEventArgs.ActionType.Password:
                    this.ScanToPDFUI.SetStatusBarMessage(Localiser.ResourceString("StatusBar.EnterPassword"));
                    // If the password dialog is not confirmed, e.Password is left unchanged for
                    // the producer to deal with.
                    using (PasswordDialog pwDlg = new PasswordDialog(e))
                    {
                        if (pwDlg.ShowDialog(this) == DialogResult.OK)
                        {
                            e.Password = pwDlg.Password;
                        }
                    }
                    break;

                case PDFProgressEventArgs.ActionType.Error:
                    // For a read-only target the extra read-only text is passed as the last format
                    // argument; otherwise that argument is an empty string.
                    if (System.IO.File.Exists(e.FileName) &&
                        (System.IO.File.GetAttributes(e.FileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                    {
                        str = Localiser.ResourceString("Error.PDFWrite.ReadOnly");
                    }
                    str = Localiser.ResourceString("Error.PDFWrite", e.FileName, e.Exception.Message, str);
                    ScanToPDFUI.MessageBoxError(str);
                    break;

                case PDFProgressEventArgs.ActionType.PasswordError:
                    str = Localiser.ResourceString("Error.PDFProtection", e.FileName);
                    ScanToPDFUI.MessageBoxError(str);
                    break;

                case PDFProgressEventArgs.ActionType.PDFA1bError:
                    // Only an invalid PDF/A format exception is reported; any other exception with
                    // this action shows nothing.
                    if (e != null && e.Exception != null && e.Exception is GARSALIX.Components.PDF4NET.PDFInvalidPDFAFormatException)
                    {
                        GARSALIX.Components.PDF4NET.PDFInvalidPDFAFormatException e2 = e.Exception as GARSALIX.Components.PDF4NET.PDFInvalidPDFAFormatException;
                        if (e2.ValidationErrors != null)
                        {
                            List<GARSALIX.Components.PDF4NET.PDFA.PDFAValidationError> reportedErrors = new List<GARSALIX.Components.PDF4NET.PDFA.PDFAValidationError>();
                            foreach (GARSALIX.Components.PDF4NET.PDFA.PDFAValidationError validationError in e2.ValidationErrors)
                            {
                                // Repeated validation errors, as judged by Contains, are listed
                                // once, each on its own line of the message.
                                if (!reportedErrors.Contains(validationError))
                                {
                                    reportedErrors.Add(validationError);
                                    str += validationError.ToString() + "\n";
                                }
                            }
                        }
                        str = Localiser.ResourceString("Error.PDFWrite.PDFA1b", e.FileName, e.Exception.Message, str);
                        ScanToPDFUI.MessageBoxError(str);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the output file, letting plug-ins take over at two points before the built-in
        /// producers run, then calls DocumentSaved on success or SaveHasBeenCancelled on failure.
        /// </summary>
        private void ProduceOutputFile(object sender, System.EventArgs e)
        {
            bool producedOk = false;

            BuildOutputDocumentEventArgs evArgs = new BuildOutputDocumentEventArgs(scanToPDFCore, this.ActiveOutputDocument);

            // Each stamp text starts from a built-in default and is replaced by the resource value
            // when one is present.
            evArgs.ProductionStamp = string.Format("Produced with {0}", Resourcer.ProductName);
            string productUrlText = Resourcer.GetResource(ResourceMaster.ProductUrlTextKey) as string;
            if (productUrlText != null)
            {
                evArgs.ProductionStamp = productUrlText;
            }

            evArgs.ProductionUrlStamp = @"www.product-site.example";
            productUrlText = Resourcer.GetResource(ResourceMaster.ProductUrlTextKey) as string;
            if (productUrlText != null)
            {
                evArgs.ProductionUrlStamp = productUrlText;
            }

            evArgs.ProductionUrlLink = "http://product-site.example/";
            productUrlText = Resourcer.GetResource(ResourceMaster.ProductUrlKey) as string;
            if (productUrlText != null)
            {
                evArgs.ProductionUrlLink = productUrlText;
            }

            // The stamp is switched on only when the licence is invalid.
            evArgs.StampIt = this.InvalidLicense;

            // The creator text reads as product name, version and product link in brackets, for
            // example "Name 1.0 (link)".
            evArgs.Creator = string.Format("{0} {1} ({2})", Resourcer.ProductName, ScanToPDFCore.ProductVersion, Resourcer.GetResource(ResourceMaster.ProductUrlKey) as string);
            evArgs.PDFStampingEvent = this.PlugInPDFStampingInitiated;
            evArgs.PDFBookmarkingEvent = this.PlugInPDFBookmarkingInitiated;
            evArgs.PDFProgressEvent = PDFBuildProgress;

            // First, format-independent chance for a plug-in to cancel the build or produce the
            // file itself.
            TriggerPlugInEvent("plugInBuildOutputDocument", PlugInBuildOutputDocument, evArgs, EventTriggerId.BuildOutputDocument);
            if (evArgs.Cancel)
            {
                SaveHasBeenCancelled(this,
                    new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.BuildPDFFileFailed));
            }
            else if (evArgs.JobDoneByPlugIn)
            {
                producedOk = true;
            }
            else
            {
                // The file name is checked with '?' and '*' given as extra characters to the
                // check, then the extension must match an allowed format before anything is
                // written.
                if (Vallator.Core.GlobalHelper.IsValidFileName(this.ActiveOutputDocument.OutputFilePath, '?', '*'))
                {
                    if (this.ActiveOutputDocument.IsValidExtension)
                    {
                        ScanToPDF.Plugin.SaveCancellationReason reason = ScanToPDF.Plugin.SaveCancellationReason.BuildPDFFileFailed;
                        EventTriggerId eventTriggerId = EventTriggerId.BuildOutputDocument;
                        // A second event names the kind of format, so a plug-in can handle only
                        // multi-page images, single-page images or PDF.
                        switch (this.ActiveOutputDocument.OutputFormat)
                        {
                            case OutputFormat.Tif:
                                eventTriggerId = EventTriggerId.BuildOutputDocumentMultipageImageFormat;
                                break;
                            case OutputFormat.Jpeg:
                            case OutputFormat.Png:
                            case OutputFormat.Bmp:
                                eventTriggerId = EventTriggerId.BuildOutputDocumentSinglePageImageFormat;
                                break;
                            default:
                                eventTriggerId = EventTriggerId.BuildOutputDocumentPDF;
                                break;
                        }
                        TriggerPlugInEvent("plugInBuildOutputDocument", PlugInBuildOutputDocument, evArgs, eventTriggerId);
                        if (evArgs.Cancel)
                        {
                            reason = ScanToPDF.Plugin.SaveCancellationReason.BuildPDFFileFailed;
                        }
                        else if (evArgs.JobDoneByPlugIn)
                        {
                            producedOk = true;
                        }
                        else
                        {
                            IDocumentProducer producer = null;
                            // JPEG, PNG and BMP get no built-in producer; unless a plug-in
                            // produced them, producedOk stays false and the save is cancelled with
                            // BuildPDFFileFailed.
                            switch (this.ActiveOutputDocument.OutputFormat)
                            {
                                case OutputFormat.Tif:
                                    producer = new Vallator.ToolKit.TIF.TifDocumentProducer();
                                    break;

                                case OutputFormat.Jpeg:
                                case OutputFormat.Png:
                                case OutputFormat.Bmp:
                                    producer = null;
                                    break;

                                default:
                                    producer = new Vallator.ToolKit.PDF.PDFProducer();
                                    break;
                            }
                            if (producer != null)
                            {
                                // An exception from Initialize or BuildTheDocument leaves
                                // producedOk false and leads to the cancel below; the producer is
                                // disposed in every case.
                                try
                                {
                                    producer.Initialize(evArgs);
                                    producedOk = producer.BuildTheDocument(ActiveOutputDocument, UserPreferences.PDFPreferences, out reason);
                                }
                                catch { }
                                finally
                                {
                                    producer.Dispose();
                                }
                            }
                        }
                        if (!producedOk)
                        {
                            SaveHasBeenCancelled(this,
                                new SaveCancelledEventArgs(scanToPDFCore, reason));
                        }
                    }
                    else
                    {
                        // The message lists the allowed extensions joined with commas, for example
                        // ".pdf,.tif".
                        string validExtensions = string.Join(",", this.ActiveOutputDocument.AvailableOutputFileExtensions.ToArray());
                        ScanToPDFUI.MessageBoxError(Localiser.ResourceString("Error.InvalidFileNameExtension",
                            this.ActiveOutputDocument.OutputFilePath, validExtensions));
                        SaveHasBeenCancelled(this,
                            new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.InvalidFileName));
                    }
                }
                else
                {
                    ScanToPDFUI.MessageBoxError(Localiser.ResourceString("Error.InvalidFileName",
                        this.ActiveOutputDocument.OutputFilePath));
                    SaveHasBeenCancelled(this,
                        new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.InvalidFileName));
                }
            }

            if (producedOk)
            {
                DocumentJobEventArgs documentSavedEventArgs = new DocumentJobEventArgs(scanToPDFCore, this.ActiveOutputDocument);
                DocumentSaved(this, documentSavedEventArgs);
            }
        }

        /// <summary>
        /// Finishes a successful save: notifies plug-ins, shows or mails the file, clears or keeps
        /// the saved pages, and either starts saving the next group or ends the batch.
        /// </summary>
        private void DocumentSaved(object sender, DocumentJobEventArgs evArgs)
        {
            // Plug-in notification, viewing and mailing happen only when the document has included
            // pages.
            if (this.ActiveOutputDocument.IncludedPageCount > 0)
            {
                this.LastOutputFilePath = this.ActiveOutputDocument.OutputFilePath;

                TriggerPlugInEvent("plugInDocumentSaved", PlugInDocumentSaved, evArgs, EventTriggerId.DocumentSaved);

                // The "viewoutput" command-line argument opens the saved file; a missing argument
                // converts to false.
                if (System.Convert.ToBoolean(StaticCommandLineArguments["viewoutput"]))
                {
                    this.ViewLastSavedFile(false);
                }

                SendMailEventArgs sendMailEvArgs = new SendMailEventArgs(scanToPDFCore, this.ActiveOutputDocument);
                TriggerPlugInEvent("plugInSendMail", PlugInSendMail, sendMailEvArgs, EventTriggerId.SendMail);
                if (!sendMailEvArgs.Cancel)
                {
                    if (!sendMailEvArgs.JobDoneByPlugIn)
                    {
                        // Mail goes out when the mail UI is on or the path is the temporary
                        // send-only file, unless a plug-in cancelled or sent it itself.
                        if (this.MailUI || this.ActiveOutputDocument.OutputFilePathIsTemporary)
                        {
                            SendPDFFile(this, sendMailEvArgs);
                        }
                    }
                }

                // The temporary file is removed only after the mail client has been launched with
                // it, and only for MAPI, which sends before it returns: the mailto: client reads it
                // later (it is written afresh at the next send).
                if (this.ActiveOutputDocument.OutputFilePathIsTemporary && StaticCommandLineArguments["mailto"] == null)
                {
                    this.ActiveOutputDocument.DeleteOutputFile();
                }
            }

            // Pages left over after this document, counted before the batch is cleared; with 10
            // captured pages and 4 in this document, 6 remain and a loop save can continue.
            int capturedPageCount = this.CapturedPageCollection.Count - this.ActiveOutputDocument.Count;
            // The saved pages are cleared unless images are kept after save, except in send-only
            // mode that is not scan-to-email; scan-and-send clears them even when images are kept.
            if (((!DoOnlySend || IsScanToEmail) && !this.RetainImagesAfterSave) ||
                this.captureProperties.ScanAndSend)
            {
                if (this.TraceSwitch.TraceVerbose)
                {
                    WriteLine("ClearTheBatch on pagesSaved...");
                }
                ClearTheBatch(this.ActiveOutputDocument);
            }

            if (this.DocumentSavedCollection != null &&
                this.ActiveOutputDocument.IncludedPageCount > 0)
            {
                this.DocumentSavedCollection.Add(this.ActiveOutputDocument);
            }

            if (!this.RetainImagesAfterSave)
            {
                ClearActiveDocument();
            }

            DecideOnLoopSaveEventArgs loopSaveEvArgs = new DecideOnLoopSaveEventArgs(scanToPDFCore, this.UserManuallySelectedPages, this.RetainImagesAfterSave);
            TriggerPlugInEvent("plugInDecideOnLoopSave", PlugInDecideOnLoopSave, loopSaveEvArgs, EventTriggerId.DecideOnLoopSave);

            // A loop save goes on only if no plug-in cancelled, looping is requested and pages
            // remain; it restarts with the first thumbnail as the current page.
            if (!loopSaveEvArgs.Cancel && loopSaveEvArgs.DoLoopSave && (capturedPageCount > 0))
            {
                ScanToPDFPage currentPage = GetPageFromThumbnailsListItem(0); //get first item
                AssignViewerToPage(currentPage);
                SavePDFGroupOfPages(false, false);
            }
            else
            {
                    // With no pages left the viewer is emptied.
                    if (capturedPageCount <= 0)
                    {
                        AssignViewerToPage(null);
                    }
                //let plugins (and the base ScanToPDF) adjust the end-of-batch information
                string savedPageNumberingText = string.Empty; 
                if (this.DocumentSavedCollection != null)
                {
                    // The summary text is built from the saved documents collection before that
                    // collection is cleared below, so plug-ins handling the end of the batch can
                    // still read or change it.
                    savedPageNumberingText = Localiser.ResourceString("StatusBar.ScannedPages", this.DocumentSavedCollection.StartOfSaveCapturedPageCount, this.DocumentSavedCollection.TotalIncludedPageCount, this.DocumentSavedCollection.Count);
                }
                EndOfSaveBatchEventArgs endOfSaveBatchArgs = new EndOfSaveBatchEventArgs(scanToPDFCore, this.ActiveOutputDocument, true, savedPageNumberingText);
                TriggerPlugInEvent("plugInEndOfSaveBatch", PlugInEndOfSaveBatch, endOfSaveBatchArgs, EventTriggerId.EndOfSaveBatch);
                // The end-of-batch status text is shown only in the mode that writes several files
                // per batch.
                if ((loopSaveEvArgs.SaveMode == SaveMode.MultiplePDFFilesPerBatch) && (!string.IsNullOrEmpty(endOfSaveBatchArgs.StatusBarMessage)))
                {
                    ScanToPDFUI.SetStatusBarMessage(endOfSaveBatchArgs.StatusBarMessage);
                }
                this.CurrentApplicationState = ApplicationState.Idle;
                if (this.DocumentSavedCollection != null)
                {
                    this.DocumentSavedCollection.Clear();
                }
                ScanToPDFCancelBaseEventArgs cancelArgs = new ScanToPDFCancelBaseEventArgs(scanToPDFCore);
                if (this.PlugInCancelIdle != null)
                {
                    TriggerPlugInEvent("plugInEndOfProcessIdleCallback",
                        PlugInCancelIdle, cancelArgs, EventTriggerId.EndOfSaveBatch);
                }
                // A plug-in cancelling the idle callback, or the "terminateaftersave" argument,
                // queues a click on the exit button.
                if (cancelArgs.Cancel ||
                    System.Convert.ToBoolean(StaticCommandLineArguments["terminateaftersave"]))
                {//save was very important. Exit now!
                    this.QueueButtonClick("tbExit");
                }
            }
        }

        /// <summary>
        /// Executes the plugin code that should be executed when save is cancelled.
        /// </summary>
        private void SaveHasBeenCancelled(object sender, SaveCancelledEventArgs evArgs)
        {
            // Restores the display, tells plug-ins why the save stopped, then drops the active
            // document and goes back to Idle.
            RestorePreviouslyShownPage();
            RestorePreviousStatusBarMessage();

            TriggerPlugInEvent("plugInSaveCancelled", PlugInSaveCancelled, evArgs, EventTriggerId.SaveCancelled);

            // The document is cleared after the SaveCancelled event, so those handlers still see
            // it, while the end-of-batch handlers receive a null document and a false success
            // flag.
            this.ActiveOutputDocument = null;
            this.CurrentApplicationState = ApplicationState.Idle;
            EndOfSaveBatchEventArgs endOfSaveBatchArgs = new EndOfSaveBatchEventArgs(scanToPDFCore, this.ActiveOutputDocument, false, null); 
            TriggerPlugInEvent("plugInEndOfSaveBatch", PlugInEndOfSaveBatch, endOfSaveBatchArgs, EventTriggerId.EndOfSaveBatch);
            if (!string.IsNullOrEmpty(endOfSaveBatchArgs.StatusBarMessage))
            {
                ScanToPDFUI.SetStatusBarMessage(endOfSaveBatchArgs.StatusBarMessage);
            }
        }

        private void RestorePreviouslyShownPage()
        {
        }

        /// <summary>
        /// Handles the PlugInSendEmail event.
        /// Initiates the sending of the PDF file by email.
        /// </summary>
        private void SendPDFFile(object sender, SendMailEventArgs evArgs)
        {
            if (TraceSwitch.TraceVerbose)
            {
                WriteLine("SendEmail...");
            }

            // A "mailto" command-line argument selects the mailto: client, otherwise MAPI is used;
            // either way only the output file is passed, with no recipient, subject or body.
            bool launchOk = false;
            if (StaticCommandLineArguments["mailto"] != null)
            {
                launchOk = SendEmailUsingMailto(null, null, null, evArgs.Document.OutputFilePath);
            }
            else
            {
                launchOk = SendEmailUsingMapi(null, null, null, evArgs.Document.OutputFilePath);
            }
            if (!launchOk)
            {
                this.ScanToPDFUI.MessageBoxError(Localiser.ResourceString("Error.MailClientLaunch"));
            }
        }

        /// <summary>
        /// Sets the batch margin on the thumbnail list and invalidates it so it repaints with the
        /// new value.
        /// </summary>
        public void RefreshThumbnailList(int drawBatchVisualisationMargin)
        {
            this.capturedPagesthumbnailList.DrawBatchVisualisationMargin = drawBatchVisualisationMargin;
            this.capturedPagesthumbnailList.Invalidate();
        }

        /// <summary>
        /// Updates (refreshes) the Thumbnails list
        /// </summary>
        public void RefreshThumbnailList()
        {
            RefreshThumbnailList(this.capturedPagesthumbnailList.DrawBatchVisualisationMargin);
        }

        #region IScanToPDFUI Members

        /// <summary>
        /// Sends a named message with any payload to every plug-in through the Message trigger;
        /// returns whether any handler was attached.
        /// </summary>
        public bool TriggerPlugInMessage(string msgName, object message)
        {
            MessageEventArgs mEvArgs = new MessageEventArgs(scanToPDFCore, msgName, message);
            return TriggerPlugInEvent("plugInPlugInMessage", PlugInMessage, mEvArgs, EventTriggerId.Message);
        }

        public bool TriggerPlugInEvent(string eventName, System.Delegate plugInEvent, ScanToPDFBaseEventArgs evArgs, EventTriggerId eventTriggerId)
        {
            return TriggerPlugInEvent(eventName, plugInEvent, evArgs, eventTriggerId, null);
        }

        public bool TriggerPlugInEvent(string eventName, System.Delegate plugInEvent, ScanToPDFBaseEventArgs evArgs, EventTriggerId eventTriggerId, string target)
        {
            return TriggerPlugInEvent(eventName, plugInEvent, evArgs, eventTriggerId, target, false);
        }
        /// <summary>
        /// Invokes the handlers of a plug-in event, optionally only those whose target matches.
        /// </summary>
        public bool TriggerPlugInEvent(string eventName, System.Delegate plugInEvent, ScanToPDFBaseEventArgs evArgs, EventTriggerId eventTriggerId, string target, bool forceDynamicInvoke)
        {
            // Returns true when any handler is attached, even if the target filter matched none of
            // them; false means no handler at all.
            if (plugInEvent != null)
            {
                // The trigger id is written into the shared arguments first, so a handler hooked
                // to several triggers can tell which step called it.
                evArgs.EventTriggerId = eventTriggerId;
                foreach (System.Delegate d in plugInEvent.GetInvocationList())
                {
                    // With a target, only handlers whose target object's text starts with it,
                    // ignoring case, are called.
                    if (string.IsNullOrEmpty(target) || (d.Target.ToString().StartsWith(target, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        try
                        {
                            if (this.TraceSwitch.TraceInfo)
                            {
                                WriteLine(string.Format("plugin call: {0}({1})->{2} in {3}",
                                    eventName, eventTriggerId, d.Method, d.Target));
                            }
                            // Before the window handle exists, or when forced, handlers run
                            // directly on the current thread; otherwise Invoke runs them on the
                            // form's UI thread.
                            if (forceDynamicInvoke || !this.HandleHasBeenCreated)
                            {
                                d.DynamicInvoke(this, evArgs);
                            }
                            else
                            {
                                this.Invoke(d, this, evArgs);
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failing handler is reported and the loop goes on with the next
                            // handler unless ThrowPluginException is set; DynamicInvoke wraps
                            // handler exceptions, which is why the report also shows the inner
                            // exception's message.
                            PlugInUnhandledExceptionEvent pexc = new PlugInUnhandledExceptionEvent(scanToPDFCore, eventName, eventTriggerId, d, evArgs, exc);
                            HandlePluginException(this, pexc);
                            if (ThrowPluginException)
                            {
                                throw exc;
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds an error text from the event name, trigger, handler method and target, exception
        /// source, message, stack trace and inner message, shows it when a UI is present and traces
        /// it at error level.
        /// </summary>
        public void HandlePluginException(object sender, PlugInUnhandledExceptionEvent evArgs)
        {
            string mess = null;
            string inner = string.Empty;
            if (evArgs.PlugInException.InnerException != null)
            {
                inner = evArgs.PlugInException.InnerException.Message;
            }
            object[] fmtObj = new object[] { evArgs.EventName, evArgs.EventTriggerId, evArgs.PlugInDelegate.Method, evArgs.PlugInDelegate.Target, evArgs.PlugInException.Source, evArgs.PlugInException.Message, evArgs.PlugInException.StackTrace, inner };
            // Without a Localiser, a built-in format string with the same eight placeholders is
            // used.
            if (this.Localiser != null)
            {
                mess = Localiser.ResourceString("Error.PlugIn.UnhandledException", fmtObj);
            }
            else
            {
                mess = string.Format("Plug-In Error:\\nUnhandled exception raised in\\n {0}({1})->{2} in {3}\\n{4}\\n{5}\\n{6}\\n{7}", fmtObj);
            }
            if (!string.IsNullOrEmpty(mess))
            {
                if (this.ScanToPDFUI != null)
                {
                    this.ScanToPDFUI.MessageBoxError(mess);
                }
                if (this.TraceSwitch.TraceError)
                {
                    WriteLine(mess);
                }
            }
        }
        #endregion
    }
}
