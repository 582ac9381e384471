using System;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using Vallator.Core;
using Vallator.Core.Localisation;
using Vallator.ToolKit.PDF;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
{
    using SaveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason;
    using ResourceTypes = ScanToPDF.Plugin.LoadExternalResourceEventArgs.ResourceTypes;
    /// <summary>
    /// Accesses the imaging API, activates PlugIns and serves as a broker between the user interface
    /// and various services.
    /// </summary>
    public partial class ScanToPDFCore : IScanToPDF
    {
        #region The sequence of output file productions

        #region 1.Set possible output file formats, name output file
        /// <summary>
        /// Sets the document name to e.g. Scan0004.pdf 
        /// and the DocumentName property hence.
        /// </summary>
        private void GetPossibleOutputFileFormatsAndNameOutputFile(object sender, DocumentJobEventArgs e)
        {
            e.Document.AllowedOutputFormats = OutputFormat.PDF;
            // offer the PlugIns to tweak the allowed formats, can also add in something e.g. ps
            TriggerPlugInEvent<DocumentJobEventArgs>("plugInGetPossibleOutputFileFormats", plugInGetPossibleOutputFileFormats, null, e, EventTriggerId.GetPossibleOutputFileFormats);
            // A plug-in cancel at this stage stops the save with NoSupportedFormats, before any
            // path is chosen.
            if (e.Cancel)
            {
                throw new SaveCancellationException(SaveCancellationReason.NoSupportedFormats);
            }
            // When a plug-in cleared every format, PDF is restored so the document always has at
            // least one allowed format.
            if (e.Document.AllowedOutputFormats == OutputFormat.Unknown)
            {
                e.Document.AllowedOutputFormats = OutputFormat.PDF;
            }

            string defaultSaveFolder = null;



            defaultSaveFolder = GetDefaultSaveFolder();

            // A preset path takes priority. The resolution block below runs only when no preset
            // exists.
            e.Document.OutputFilePath = GetPresetPdfFilePath();

            OutputPathEventArgs outputPathEventArgs = new OutputPathEventArgs(this, e.Document, defaultSaveFolder);



            #region Resolve FilePath (no user iteraction)



            if (string.IsNullOrEmpty(e.Document.OutputFilePath))
            {
                // With temporary files the path is the default folder plus the localised standard
                // name and the document's extension, for example "<folder>\Scan.pdf". It is
                // flagged temporary so it is deleted later and never triggers an append question.
                if (OutputProperties.ShouldUseTemporaryFile)
                {
                    e.Document.OutputFilePath = Path.Combine(defaultSaveFolder, Localiser.ResourceString("Standard.DocumentName") + e.Document.StringExtension);
                    e.Document.OutputFilePathIsTemporary = true;
                }
                else
                {
                    // First offer to PlugIn's that have subscribed for GetOutputPath to make the choice
                    TriggerPlugInEvent<OutputPathEventArgs>("plugInGetOutputPath", plugInGetOutputPath, null, outputPathEventArgs, EventTriggerId.GetOutputPath);


                    // If no cancel which can ask to skip creating the output file, and neither overall plugin handling asked to cancel
                    if (!outputPathEventArgs.Cancel && !outputPathEventArgs.JobDoneByPlugIn && outputPathEventArgs.DialogResult.HasValue && outputPathEventArgs.DialogResult.Value && !IsService)
                    {
                        DecideOnOutputFilePath(this, outputPathEventArgs);
                    }
                }
            }

            if (TraceSwitch.TraceVerbose)
            {
                WriteLine(string.Format("OutputPath={0}", outputPathEventArgs.Document.OutputFilePath));
            }

            // Only a positive DialogResult continues. A null or false result, a plug-in cancel, or
            // a missing target folder all fall through to the SaveDialogCancelled exception at the
            // end.
            if (outputPathEventArgs.DialogResult.HasValue && outputPathEventArgs.DialogResult.Value)
            {
                /* Let PlugIn's modify the output path and check if it is accepted.
                 * Although, at this point the user decided his output file path is correct.
                 */
                outputPathEventArgs.Cancel = false;
                TriggerPlugInEvent<OutputPathEventArgs>("plugInFormatOutputPath", plugInFormatOutputPath, null, outputPathEventArgs, EventTriggerId.FormatOuputPath);

                // if no cancel request by PlugIns
                if (!outputPathEventArgs.Cancel)
                {
                    // Test the target directory, something might have changed here.

                    string targetDirectory = outputPathEventArgs.Document.OutputFolder;

                    // The folder is checked again after FormatOutputPath, because a plug-in may
                    // have changed the path. A missing folder is reported to the user and then
                    // cancels the save.
                    if (!string.IsNullOrEmpty(targetDirectory) && Directory.Exists(targetDirectory))
                    {
                        // This is the only normal exit. The document, possibly altered by
                        // plug-ins, replaces the job's document.
                        e.Document = outputPathEventArgs.Document;
                        return;
                    }
                    else
                    {
                        string sMsg = Localiser.ResourceString("Error.PathDoesNotExist", outputPathEventArgs.Document.OutputFolder);
                        if (TraceSwitch.TraceError)
                        {
                            WriteLine(sMsg);
                        }
                        MessageBox(MessageBoxType.Error, sMsg);
                    }
                }
            }

            // Every path that did not return above ends here, including the temporary-file case
            // when no positive DialogResult was set.
            throw new SaveCancellationException(SaveCancellationReason.SaveDialogCancelled);
            #endregion
        }


        ///<summary>
        ///Constructs an output file path according to the document profiles and general preferences
        ///</summary>
        public void DecideOnOutputFilePath(object sender, OutputPathEventArgs evArgs)
        {
            // In service mode nothing is done, so the path stays as it was.
            if (!this.IsService)
            {
                DealWithGetNextPageToDisplayEvent(CapturedPageCollection, EventTriggerId.GetOutputPath);
                ScanToPDFUI.GetOutputFilePathUsingDialog(sender, evArgs);
            }
        }
        #endregion

        #region 2. Decide whether you want to produce the output file(s)
        ///<summary>
        ///Returns the output file size. Generates the file if the ScanToPDFCore does not already have a filesize.
        ///</summary>
        public bool GetOuputFileSize(ScanToPDFDocument document, out long outputFileSize)
        {
            // The file is never generated here, and the method always returns true. The size is
            // whatever the document currently reports.
            outputFileSize = 0;
            outputFileSize = document.FileSize;
            return true;
        }
        #endregion

        #region 3.Produce the output documents
        private void ProduceOutputFile(object sender, DocumentJobEventArgs e)
        {
            if (TraceSwitch.TraceVerbose)
            {
                WriteLine("ProduceOutputFile (Start)");
            }
            BuildOutputDocumentEventArgs evArgs = new BuildOutputDocumentEventArgs(this, e.Document);

            // The stamp flag passed in is the licence's IsInvalid state, so pages are stamped only
            // when the licence is invalid.
            InitialiseBuildEventArgs(evArgs, this.ScanToPDFLicence.IsInvalid, this.plugInPDFPageStamping,
                                     this.plugInPDFPageBookmarking, this.plugInPDFDigitalSignature);
            TriggerPlugInEvent<BuildOutputDocumentEventArgs>("plugInBuildOutputDocument", plugInBuildOutputDocument, null, evArgs, EventTriggerId.BuildOutputDocument);
            // Cancelling here throws before any file is written, so nothing is counted as saved
            // downstream.
            if (evArgs.Cancel)
            {
                // This prevents the increase of file count in the mail body e.g.
                throw new SaveCancellationException(SaveCancellationReason.BuildPDFFileFailed);
            }
            bool producerRegistersCompleteDocument = false;
            // The document counts as finished when a plug-in reports the whole job done, so no
            // file operation follows here.
            if (evArgs.JobDoneByPlugIn)
            {
                /* The plugin has done the complete job, subsequent build/file operations are useless. 
                 * Generally, plugins should not know anything about how the complete job is performed because
                 * the engine with it's signature extensions etc. should go along with this API.*/
                producerRegistersCompleteDocument = true;
                return;
            }
            // '?' and '*' are passed to the file-name check along with the path. A failure shows
            // an error and cancels with InvalidFileName.
            if (GlobalHelper.IsValidFileName(evArgs.Document.OutputFilePath, "?*".ToCharArray()))
            {
                if (evArgs.Document.IsValidExtension)
                {
                    SaveCancellationReason saveCancellationReason = SaveCancellationReason.BuildPDFFileFailed;
                    EventTriggerId eventTriggerId = EventTriggerId.BuildOutputDocument;
                    switch (evArgs.Document.OutputFormat)
                    {
                        // Every format not listed below, PDF included, uses the PDF trigger id.
                        default:
                            eventTriggerId = EventTriggerId.BuildOutputDocumentPDF;
                            break;
                        case OutputFormat.Tif:
                            eventTriggerId = EventTriggerId.BuildOutputDocumentMultipageImageFormat;
                            break;
                        case OutputFormat.Jpeg:
                        case OutputFormat.Png:
                        case OutputFormat.Bmp:
                            eventTriggerId = EventTriggerId.BuildOutputDocumentSinglePageImageFormat;
                            break;
                    }

                    IDocumentProducer documentProducer = null;

                    // This is the second BuildOutputDocument trigger, now carrying the
                    // format-specific id, so plug-ins can react per format family. Cancel and
                    // JobDoneByPlugIn are examined again after it.
                    TriggerPlugInEvent<BuildOutputDocumentEventArgs>("plugInBuildOutputDocument", plugInBuildOutputDocument, null, evArgs, eventTriggerId);

                    if (evArgs.Cancel)
                    {
                        saveCancellationReason = SaveCancellationReason.BuildPDFFileFailed;
                    }
                    else if (evArgs.JobDoneByPlugIn)
                    {
                        /* The plugin has done the complete job, subsequent build/file operations are useless. 
                         * Generally, plugins should not know anything about how the complete job is performed because
                         * the engine with it's signature extensions etc. should go along with this API.*/
                        producerRegistersCompleteDocument = true;
                    }
                    else
                    {
                        // Not done by plugin yet, cancel not set.s
                        // Create a document producer

                        documentProducer = evArgs.DocumentProducer;
                        // The built-in PDF engine is used only when no plug-in supplied a producer
                        // and the format is PDF. For any other format a plug-in must supply the
                        // producer.
                        if (documentProducer == null)
                        {
                            // check for some defaults here. They might be overriden anyway later.

                            if (evArgs.Document.OutputFormat == OutputFormat.PDF)
                            {
                                // Use the default pdf engine here, but allow the PlugIn to implement another one.
                                documentProducer = new PDFEngine();
                            }
                        }

                        if (documentProducer != null)
                        {
                            // Only PDF and Tif are built here. A producer supplied for any other
                            // format is neither initialised nor disposed, so the job ends in the
                            // cancellation exception below.
                            if ((evArgs.Document.OutputFormat == OutputFormat.PDF) || (evArgs.Document.OutputFormat == OutputFormat.Tif))
                            {

                                bool isInitialized = documentProducer.Initialize(evArgs);

                                if (!isInitialized)
                                {
                                    if (TraceSwitch.TraceError)
                                    {
                                        WriteLine(string.Format("Cannot initialize document producer {0}", evArgs.Document.OutputFormat));
                                    }
                                }
                                else if (File.Exists(evArgs.Document.OutputFilePath))
                                {
                                    // An existing target file is first opened as an append
                                    // document. A false result here skips the build and leaves the
                                    // reason set by the producer.
                                    isInitialized = documentProducer.CreateAppendDoc(evArgs.Document, this.CoreSettings.PDFPreferences, out saveCancellationReason);
                                }



                                // HandleFileAppend runs only after a successful Initialize, and,
                                // for an existing file, after CreateAppendDoc. If the user cancels
                                // the append dialog, the build is skipped, saveCancellationReason
                                // becomes AppendChoiceDialogCancelled, and the exception below
                                // carries that reason.
                                if (isInitialized && HandleFileAppend(documentProducer, eventTriggerId, evArgs, out saveCancellationReason))
                                {
                                    try
                                    {

                                        producerRegistersCompleteDocument = documentProducer.BuildTheDocument(evArgs.Document, this.CoreSettings.PDFPreferences, out saveCancellationReason);
                                    }
                                    catch (Exception x)
                                    {
                                        // could also happen that the filename was wrong, but this should happen earlier than here with the file's write access test.
                                        if (TraceSwitch.TraceError)
                                        {
                                            WriteLine(string.Format("Exception building output {0} document/n{1}", evArgs.Document.OutputFormat, x.Message));
                                        }
                                        string sMsg = x.Message;
                                        MessageBox(MessageBoxType.Error, sMsg);
                                    }
                                }
                                // Dispose runs whether or not the build succeeded. It is skipped
                                // only if Initialize or CreateAppendDoc throws, because those
                                // calls sit outside the try block.
                                documentProducer.Dispose();
                            }
                        }
                    }
                    // Any path that did not end in a completed document throws. This covers a
                    // plug-in cancel, a missing producer for a non-PDF format, a failed
                    // initialise, a cancelled append, or an exception while building. The reason
                    // is the last one recorded, which defaults to BuildPDFFileFailed.
                    if (!producerRegistersCompleteDocument)
                    {
                        throw new SaveCancellationException(saveCancellationReason);
                    }
                }
                else
                {
                    string strAvailableFilters = string.Join(",", evArgs.Document.AvailableOutputFileExtensions.ToArray());
                    MessageBox(MessageBoxType.Error, Localiser.ResourceString("Error.InvalidFileNameExtension", evArgs.Document.OutputFilePath, strAvailableFilters));
                    throw new SaveCancellationException(SaveCancellationReason.InvalidFileName);
                }
            }
            else
            {
                MessageBox(MessageBoxType.Error, Localiser.ResourceString("Error.InvalidFileName", evArgs.Document.OutputFilePath));
                throw new SaveCancellationException(SaveCancellationReason.InvalidFileName);
            }


        }

        bool HandleFileAppend(IDocumentProducer documentProducer, EventTriggerId eventTriggerId, BuildOutputDocumentEventArgs buildEvArgs,
            out SaveCancellationReason saveCancellationReason)
        {
            saveCancellationReason = SaveCancellationReason.None;
            bool ok = true;
            // A temporary output path never asks about appending. A leftover file from an earlier
            // job is deleted so the build writes a fresh file.
            if (File.Exists(buildEvArgs.Document.OutputFilePath) && buildEvArgs.Document.OutputFilePathIsTemporary)
            {
                // Remove temp file
                buildEvArgs.Document.DeleteOutputFile();
                return ok;
            }
            if (File.Exists(buildEvArgs.Document.OutputFilePath))
            {
                // let's decide about appending the output file
                DocumentProductionEventArgs appendResolutionEvArgs = new DocumentProductionEventArgs(this, buildEvArgs.Document, documentProducer);
                // Single-page formats are overwritten without asking. Only multipage formats take
                // part in append resolution.
                if (buildEvArgs.Document.OutputFormatSupportsMultiPage)
                {
                    /* The user should not mind about changing the format anyway. So no questions should be asked about
                     * overwriting/appending single page output formats. For multipage file formats in this case  however, the SaveOptionsDefinition
                     * should load the preferences of the user's last decision. E.g. when he has scanned an additional page and he would
                     * choose not to append the page afterwards.
*/
                    this._SaveOptionsDefinition = null;
                    appendResolutionEvArgs.Document.AppendChoice = SaveOptionsDefinition.AppendChoice;
                    TriggerPlugInEvent<DocumentProductionEventArgs>("plugInResolveAppendSituation", plugInResolveAppendSituation, null, appendResolutionEvArgs, EventTriggerId.ResolveAppendSituation);
                    // The UI dialog is only shown when no plug-in has resolved the append
                    // situation itself.
                    if (!appendResolutionEvArgs.JobDoneByPlugIn)
                    {
                        this.ScanToPDFUI.ResolveAppendSituation(appendResolutionEvArgs, this.SaveOptionsDefinition);
                    }

                    if (appendResolutionEvArgs.Cancel)
                    {
                        saveCancellationReason = SaveCancellationReason.AppendChoiceDialogCancelled;
                        ok = false;
                    }
                }

            }
            return ok;
        }

        /// <summary>
        /// This should be used before you start Build output document
        /// </summary>
        /// <param name="evArgs"></param>
        /// <param name="stampit"></param>
        /// <param name="plugInPDFPageStamping"></param>
        /// <param name="plugInPDFPageBookmarking"></param>
        /// <param name="plugInPDFDigitalSignature"></param>
        private void InitialiseBuildEventArgs(BuildOutputDocumentEventArgs evArgs, bool stampit,
            EventHandler<PDFStampingEventArgs> plugInPDFPageStamping, EventHandler<BookmarkingEventArgs> plugInPDFPageBookmarking,
            EventHandler<PDFDigitalSignatureEventArgs> plugInPDFDigitalSignature)
        {
            evArgs.ProductionStamp = string.Format("Produced with {0}", this.VallatorProductName);
            string sReturnedTextResource = Resourcer.GetResource(ResourceTypes.String, this.ProductUrlTextKey) as string;
            if (sReturnedTextResource != null)
            {
                evArgs.ProductionStamp = sReturnedTextResource;
            }

            evArgs.ProductionUrlStamp = "www.product.example";
            sReturnedTextResource = Resourcer.GetResource(ResourceTypes.String, this.ProductUrlTextKey) as string;
            if (sReturnedTextResource != null)
            {
                evArgs.ProductionUrlStamp = sReturnedTextResource;
            }

            evArgs.ProductionUrlLink = "http://product.example/";
            sReturnedTextResource = Resourcer.GetResource(ResourceTypes.String, this.ProductUrlKey) as string;
            if (sReturnedTextResource != null)
            {
                evArgs.ProductionUrlLink = sReturnedTextResource;
            }

            evArgs.StampIt = stampit;
            evArgs.Creator = GetCreator(evArgs.ProductionUrlLink);
            evArgs.PDFStampingEvent = plugInPDFPageStamping;
            evArgs.PDFBookmarkingEvent = plugInPDFPageBookmarking;
            evArgs.PDFDigitalSignatureEvent = plugInPDFDigitalSignature;
            // The progress bar must be shown by the user interface
            evArgs.PDFProgressEvent = this.ScanToPDFUI.GetProgressEventHandler(UIEvent.PDFProgress);
        }


        /// <summary>
        /// Produces a PDF from a ScanToPDFDocument.
        /// </summary>
        /// <param name="scanToPDFDocument">The document to legalize.</param>
        /// <returns>A result flag. </returns>
        public bool ProducePDFDocument(ScanToPDFDocument scanToPDFDocument)
        {
            bool bReturn = false;
            if (scanToPDFDocument.OutputFormat == OutputFormat.PDF)
            {
                // The using block disposes the engine even when ProduceDocument catches an
                // exception. Formats other than PDF return false without building.
                using (IDocumentProducer tempPDF = new PDFEngine())
                {
                    SaveCancellationReason cancellationReason = SaveCancellationReason.None;

                    BuildOutputDocumentEventArgs evArgs = new BuildOutputDocumentEventArgs(this, scanToPDFDocument);
                    InitialiseBuildEventArgs(evArgs, this.ScanToPDFLicence.IsInvalid, this.plugInPDFPageStamping,
                                             this.plugInPDFPageBookmarking, this.plugInPDFDigitalSignature);
                    bReturn = ProduceDocument(evArgs, tempPDF, ref cancellationReason);
                }
            }
            return bReturn;
        }

        private bool ProduceDocument(BuildOutputDocumentEventArgs evArgs, IDocumentProducer documentProducer,
            ref SaveCancellationReason cancellationReason)
        {
            bool bReturn = false;
            if (documentProducer != null)
            {
                try
                {
                    // The Initialize result is ignored, so the build runs even if initialisation
                    // failed. Only exceptions are caught and shown.
                    documentProducer.Initialize(evArgs);
                    bReturn = documentProducer.BuildTheDocument(evArgs.Document, this.CoreSettings.PDFPreferences, out cancellationReason);
                }
                catch (Exception x)
                {
                    // could also happen that the filename was wrong, but this should happen earlier than here with the file's write access test.
                    if (TraceSwitch.TraceError)
                    {
                        WriteLine(string.Format("Exception building document/n{0}", x.Message));
                    }
                    string sMsg = x.Message;
                    MessageBox(MessageBoxType.Error, sMsg);
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Merges a pdf file into another. Simple implementation, assumes that all files to merge exist.
        /// </summary>
        /// <param name="sr">The files to merge.</param>
        /// <returns></returns>
        public bool MergePDFFiles(params string[] sr)
        {
            bool bIsSuccessful = false;
            try
            {
                // At least two paths are required. The first one is both an input and the final
                // target.
                if (sr.Length > 1)
                {
                    // use a temp file to merge to.
                    string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());


                    try
                    {

                        PDFEngine.MergeFiles(tempPath, sr);
                        bIsSuccessful = true;
                    }
                    catch (Exception x)
                    {
                        if (TraceSwitch.TraceError)
                        {
                            WriteLine(string.Format("Exception MergeFiles/n{0}", x.Message));
                        }
                        string sMsg = x.Message;
                        MessageBox(MessageBoxType.Error, sMsg);
                        bIsSuccessful = false;
                    }
                    if (bIsSuccessful)
                    {
                        // If the engine reported success but produced no file, the method still
                        // returns true.
                        if (File.Exists(tempPath))
                        {
                            try
                            {
                                /* The engine does not open target files for other than writing and creating.
                                 * So we need to physically merge them together into the original output file.
                                 */
                                File.Copy(tempPath, sr[0], true);
                                bIsSuccessful = true;
                            }
                            catch (Exception x)
                            {
                                if (TraceSwitch.TraceError)
                                {
                                    WriteLine(string.Format("Exception MergeFiles/n{0}", x.Message));
                                }

                                // We have a problem here
                                bIsSuccessful = false;
                            }
                            finally
                            {
                                GlobalHelper.DeleteFile(tempPath);
                            }
                        }

                    }
                }
                else
                {
                    if (TraceSwitch.TraceError)
                    {
                        WriteLine("Exception MergeFiles/nInvalid Parameters");
                    }

                }
            }
            catch
            {

            }

            return bIsSuccessful;
        }

        #endregion

        #region 4. Distribute the output file
        private void DocumentSaved(object sender, DocumentJobEventArgs e)
        {
            // This flag is set when incrementing the saved-document count returns true.
            if (this.IncrementUsageStats(UsageStatMode.DocumentSavedCount, 1))
            {
                firstDocumentCreated = true;
            }
            if (e.Document.OutputFilePath != null)
            {
                this.LastOutputFilePath = e.Document.OutputFilePath;
            }
            TriggerPlugInEvent<DocumentJobEventArgs>("plugInDocumentSaved", plugInDocumentSaved, null, e, EventTriggerId.DocumentSaved);
            // With no included pages there is no page statistic, no viewer, no printing or
            // mailing, and the temporary file is not deleted.
            if (e.Document.IncludedPageCount > 0)
            {
                this.IncrementUsageStats(UsageStatMode.PageSavedCount, e.Document.IncludedPageCount);
                // command line viewer for e.g. report tool integration
                if (Convert.ToBoolean(CommandLineArguments["viewoutput"]))
                {
                    this.BroadcastUICommand(UICommand.ViewDocument, this.LastOutputFilePath);
                }

                DocumentDialogEventArgs evArgs = new DocumentDialogEventArgs(this, e.Document);
                // Printing
                TriggerPlugInEvent<DocumentDialogEventArgs>("plugInDocumentSend", plugInDocumentSend, null, evArgs, EventTriggerId.DocumentPrint);
                // Mailing is only attempted if the print trigger was not cancelled. The same event
                // args are reused, so flags from printing carry over.
                if (!evArgs.Cancel)
                {
                    // Mailing
                    TriggerPlugInEvent<DocumentDialogEventArgs>("plugInDocumentSend", plugInDocumentSend, null, evArgs, EventTriggerId.SendMail);
                    if (!evArgs.Cancel && !evArgs.JobDoneByPlugIn)
                    {
                        // The built-in mail is sent only when a mail mode is active and no plug-in
                        // cancelled the send or did the job itself.
                        if (this.ScanToPDFUI.MailUI || this.IsScanToEmail || this._outputProperties.SendOnly || this._CaptureProperties.ScanAndSend)
                        {
                            this.BroadcastUICommand(UICommand.SendMail, evArgs);
                        }
                    }
                }
                // A temporary output is deleted only after all distribution steps have run, and
                // not on the mailto: path, whose mail client reads it after it has been started.
                if (e.Document.OutputFilePathIsTemporary && CommandLineArguments["mailto"] == null)
                {
                    e.Document.DeleteOutputFile();
                }
            }


        }

        private void ForceTermination(string msg)
        {
            if (TraceSwitch.TraceVerbose)
            {
                this.WriteLine(msg);
            }
            this.QueueCommand(ScanToPDFCommand.ForceExit);

        }
        #endregion
        /// <summary>
        /// Saves the image given as a pdf file for use as a stationery.
        /// </summary>
        /// <returns>The path of the template file saved. null otherwise.</returns>
        /// <param name="page">The image to save</param>
        public string SavePageAsTemplate(ScanToPDFPage page, string defaultTemplateFolder)
        {
            // A null folder means a throw-away template in the temp folder with no dialog, no
            // overwrite question, and no saved notification.
            bool isTempTemplate = defaultTemplateFolder == null;
            string OutputFilePath = null;
            ScanToPDFDocument document = new ScanToPDFDocument(this);
            document.Add(page);
            OutputPathEventArgs evArgs = new OutputPathEventArgs(this, document, defaultTemplateFolder);
            // set append choice of the document to overwrite
            evArgs.Document.AppendChoice = AppendChoice.OverWrite;
            if (isTempTemplate)
            {
                // In this case we need only a temp file path for the Forms Scripting system.
                document.OutputFilePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), ".pdf");
                evArgs.Document.OutputFilePath = document.OutputFilePath;
                evArgs.Document.AppendChoice = AppendChoice.OverWrite;

            }
            else
            {
                // verify if the selected document profile exists, else select current folder
                DocumentProfile documentProfile = new DocumentProfile(this.DocumentProfile);
                if (!documentProfile.IsDefault)
                {
                    // Profile name may not contain dots. In action, preset the choosen profile properties as default file name
                    document.OutputFilePath = Path.Combine(defaultTemplateFolder, this.DocumentProfile + ".pdf");
                }
                evArgs.DefaultSaveFolder = defaultTemplateFolder;
                ScanToPDFUI.GetOutputFilePathUsingDialog(this, evArgs);
            }

            // in case of an error - null string to return
            if (evArgs.Cancel || !evArgs.Document.OutputFilePathHasValidChars)
            {
                return null;
            }
            // An existing non-temporary target asks the user. AppendChoicesEnabled is set to 16
            // before the dialog is shown.
            if (File.Exists(evArgs.Document.OutputFilePath) && (!isTempTemplate))
            {
                // decide here about overwrite a given document
                SaveOptionsDefinition saveOptionsDefinition = new SaveOptionsDefinition();
                saveOptionsDefinition.AppendChoicesEnabled = 16;
                DocumentProductionEventArgs documentJobEventArgs = new DocumentProductionEventArgs(evArgs, null);
                ScanToPDFUI.ResolveAppendSituation(documentJobEventArgs, saveOptionsDefinition);
                evArgs.Cancel = documentJobEventArgs.Cancel;
            }
            // A dialog answer of false also returns null, but a null DialogResult continues.
            if (evArgs.Cancel || (evArgs.DialogResult.HasValue && (!evArgs.DialogResult.Value)))
            {
                return null;
            }

            // The target is deleted first. If it still exists afterwards, nothing is built and
            // null is returned.
            evArgs.Document.DeleteOutputFile();
            if (!File.Exists(evArgs.Document.OutputFilePath))
            {
                // Produce the output pdf file with all relevant modifications I hope.
                IDocumentProducer outputDocumentFileProducer = new PDFEngine();
                if (outputDocumentFileProducer != null)
                {
                    BuildOutputDocumentEventArgs buildOutputDocumentEventArgs = new BuildOutputDocumentEventArgs(this, document);
                    // Templates are built without stamping, bookmarking, or signature handlers,
                    // regardless of the licence.
                    InitialiseBuildEventArgs(buildOutputDocumentEventArgs, false,
                                             null, null, null);
                    try
                    {
                        SaveCancellationReason saveCancellationReason;
                        outputDocumentFileProducer.Initialize(buildOutputDocumentEventArgs);
                        bool ok = outputDocumentFileProducer.BuildTheDocument(document, this.CoreSettings.PDFPreferences, out saveCancellationReason);
                        if (ok)
                        {
                            OutputFilePath = buildOutputDocumentEventArgs.Document.OutputFilePath;
                        }
                    }
                    catch
                    {
                        // The Document profile lateron can assume that the image is not created.

                    }
                    finally
                    {
                        outputDocumentFileProducer.Dispose();
                    }
                }
            }
            // Plug-ins are notified only for non-temporary templates that were actually produced.
            if (!string.IsNullOrEmpty(OutputFilePath) && (!isTempTemplate))
            {
                // Notify we just saved here
                DocumentJobEventArgs notificationArgs = new DocumentJobEventArgs(this, document);
                TriggerPlugInEvent<DocumentJobEventArgs>("plugInTemplateDocumentSaved", plugInTemplateDocumentSaved, null, notificationArgs, EventTriggerId.DocumentSaved);
            }
            return OutputFilePath;
        }

        private string GetCreator(string productionUrlLink)
        {
            // This is the Creator string, for example "<product> <version> - <cpu> (<link>)".
            return string.Format("{0} {1} - {2} ({3})",
                       this.VallatorProductName, ProductVersion, ScanToPDFCore.CPUX86OrX64String, productionUrlLink);
        }


        ///<summary>
        ///Issues a UI command without any parameters
        ///</summary>
        ///<param name="uiCommand">The command the UI should recieve.</param>
        ///<returns>A result flag and the PlugIn's ability to overwrite this.</returns>
        public bool BroadcastUICommand(UICommand uiCommand)
        {
            object result = null;
            return BroadcastUICommand(uiCommand, out result, (object[])null);
        }

        ///<summary>
        ///Issues a UI command with any parameters
        ///</summary>
        ///<param name="uiCommand">The command the UI should recieve.</param>
        ///<param name="parameters">Additional parameters required by the command.</param>
        ///<returns>A result flag and the PlugIn's ability to overwrite this.</returns>
        public bool BroadcastUICommand(UICommand uiCommand, params object[] parameters)
        {
            object result = null;
            return BroadcastUICommand(uiCommand, out result, parameters);
        }

        /// <summary>
        /// Performs a UI command by its method signature.
        /// </summary>
        /// <param name="uiCommand">The command to perform.</param>
        /// <param name="parameters">additional parameters of uiCommand</param>
        /// <param name="result">The result of the command</param>
        /// <returns>a result flag.</returns>
        public bool BroadcastUICommand(UICommand uiCommand, out object result, params object[] parameters)
        {
            UIEventArgs uiEvArgs = new UIEventArgs(this);
            uiEvArgs.UICommand = uiCommand;
            uiEvArgs.UICommandParameters = parameters;
            uiEvArgs.UICommandResult = null;
            // Only command values above 100 are offered to plug-ins first. A plug-in may cancel
            // the command or change it and its parameters before the UI executes it.
            if ((int)uiCommand > 100)  // Constants for ScanToPDF.Plugin.UICommand * 100 means "send message to plugin" forPlugins.
            {
                TriggerPlugInEvent<UIEventArgs>("plugInUpdateUIState", plugInUpdateUIState, null, uiEvArgs, EventTriggerId.Message);
            }
            result = uiEvArgs.UICommandResult;
            // The UI result overwrites any result a plug-in set. False is returned if a plug-in
            // cancelled or there is no UI.
            return (!uiEvArgs.Cancel && ScanToPDFUI != null) && ScanToPDFUI.ExecuteCommand(uiEvArgs.UICommand, out result, uiEvArgs.UICommandParameters);
        }


        /// <summary>
        /// Loads the referenced assembly into this appdomain.
        /// </summary>
        /// <param name="absolutePath">An absolute path, where the assembly file is</param>
        /// <returns>The assembly found</returns>
        public Assembly LoadSpecificAssembly(string absolutePath)
        {
            Assembly assembly = null;
            try
            {
                // A missing file or a load error returns null. Errors are only traced.
                if (File.Exists(absolutePath))
                {
                    assembly = Assembly.LoadFile(absolutePath);
                }
            }
            catch (Exception x)
            {
                if (TraceSwitch.TraceError)
                {
                    WriteLine(absolutePath + " " + x.Message);
                }
            };
            return assembly;
        }

        public object TwainDeviceCtrl
        {
            get
            {
                // The engine is read for its side effect only. The property always returns null.
                _ = SelectedDevice.Engine;
                return null;
            }
        }

        /// <summary>
        /// Gets a List of the registered modules as strings.
        /// </summary>
        /// <returns>A list of module names, mapping ScanToPDFModule.</returns>
        public List<string> GetExternalModuleNames()
        {
            List<string> strReturn = null;
            if (plugInModuleCommunication != null)
            {
                ModuleCommunicationEventArgs evArgsMsg = new ModuleCommunicationEventArgs(this, ScanToPDFModule.ScanToPDFModuleID.None);
                this.TriggerPlugInEvent<ModuleCommunicationEventArgs>("plugInModuleCommunication", plugInModuleCommunication, null, evArgsMsg, EventTriggerId.None);
                // The names are returned only when a plug-in did the job without cancelling.
                // Otherwise the result is null, never an empty list.
                if (!evArgsMsg.Cancel && evArgsMsg.JobDoneByPlugIn && evArgsMsg.Messages != null)
                {
                    strReturn = evArgsMsg.Messages;
                }
            }
            return strReturn;
        }

        ///<summary>
        ///Registers a plugIn on the fly. Maybe not required, because the PlugIns may be Enabled/Disabled
        ///</summary>
        ///<param name="apiAssembly">The plugIn to register</param>
        ///<returns>The result flag</returns>
        public bool RegisterExternalAssembly(System.Reflection.Assembly apiAssembly)
        {
            bool bReturn = false;
            if (apiAssembly != null)
            {
                ScanToPDFPlugIn plugIn = null;
                try
                {
                    // Construction failures are treated as "not a plug-in". Only a plug-in with an
                    // activated instance is loaded and added.
                    plugIn = new ScanToPDFPlugIn(this, apiAssembly);
                }
                catch
                {
                    plugIn = null;
                }
                if (plugIn != null)
                {
                    if (plugIn.ActivatedInstance != null)
                    {
                        // load the plugin now.
                        PlugInLoadEventArgs plugInLoadEventArgs = new PlugInLoadEventArgs(this);
                        plugIn.ActivatedInstance.Load(this, plugInLoadEventArgs);
                        if (this.PlugInCollection == null)
                        {
                            this.PlugInCollection = new ScanToPDFPlugInCollection(this);
                        }
                        return this.PlugInCollection.AddPlugIn(plugIn);
                    }
                }
            }
            return bReturn;
        }

        ///<summary>
        ///Removes a plugIn on the fly
        ///</summary>
        ///<param name="apiAssembly">The plugIn to Remove from the engine.</param>
        ///<returns>The operation result.</returns>
        public bool UnregisterExternalAssembly(System.Reflection.Assembly apiAssembly)
        {
            bool bReturn = false;
            if (apiAssembly != null)
            {
                ScanToPDFPlugIn plugIn = null;
                try
                {
                    // A new wrapper is built only to obtain the Id. The PlugInCollection must
                    // already exist, or Remove throws.
                    plugIn = new ScanToPDFPlugIn(this, apiAssembly);
                }
                catch
                {
                    plugIn = null;
                }
                if (plugIn != null)
                {
                    bReturn = this.PlugInCollection.Remove(plugIn.Id);
                }
            }
            return bReturn;
        }

        #region language support code

        /// <summary>
        /// Event handler for when the language has been changed.
        /// </summary>
        /// <param name="sender">The intitiator, either the UI or the Localiser in non-debug mode.</param>
        /// <param name="e">The NewLanguage.</param>
        public void LanguageChangeNotification(object sender, LanguageChangeEventArgs e)
        {
            // The language is stored first, so the reload steps below and the UI read the new
            // language.
            this.CoreSettings.UserSettings.language = e.NewLanguage;
            // At the end, this has to be copied back into the settings (Apply).
            LanguageEventArgs = new LanguageEventArgs(this, Localiser);
            this.LoadInitialLanguageResources(this, this.LanguageEventArgs);
            this.LoadPluginsLanguageResources(this, this.LanguageEventArgs);
            this.ScanToPDFUI.LoadLanguageDependentResources(this.Localiser);
        }

        #endregion language support code

        /// <summary>
        /// Scans for activations.
        /// </summary>
        public void LoadModuleActivations()
        {
            bool isStartup = CurrentApplicationState == ApplicationState.Startup;

            ScanToPDFModule.ScanToPDFModuleID requestedModules = ScanToPDFModule.ScanToPDFModuleID.None;
            if (ActivationEventArgs != null)
            {
                // maybe plugIn asked for initial loading due to .NET assembly loading logic.
                requestedModules = ActivationEventArgs.ModulesToLicense;
            }
            this.ScanToPDFLicence.Initialise();
            
            /* This flags the minimum number of modules required to run by a plugIn.
             * e.g. the scan menus PlugIn, the Acrobat Plugin, the Forms manager, ..
             * PlugIn's can add more module functionality by inheriting the event handler for these purpose.
            */

            ScanToPDFModule.ScanToPDFModuleID requiredModules = ScanToPDFModule.ScanToPDFModuleID.None;


            /* This notifies the engine that the PlugIns have finished loading and now may negotiate their 
             * module features requirements.
             */
            if (plugInDetermineModulesToLicense != null)
            {
                ModuleEventArgs requiredModulesinit = new ModuleEventArgs(this);
                // Each handler is called separately, so one failing plug-in does not stop the
                // others. Its exception is handed to HandlePluginException and the loop continues.
                foreach (EventHandler<ModuleEventArgs> plugInDetermineModulesToLicenseInstance in plugInDetermineModulesToLicense.GetInvocationList())
                {
                    try
                    {
                        ThreadHelper.CallDelegate(plugInDetermineModulesToLicenseInstance, this, requiredModulesinit);
                    }
                    catch (Exception x)
                    {
                        PlugInUnhandledExceptionEvent plugInEvent = new PlugInUnhandledExceptionEvent(this, "plugInDetermineModulesToLicense", requiredModulesinit.EventTriggerId,
                                                                                                         plugInDetermineModulesToLicenseInstance, requiredModulesinit, x);
                        this.HandlePluginException(this, plugInEvent);
                    }

                    if (requiredModulesinit.LicenseRequirementModuleIDs != ScanToPDFModule.ScanToPDFModuleID.None)
                    {
                        // The requirements are OR-ed together. The shared args are reused, so
                        // earlier handlers' values remain visible to later ones.
                        requiredModules |= requiredModulesinit.LicenseRequirementModuleIDs;
                    }

                    //  This makes sure that only plugIns with a specified name get considered here. Else the license will become pretty big.
                    if (!string.IsNullOrEmpty(requiredModulesinit.Name))
                    {
                        this.ScanToPDFLicence.AddModule(requiredModulesinit);
                    }
                }
            }

            this.ActivationEventArgs = new ActivationEventArgs(this,
                this.ScanToPDFLicence.SerialNo, this.ScanToPDFLicence.FixedSerial, requestedModules, requiredModules);
            TriggerPlugInEvent<ActivationEventArgs>("plugInGetActivationKey", plugInGetActivationKey, null, this.ActivationEventArgs, EventTriggerId.VerifyActivationKeyScope);
            // A plug-in that handles the scope check resets both the licence and the args before
            // activations are loaded.
            if (this.ActivationEventArgs.JobDoneByPlugIn)
            {
                this.ScanToPDFLicence.Reset();
                this.ActivationEventArgs.Reset();
            }

            // The selector availability is based on the modules after the scope step, before the
            // load step.
            this.DocumentProfiles.IsSelectorAvailable = (this.ActivationEventArgs.ModulesToLicense & ScanToPDFModule.ScanToPDFModuleID.DocumentProfileSelector)
                                                          != ScanToPDFModule.ScanToPDFModuleID.None;

            // The same event fires again with a startup or extended trigger, depending on the
            // state captured on entry.
            this.TriggerPlugInEvent<ActivationEventArgs>("plugInGetActivationKey", plugInGetActivationKey, null, this.ActivationEventArgs,
                isStartup? EventTriggerId.LoadActivations : EventTriggerId.LoadExtendedActivations);
            if (this.ActivationEventArgs.JobDoneByPlugIn)
            {
                if (!this.ActivationEventArgs.Cancel)
                {
                    if (TraceSwitch.TraceVerbose)
                    {
                        this.WriteLine("Load licence data external source");
                    }
                    // An externally supplied XML replaces file loading completely.
                    this.ScanToPDFLicence.LoadFromXML(this.ActivationEventArgs.InnerXML);
                }
                else
                {
                    if (TraceSwitch.TraceVerbose)
                    {
                        this.WriteLine("GetActivationKey requested a termination.");
                    }
                }
            }
            else
            {
                /*  Check files */
                if (!ActivationEventArgs.ConcurrentLicensingModel)
                {
                    List<string> licFiles = new List<string>();

                    AddLicFile(licFiles, this.GlobalLicenceFilePath);
                    AddLicFile(licFiles, this.LocalLicenceFilePath);

                    // List and Apply all *.sia files
                    string[] files = System.IO.Directory.GetFiles(this.ApplicationFolder, ImportedActivationFilter);
                    if (files != null)
                    {
                        foreach (string strFileName in files)
                        {
                            AddLicFile(licFiles, strFileName);
                        }
                    }

                    if (System.IO.Directory.Exists(this.ActivationsFolder))
                    {
                        files = System.IO.Directory.GetFiles(this.ActivationsFolder, ImportedActivationFilter);
                        if (files != null)
                        {
                            foreach (string strFileName in files)
                            {
                                AddLicFile(licFiles, strFileName);
                            }
                        }

                    }

                    foreach (string licFile in licFiles)
                    {
                        // Missing files are skipped. A file that fails to load is traced and does
                        // not stop the rest.
                        if(System.IO.File.Exists(licFile))
                        {
                            if(TraceSwitch.TraceVerbose)
                            {
                                this.WriteLine("Load licence data from: " + licFile);
                            }
                            try
                            {
                                if (this.ScanToPDFLicence != null)
                                {
                                    this.ScanToPDFLicence.LoadFromXMLFile(licFile);
                                }
                            }
                            catch (Exception x)
                            {
                                if (this.TraceSwitch.TraceError)
                                {
                                    this.WriteLine(string.Format(
                                        "An exception has been thrown by trying to load file {0}\n{1}",
                                        licFile, x.Message));
                                }
                            }
                        }
                    }
                }
                else
                {
                    ActivationEventArgs.Cancel = true;
                }
            }


            if (!this.ActivationEventArgs.Cancel)
            {
                // Load "hard Registration"
                if (plugInModuleCommunication != null)
                {
                    ModuleCommunicationEventArgs evArgsMsg = new ModuleCommunicationEventArgs(this, requiredModules);
                    TriggerPlugInEvent<ModuleCommunicationEventArgs>("plugInModuleCommunication", plugInModuleCommunication, null, evArgsMsg, EventTriggerId.ParametersLoad);
                    if (!evArgsMsg.Cancel && evArgsMsg.JobDoneByPlugIn)
                    {
                        // Messages from the module communication are only applied to the licence
                        // when the plug-in reports exactly this hash code. Any other value leaves
                        // the licence as loaded from the files or from the activation XML.
                        if (evArgsMsg.ModuleHashCode == 987654321)
                        {
                            ////Process messages here
                            if (evArgsMsg.Messages != null)
                            {
                                this.ScanToPDFLicence.LoadFromMessageList(evArgsMsg.Messages);
                            }
                        }
                    }
                }
            }
        }
        #endregion // The sequence of output file productions

    }
}
