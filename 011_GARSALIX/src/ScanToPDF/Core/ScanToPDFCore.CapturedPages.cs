/*
 * Runs the capture-to-save pipeline of the core and the helpers around it. TriggerPlugInEvent is
 * the single dispatcher that hands shared event-args objects to plug-in subscribers, and almost
 * every step below calls it. An imported file or a scanned bitmap moves through
 * DelegatedPreprocessBitmap, DelegatedScannedBitmap, ScannedImage and AddCapturedPageToUI into
 * CapturedPageCollection. Along the way it updates CurrentlyProcessedPage, pageCaptureCounter and
 * the capture insert position. WaitForCapturedPages then awaits outstanding tasks, runs the
 * analysis plug-ins and either queues an automatic save or signals idle.
 * DecideOnDocumentProfileThenWaitAndProduceOutput runs the save chain, and any cancelled step ends
 * it with a SaveCancellationException.
 */
namespace ScanToPDF.Core
{
    using SaveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason;
    using ResourceTypes = ScanToPDF.Plugin.LoadExternalResourceEventArgs.ResourceTypes;
    using Vallator;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Resources;
    using System.Threading.Tasks;
    using ScanToPDF;
    using ScanToPDF.Plugin;

    public partial class ScanToPDFCore : ScanToPDF.Plugin.IScanToPDF, ITracer, IInternalNamed, IDisposable, IResourcer, IResourceSupplier
    {
        /// <summary>
        /// Calls the subscribers one at a time, so a subscriber that throws is reported and the
        /// rest still run, unless ThrowPluginException is set. The method returns true whenever the
        /// delegate has any subscriber, even if the target filter called none of them, and false
        /// only when it is null. With target "Abc", a subscriber whose Target prints as
        /// "abc.Handler" is called, while one printing "Xyz.Abc" is not.
        /// </summary>
        private bool TriggerPlugInEvent<TEventArgs>(string eventName, Delegate plugInEvent, object sender, TEventArgs evArgs, EventTriggerId eventTriggerId, string target = null) where TEventArgs : ScanToPDFBaseEventArgs
        {
            if (plugInEvent != null)
            {
                if (sender == null)
                {
                    // A null sender is replaced by this core, so subscribers always receive a
                    // non-null sender.
                    sender = this;
                }
                // The trigger id is stamped once on the args object, and that same object goes to
                // every subscriber in turn. Changes made by one subscriber, such as setting
                // Cancel, are therefore visible to the next and to the caller.
                evArgs.EventTriggerId = eventTriggerId;
                foreach (Delegate delegated in plugInEvent.GetInvocationList())
                {
                    if (string.IsNullOrEmpty(target) || delegated.Target.ToString().StartsWith(target, StringComparison.InvariantCultureIgnoreCase))
                    {
                        try
                        {
                            ThreadHelper.CallDelegate(delegated, sender, evArgs);
                        }
                        catch (Exception exception)
                        {
                            // The failure is reported (message box and error trace), and the loop
                            // moves on to the next subscriber.
                            PlugInUnhandledExceptionEvent e = new PlugInUnhandledExceptionEvent(this, eventName, eventTriggerId, delegated, evArgs, exception);
                            this.HandlePluginException(this, e);
                            if (this.ThrowPluginException)
                            {
                                // The rethrow keeps the original stack trace and ends the loop, so
                                // the remaining subscribers are not called.
                                throw;
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a message from eight values: event name, trigger id, handler method, handler
        /// target, exception source, message, stack trace, and the inner exception's message, which
        /// is empty when there is none. The localised resource is used when a Localiser exists;
        /// otherwise a fixed format string uses the same argument order.
        /// </summary>
        private void HandlePluginException(object sender, PlugInUnhandledExceptionEvent evArgs)
        {
            string message = null;
            string innerExceptionMessage = string.Empty;
            if (evArgs.PlugInException.InnerException != null)
            {
                innerExceptionMessage = evArgs.PlugInException.InnerException.Message;
            }
            object[] messageArgs = new object[] { evArgs.EventName, evArgs.EventTriggerId, evArgs.PlugInDelegate.Method, evArgs.PlugInDelegate.Target, evArgs.PlugInException.Source, evArgs.PlugInException.Message, evArgs.PlugInException.StackTrace, innerExceptionMessage };
            if (this.Localiser != null)
            {
                message = this.Localiser.ResourceString("Error.PlugIn.UnhandledException", messageArgs);
            }
            else
            {
                message = string.Format("Plug-In Error:\\nUnhandled exception raised in\\n {0}({1})->{2} in {3}\\n{4}\\n{5}\\n{6}\\n{7}", messageArgs);
            }
            // If the localised resource yields an empty string, nothing is shown or traced.
            if (!string.IsNullOrEmpty(message))
            {
                this.MessageBox(MessageBoxType.Error, message);
                if (this.TraceSwitch.TraceError)
                {
                    this.WriteLine(message);
                }
            }
        }

        /// <summary>
        /// Picks the preferences file in three ranked cases. A service running under the system
        /// account uses the service path. Global context or UseGlobalSettings uses
        /// GlobalSettingsPath. Any other case uses the per-user path. For example,
        /// UseGlobalSettings true, a non-global context and an empty GlobalSettingsPath return an
        /// empty string, because the all-users fallback applies only in global context.
        /// </summary>
        internal string LocateUserPreferencesFilePath(bool save = false)
        {
            string path = string.Empty;
            if (this.IsService && EnvironmentHelper.IsServiceSystemAccount())
            {
                path = this.ServiceUserPreferencesFilePath;
                if (this.TraceSwitch.TraceInfo)
                {
                    this.WriteLine("Service & IsServiceSystemAccount pref are " + path);
                }
            }
            else if (this.AppSettings.CoreSettingsContextIsGlobal || this.UseGlobalSettings)
            {
                path = this.GlobalSettingsPath;
                if (this.AppSettings.CoreSettingsContextIsGlobal && string.IsNullOrEmpty(path))
                {
                    path = this.AllUsersPreferencesFilePath;
                }
                if (this.TraceSwitch.TraceInfo)
                {
                    this.WriteLine("Global context pref are " + path);
                }
            }
            else
            {
                path = this.UserPreferencesFilePath;
                // When loading, a missing user file falls back to the all-users file, and if that
                // is missing too the result is empty. When saving, the user path is returned
                // whether or not the file exists.
                if (!save)
                {
                    if (!File.Exists(path))
                    {
                        path = this.AllUsersPreferencesFilePath;
                    }
                    if (!File.Exists(path))
                    {
                        path = string.Empty;
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// An empty path, which is what LocateUserPreferencesFilePath returns when no file exists,
        /// is skipped.
        /// </summary>
        private void LoadUserPreferencesFromFile(string xmlFile)
        {
            if (xmlFile != string.Empty && File.Exists(xmlFile))
            {
                if (this.TraceSwitch.TraceVerbose)
                {
                    this.WriteLine("userPreferences.LoadFromXMLFile(userPreferencesFilePath);");
                }
                try
                {
                    this.CoreSettings.LoadFromXMLFile(xmlFile);
                }
                catch (Exception ex)
                {
                    if (this.TraceSwitch.TraceError)
                    {
                        this.WriteLine("An exception has been thrown by trying to load file " + xmlFile + "\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// This is an event handler; the sender is ignored and the language arguments go straight
        /// to languageMaster.
        /// </summary>
        internal void LoadInitialLanguageResources(object sender, Vallator.Core.Localisation.LanguageEventArgs languageEventArgs)
        {
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine("LoadInitialLanguageResources();");
            }
            this.languageMaster.LoadLanguageDependentResources(languageEventArgs);
        }

        /// <summary>
        /// The order matters. Plug-ins first get a chance to supply extra resource managers. The UI
        /// then reloads its language resources, so it already sees those managers. Finally plug-ins
        /// are told of the language change with the same LanguageEventArgs.
        /// </summary>
        internal void LoadPluginsLanguageResources(object sender, Vallator.Core.Localisation.LanguageEventArgs languageEventArgs)
        {
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine("LoadPluginsLanguageResources();");
            }
            LoadLanguageResourceManagersEventArgs evArgs = new LoadLanguageResourceManagersEventArgs(this);
            // Extra managers are added only when the event had subscribers and they returned a
            // non-empty list.
            if (this.TriggerPlugInEvent("plugInLoadLanguageResourceManagers", this.plugInLoadLanguageResourceManagers, null, evArgs, EventTriggerId.LanguageLoadResource, null) && ((evArgs.ResourceManagers != null) && (evArgs.ResourceManagers.Count > 0)))
            {
                this.languageMaster.AddExtraResourceManagers(evArgs.ResourceManagers);
            }
            this.ScanToPDFUI.LanguageDependentResources(sender, languageEventArgs);
            this.TriggerPlugInEvent("plugInLoadLanguageDependentResources", this.plugInLoadLanguageDependentResources, null, languageEventArgs, ScanToPDF.Plugin.EventTriggerId.LanguageChange, null);
        }

        /// <summary>
        /// Prefers the last used folder. A temporary-file output uses the local application data
        /// folder. Otherwise the last save folder is used when it exists within the IO timeout.
        /// Otherwise the command-line default is used, then the configured default. The personal
        /// folder is the final fallback. GetDefaultSaveFolder below ranks the configured defaults
        /// above the last folder instead and does not check existence.
        /// </summary>
        public string GetDefaultOrLastSaveFolder()
        {
            string saveFolder = string.Empty;
            if (this._outputProperties.ShouldUseTemporaryFile)
            {
                saveFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToString();
            }
            else if (!string.IsNullOrEmpty(this.LastSaveFolder) && IOHelper.FolderExists(this.LastSaveFolder, this.GetIOTimeoutValue()))
            {
                saveFolder = this.LastSaveFolder;
            }
            else
            {
                saveFolder = this.GetCmdDefaultSaveFolder();
                if (saveFolder == string.Empty)
                {
                    saveFolder = this.SaveOptionsDefinition.DefaultFolder;
                }
            }
            // This catches a null or empty configured default as well as an empty last choice.
            if (string.IsNullOrEmpty(saveFolder))
            {
                saveFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }
            return saveFolder;
        }

        /// <summary>
        /// Reads the "defaultoutputfolder" argument and passes it, with the application folder, to
        /// GetPathRelativeTo. An absent argument gives an empty string, never null.
        /// </summary>
        private string GetCmdDefaultSaveFolder()
        {
            object value = this.CommandLineArguments["defaultoutputfolder"];
            if (value != null)
            {
                return Vallator.Core.GlobalHelper.GetPathRelativeTo(Convert.ToString(value), this.ApplicationFolder);
            }
            return string.Empty;
        }

        /// <summary>
        /// Order: temporary-file output uses local application data, then the command-line default,
        /// then the configured default, then the last save folder, then the personal folder. No
        /// step checks that the folder exists.
        /// </summary>
        public string GetDefaultSaveFolder()
        {
            if (this.OutputProperties.ShouldUseTemporaryFile)
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToString();
            }
            string saveFolder = this.GetCmdDefaultSaveFolder();
            if (string.IsNullOrEmpty(saveFolder))
            {
                saveFolder = this.SaveOptionsDefinition.DefaultFolder;
            }
            if (string.IsNullOrEmpty(saveFolder))
            {
                saveFolder = this.LastSaveFolder;
            }
            if (string.IsNullOrEmpty(saveFolder))
            {
                saveFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            return saveFolder;
        }

        /// <summary>
        /// A non-empty externally set path wins. Otherwise the command-line path is returned as is,
        /// which may be null or empty.
        /// </summary>
        private string GetPresetPdfFilePath()
        {
            string startPath = this.PDFFilePath;
            if ((startPath != null) && !(startPath == string.Empty))
            {
                return startPath;
            }
            startPath = this.CommandLinePDFPath;
            return startPath;
        }

        /// <summary>
        /// Holds a path set from outside the core; GetPresetPdfFilePath gives it priority over the
        /// command line.
        /// </summary>
        public string PDFFilePath
        {
            get
            {
                return this.externallySetPDFFilePath;
            }
            set
            {
                this.externallySetPDFFilePath = value;
            }
        }

        public string VallatorProductName
        {
            get
            {
                string name = null;
                // Looks up the string resource keyed "ScanToEmail" in e-mail mode, and otherwise
                // the one keyed by Namespace. A missing or non-string resource yields null through
                // the as cast, and Namespace is then used.
                name = GetResource(ResourceTypes.String, this.IsScanToEmail ? "ScanToEmail" : Namespace) as string;
                if (string.IsNullOrEmpty(name))
                {
                    name = Namespace;
                }
                return name;
            }
        }

        public string InternalName
        {
            get
            {
                return this.VallatorProductName;
            }
        }

        /// <summary>
        /// Plug-ins see the import first and may cancel or skip it. The file is then handled as a
        /// text PDF, a PDF or an image, checked in that order, so IsImportingTextPDF wins if both
        /// PDF flags are set. The result is true only when at least one bitmap came out. For
        /// example, an import error that no plug-in cancels or skips, with BitmapCount 2, still
        /// returns true.
        /// </summary>
        private bool ImportSingleFile(object sender, ImportFileEventArgs evArgs)
        {
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine($"ImportSingleFile (filepath {evArgs.FilePath})");
            }
            TriggerPlugInEvent("plugInFileImport", this.plugInFileImport, null, evArgs, ScanToPDF.Plugin.EventTriggerId.FileImport, null);
            if (evArgs.Cancel || evArgs.Skip)
            {
                return false;
            }
            if (evArgs.IsImportingTextPDF)
            {
                this.TriggerTextPDFFileImport(this, evArgs);
            }
            else if (evArgs.IsImportingPDF)
            {
                this.PushPDFFile(this, evArgs);
            }
            else
            {
                this.PushImageFile(this, evArgs, evArgs.FilePath);
            }
            // On an error, plug-ins subscribed to plugInFileImportException hear it first and may
            // set Cancel or Skip. The message box appears only if ReportError is set and a message
            // exists.
            if (evArgs.ErrorOnImport)
            {
                TriggerPlugInEvent("plugInFileImportError", this.plugInFileImportException, null, evArgs, ScanToPDF.Plugin.EventTriggerId.FileImportError, null);
                if (evArgs.ReportError && !string.IsNullOrEmpty(evArgs.ErrorMessage))
                {
                    this.MessageBox(MessageBoxType.Error, evArgs.ErrorMessage);
                }
                if (evArgs.Cancel || evArgs.Skip)
                {
                    return false;
                }
            }
            return evArgs.BitmapCount > 0;
        }

        /// <summary>
        /// Prepares bitmaps before capture. A string "pageresolutionoverride" argument sets both
        /// axes, so "300" becomes SetResolution(300, 300). The preprocess plug-ins then get the
        /// same args twice, first with PreProcessBitmapData and then with PreProcessBitmap. The
        /// second call happens only if the first neither cancelled nor removed all images.
        /// </summary>
        private void DelegatedPreprocessBitmap(object sender, ImagesEventArgs evArgs)
        {
            object resolutionOverride = this.CommandLineArguments["pageresolutionoverride"];
            if (((resolutionOverride != null) && (evArgs.Page.Bitmap != null)) && (resolutionOverride is string))
            {
                int res = int.Parse((string)resolutionOverride);
                evArgs.Page.Bitmap.SetResolution(res, res);
            }
            if (this.plugInPreprocessBitmap != null)
            {
                this.TriggerPlugInEvent("plugInPreprocessBitmap", this.plugInPreprocessBitmap, null, evArgs, EventTriggerId.PreProcessBitmapData, null);
                if (!evArgs.Cancel && evArgs.HasImages)
                {
                    TriggerPlugInEvent("plugInPreprocessBitmap", this.plugInPreprocessBitmap, null, evArgs, EventTriggerId.PreProcessBitmap, null);
                }
            }
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine($"DelegatedPreprocessBitmap (hasImages {evArgs.HasImages})");
            }
            // Each unfolded page gets its own ImageEventArgs. CurrentlyProcessedPage is set even
            // for pages without a bitmap, but only pages with a bitmap go on to capture.
            if (!evArgs.Cancel && evArgs.HasImages)
            {
                foreach (ScanToPDFPage page in evArgs.UnfoldedPages)
                {
                    ScanToPDF.Plugin.ImageEventArgs imageArgs = new ScanToPDF.Plugin.ImageEventArgs(evArgs.ScanToPDFInstance, page);
                    this.CurrentlyProcessedPage = imageArgs.Page;
                    if (page.Bitmap != null)
                    {
                        this.DelegatedScannedBitmap(sender, imageArgs);
                    }
                }
            }
        }

        /// <summary>
        /// The status bar shows the number of the page being captured, which is the current count
        /// plus one. With 4 pages already captured, it shows 5.
        /// </summary>
        private void DelegatedScannedBitmap(object sender, ScanToPDF.Plugin.ImageEventArgs evArgs)
        {
            int page = 0;
            if (this.CapturedPageCollection != null)
            {
                page = this.CapturedPageCollection.Count;
            }
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine($"DelegatedScannedBitmap (c={page})");
            }
            string message = this.Localiser.ResourceString("StatusBar.CapturedPage", new object[] { page + 1 });
            this.BroadcastUICommand(ScanToPDF.Plugin.UICommand.SetStatusBarMessage, new object[] { message });
            this.CurrentlyProcessedPage = evArgs.Page;
            TriggerPlugInEvent("plugInBitmapCapture", this.plugInBitmapCapture, null, evArgs, EventTriggerId.BitmapCapture, null);
            // A bitmap-capture plug-in may cancel the page or clear its bitmap, and either one
            // keeps the page out of ScannedImage.
            if (!evArgs.Cancel && (evArgs.Page.Bitmap != null))
            {
                this.ScannedImage(this, evArgs);
            }
            // A full garbage collection and a finalizer wait run after every page, whatever the
            // outcome.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// FlushToFileFlag is set before the file-capture plug-ins run, so they see it. A cancel
        /// here keeps the page out of the collection and the usage statistics. Otherwise blank
        /// detection is started if enabled, the current DocumentProfile is stored on the page, the
        /// page is added, and the page-capture count rises by one.
        /// </summary>
        private void ScannedImage(object sender, ScanToPDF.Plugin.ImageEventArgs evArgs)
        {
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine($"ScannedImage");
            }
            if (evArgs.Page.Bitmap != null)
            {
                evArgs.Page.FlushToFileFlag = true;
                this.CurrentlyProcessedPage = evArgs.Page;
                TriggerPlugInEvent("plugInFileCapture", this.plugInFileCapture, null, evArgs, EventTriggerId.FileCapture, null);
                if (!evArgs.Cancel)
                {
                    if (this.ComputeBlankPages)
                    {
                        evArgs.Page.StartComputeIsBlank(this.UseTasks);
                    }
                    evArgs.Page.StoredProfileName = this.DocumentProfile;
                    this.AddCapturedPageToUI(this, evArgs);
                    this.IncrementUsageStats(UsageStatMode.PageCaptureCount, 1);
                }
            }
        }

        public void AddCapturedPageToUI(object sender, ScanToPDF.Plugin.ImageEventArgs evArgs)
        {
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine($"AddCapturedPageToUI {evArgs.Page.FilePath}");
            }
            // pageCaptureCounter counts pages added through this method. The UI is minimised only
            // when the counter reaches 1 and the capture asked for it.
            this.pageCaptureCounter++;
            if ((this.pageCaptureCounter == 1) && this._CaptureStartEvArgs.MinimizeDuringCapture)
            {
                this.BroadcastUICommand(ScanToPDF.Plugin.UICommand.MinimizeUI);
            }
            bool insertedPage = false;
            // A position inside [0, Count) inserts and any other value appends. With 5 pages,
            // position 2 inserts at index 2, while position 5 or -1 appends.
            if ((this._CaptureProperties.CaptureInsertPosition > -1) && (this._CaptureProperties.CaptureInsertPosition < this.CapturedPageCollection.Count))
            {
                this.CapturedPageCollection.InsertPage(this._CaptureProperties.CaptureInsertPosition, evArgs.Page);
                insertedPage = true;
            }
            if (!insertedPage)
            {
                this.CapturedPageCollection.Add(evArgs.Page);
            }
            if (this.TraceSwitch.TraceVerbose)
            {
                this.WriteLine($"AddCapturedPageScannedPagesListBox {evArgs.Page.FilePath}");
            }
            if (this.ScanToPDFUI.HasUI && (this.ScanToPDFUI.MainView != null))
            {
                // The thumbnail is added through ExecuteUIAction. When that succeeds, the page is
                // selected and an active insert position moves on by one, so the next page lands
                // after this one. For example, insert at 2 puts the first page at 2 and the second
                // at 3.
                this.ScanToPDFUI.ExecuteUIAction((Action)delegate {
                    if (this.ScanToPDFUI.MainView.AddNewThumbnail(this._CaptureProperties.CaptureInsertPosition, evArgs.Page))
                    {
                        this.SelectPageToDisplay(evArgs.Page, -1);
                        if (this._CaptureProperties.CaptureInsertPosition > -1)
                        {
                            this._CaptureProperties.CaptureInsertPosition++;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Finishes a capture. It awaits page and plug-in tasks, resets state, then runs the
        /// completion plug-ins, page analysis and the choice between automatic save and idle or
        /// termination.
        /// </summary>
        private async void WaitForCapturedPages(string initiator, ScanToPDF.Plugin.ScanToPDFBaseEventArgs e = null)
        {
            if (TraceSwitch.TraceVerbose)
            {
                WriteLine("WaitForCapturedPages (" + initiator + ")");
            }
            if (e == null)
            {
                e = new ScanToPDFBaseEventArgs(this);
            }
            try
            {
                await WaitingForRelevantTasks(ScanToPDF.Plugin.EventTriggerId.WaitForCapturedPages);
            }
            catch (OperationCanceledException)
            {
                // Already traced by WaitingForRelevantTasks; completion goes on with the pages
                // captured so far.
            }
            if (TraceSwitch.TraceVerbose)
            {
                this.WriteLine("************************ CaptureCompleted");
            }
            // Reprocessing a batch skips the leak report, window restore and empty-import message.
            if (initiator != "ReprocessCaptureBatch")
            {
                if (TraceSwitch.TraceVerbose)
                {
                    // The leak report is queried only with verbose tracing, outside a service, and
                    // for device scans.
                    if (!IsService && _CaptureStartEvArgs.CaptureMode == CaptureMode.ScanFromDevice && Vallator.Twain.EZTwain.NativeMethods.ReportLeaks())
                    {
                        if (TraceSwitch.TraceVerbose)
                        {
                            DebugTwainLog("ReportLeaks() = true");
                        }
                    }
                }
                if (_CaptureStartEvArgs.MinimizeDuringCapture && ScanToPDFUI.IsMinimized)
                {
                    BroadcastUICommand(UICommand.RestoreWindowState);
                }
                if (_CaptureStartEvArgs.CaptureMode == CaptureMode.ImportFromFolder ||
                    _CaptureStartEvArgs.CaptureMode == CaptureMode.ImportSingleFile ||
                    _CaptureStartEvArgs.CaptureMode == CaptureMode.ImportSingleTextPDFFile)
                {
                    // The no-files message appears only for import modes when nothing was
                    // captured, automatic file import is off, and the capture was not interrupted.
                    // The import folder is put into the text.
                    if (CapturedPageCollection.Count <= 0 && !AutoFileImportMode && !_CaptureStartEvArgs.CaptureInterruption)
                    {
                        MessageBox
                            (MessageBoxType.Information,
                            Localiser.ResourceString("Warning.NoImageFilesFound.Message",
                            new object[] { _CaptureStartEvArgs.ImportFolder }),
                            Localiser.ResourceString("Dialog.NoImageFilesFound.Caption",
                            new object[] { VallatorProductName })
                            );
                    }
                }
            }
            // State is reset and the UI is told capture is complete before any completion plug-in
            // runs.
            ResetStateToIdleOrWaitingForSave();
            if (UseRefreshEcoMode)
            {
                ScanToPDFUI.ExecuteCommand(UICommand.SetEcoMode, new object[] { false });
            }
            BroadcastUICommand(UICommand.CaptureCompleted);
            DocumentBatchEventArgs evCaptureCompleteType = new DocumentBatchEventArgs(this, CapturedPageCollection);
            // plugInCaptureComplete is raised twice with the same args object, here with
            // CaptureComplete and later with CaptureCompleteIdle. A Cancel set now skips all of
            // the analysis, the second raise and the save-or-idle decision.
            TriggerPlugInEvent("plugInCaptureComplete", plugInCaptureComplete, null, (StatusDocumentJobEventArgs)evCaptureCompleteType, EventTriggerId.CaptureComplete);
            if (!evCaptureCompleteType.Cancel)
            {
                if (!string.IsNullOrEmpty(evCaptureCompleteType.StatusBarMessage))
                {
                    BroadcastUICommand(UICommand.SetStatusBarMessage, new object[] { evCaptureCompleteType.StatusBarMessage });
                }
                // The loop runs over a clone, so plug-ins can change the collection meanwhile.
                // pageSerial is the 1-based position in the clone and is assigned only to pages
                // not yet ADR-analysed. The ADR flag added afterwards keeps those pages from being
                // analysed again on a later completion.
                if (plugInADRPageAnalysis != null)
                {
                    int pageSerial = 0;
                    foreach (ScanToPDFPage page in CapturedPageCollection.Clone())
                    {
                        pageSerial++;
                        if ((page.AnalysisState & AnalysisType.ADR) == AnalysisType.NotAnalysed)
                        {
                            page.PageNumberId = pageSerial;
                            ImageEventArgs pageEventArgs = new ImageEventArgs(this, page);
                            CurrentlyProcessedPage = page;
                            TriggerPlugInEvent("plugInADRPageAnalysis", plugInADRPageAnalysis, null, pageEventArgs, EventTriggerId.ADRAnalysis);
                            if (pageEventArgs.Cancel)
                            {
                                // A page cancel stops the loop and marks completion cancelled. The
                                // profile decision below and the page analysis block still run,
                                // because Cancel was checked only once above.
                                evCaptureCompleteType.Cancel = true;
                                break;
                            }
                            else
                            {
                                page.AnalysisState |= AnalysisType.ADR;
                            }
                        }
                    }
                    DecideOnDocumentProfileEventArgs evDecideArgs = new DecideOnDocumentProfileEventArgs(this, CapturedPageCollection);
                    TriggerPlugInEvent("plugInDecideOnDocumentProfile", plugInDecideOnDocumentProfile, null, evDecideArgs, EventTriggerId.ADRAnalysis);
                }
                // Page analysis runs when a plug-in is subscribed or blank removal is on.
                // DocumentProfile is re-read after each page's plug-in call, so a profile chosen
                // during analysis is stored on that page.
                if ((plugInPageAnalysis != null) || RemoveBlankPages)
                {
                    int pageSerial = 0;
                    foreach (ScanToPDFPage page in CapturedPageCollection.Clone())
                    {
                        pageSerial++;
                        if ((page.AnalysisState & AnalysisType.Page) == AnalysisType.NotAnalysed)
                        {
                            page.PageNumberId = pageSerial;
                            ImageEventArgs pageEventArgs = new ImageEventArgs(this, page);
                            CurrentlyProcessedPage = page;
                            TriggerPlugInEvent("plugInPageAnalysis", plugInPageAnalysis, null, pageEventArgs, EventTriggerId.PageAnalysis);
                            if (pageEventArgs.Cancel)
                            {
                                evCaptureCompleteType.Cancel = true;
                                break;
                            }
                            page.StoredProfileName = DocumentProfile;
                            page.AnalysisState |= AnalysisType.Page;
                        }
                        // This check covers already analysed pages too. Blank pages stay in the
                        // collection and are only excluded from output. A cancel break leaves
                        // later pages unmarked.
                        if (RemoveBlankPages && page.IsBlank)
                        {
                            page.IncludeInOutputDocument = false;
                        }
                    }
                }
                if (plugInDocumentVisualisation != null)
                {
                    if (TraceSwitch.TraceVerbose)
                    {
                        WriteLine(InternalName, "calling plugInDocumentVisualisation");
                    }
                    TriggerPlugInEvent("plugInDocumentVisualisation", plugInDocumentVisualisation, null, evCaptureCompleteType, EventTriggerId.CaptureComplete);
                    if (!evCaptureCompleteType.Cancel && !string.IsNullOrEmpty(evCaptureCompleteType.StatusBarMessage))
                    {
                        BroadcastUICommand(UICommand.SetStatusBarMessage, new object[] { evCaptureCompleteType.StatusBarMessage });
                    }
                }
                if (TraceSwitch.TraceVerbose)
                {
                    WriteLine(InternalName, "calling plugInCaptureComplete (CaptureCompleteIdle)");
                }
                TriggerPlugInEvent("plugInCaptureComplete", plugInCaptureComplete, null, (StatusDocumentJobEventArgs)evCaptureCompleteType, EventTriggerId.CaptureCompleteIdle);
                // The first page is selected even when completion was cancelled.
                if (CoreSettings.CapturePreferences.SelectFirstPage && (CapturedPageCollection.Count > 0))
                {
                    ScanToPDFPage page = CapturedPageCollection[0];
                    SelectPageToDisplay(page, 0);
                }
                bool automaticSave = AutomaticSave;
                // An automatic save is queued only if nothing cancelled, pages exist,
                // AutomaticSave is on, and neither a capture nor a source interruption occurred.
                if (!evCaptureCompleteType.Cancel && CapturedPageCollection.Count > 0 && automaticSave && !_CaptureStartEvArgs.CaptureInterruption && !_CaptureStartEvArgs.CaptureSourceInterruption)
                {
                    if (TraceSwitch.TraceVerbose)
                    {
                        this.WriteLine($"Automatic Save QCommand();");
                    }
                    QueueCommand(ScanToPDFCommand.Save);
                }
                else
                {
                    if (TraceSwitch.TraceVerbose)
                    {
                        this.WriteLine($"AutomaticSave={automaticSave}");
                        if(automaticSave)
                        {
                            this.WriteLine($"Cannot proceed with automatic save because evArgs.Cancel={evCaptureCompleteType.Cancel} CapturedPageCollection.Count={CapturedPageCollection.Count} CaptureInterruption={_CaptureStartEvArgs.CaptureInterruption} CaptureSourceInterruption={_CaptureStartEvArgs.CaptureSourceInterruption}");
                            if (_CaptureStartEvArgs.CaptureSourceInterruption)
                            {
                                this.WriteLine($"To override CaptureSourceInterruption (Twain source errors) use /ignoretwainerrors switch");
                            }
                        }
                    }
                    // The source-interruption flag is cleared only after it has been traced, so
                    // the next capture starts without it.
                    _CaptureStartEvArgs.CaptureSourceInterruption = false;
                    ButtonClickEventArgs idleCallbackEvArgs = new ButtonClickEventArgs(this, "idle");
                    TriggerPlugInEvent("plugInButtonClick", plugInButtonClick, null, idleCallbackEvArgs, EventTriggerId.CaptureComplete);
                    // Plug-ins waiting for the end of the job (the AutoFileImport timer) hear it, as in MainFrame.CaptureCompleted.
                    TriggerPlugInEvent("plugInEndOfProcessIdleCallback", plugInEndOfProcessIdleCallback, null, new ScanToPDFCancelBaseEventArgs(this), EventTriggerId.CaptureComplete);
                    // Termination needs no cancel and no service, plus either a plug-in that
                    // cancelled the "idle" click or an unattended automatic run with
                    // AutomaticSave. For example, an unattended automatic scan with zero pages
                    // skips the save and exits with the second reason.
                    if (!evCaptureCompleteType.Cancel
                        &&
                        !IsService
                        &&
                        (
                            idleCallbackEvArgs.Cancel ||
                            (Unattended && (AutoStart || AutoImport || AutoScan) && AutomaticSave)
                            )
                        )
                    {
                        string reason = idleCallbackEvArgs.Cancel ? "idleCallbackEvArgs.Cancel triggers exit" : "Unattended Scan/Import autosave on empty capture triggers exit";
                        ForceTermination(reason);
                    }
                }
            }
        }

        /// <summary>
        /// Waits in three stages. First, for WaitForCapturedPages only, it awaits every page
        /// capture task. Then it holds for the wait-until-idle plug-ins. Finally it awaits the
        /// tasks plug-ins hand back. A cancellation in the first stage is traced and rethrown to
        /// the caller.
        /// </summary>
        private async Task WaitingForRelevantTasks(ScanToPDF.Plugin.EventTriggerId triggerId)
        {
            if (TraceSwitch.TraceVerbose)
            {
                WriteLine($"WaitForRelevantTasksThenContinueWith {triggerId}");
            }
            if ((triggerId == ScanToPDF.Plugin.EventTriggerId.WaitForCapturedPages) && (pageCaptureTasks != null) && (pageCaptureTasks.Count > 0))
            {
                try
                {
                    await Task.WhenAll(pageCaptureTasks);
                }
                catch (OperationCanceledException e)
                {
                    if (TraceSwitch.TraceError)
                    {
                        WriteLine(triggerId.ToString() + " pageCaptureTasks have been cancelled " + e.Message);
                    }
                    throw;
                }
            }
            if (TraceSwitch.TraceVerbose)
            {
                this.WriteLine($"Grabbing task(s) to wait for at {triggerId}");
            }
            // Plug-ins on the window's wait event (OCR) hold the step: they clear FollowThrough and
            // call the follow-through on the window once their work is done.
            TaskCompletionSource<bool> waitDone = new TaskCompletionSource<bool>();
            // TrySetResult makes repeated follow-through calls harmless. A subscriber that clears
            // FollowThrough must call the follow-through, or this stage never completes.
            WaitEventArgs waitEvArgs = new WaitEventArgs(this, triggerId, null, (s, e) => waitDone.TrySetResult(true));
            // With no UI the sender is null, and TriggerPlugInEvent replaces it with this core.
            TriggerPlugInEvent("plugInWaitUntilIdleEvent", this.plugInWaitUntilIdleEvent, ScanToPDFUI?.MainWindow, waitEvArgs, triggerId, null);
            if (!waitEvArgs.FollowThrough)
                await waitDone.Task;
            ScanToPDF.Plugin.GetTasksToWaitForEventArgs getTasksEvArgs = new ScanToPDF.Plugin.GetTasksToWaitForEventArgs(this);
            bool bHasTasks = TriggerPlugInEvent("plugInGetTasksToWaitFor", this.plugInGetTasksToWaitFor, null, getTasksEvArgs, triggerId, null);
            if (bHasTasks && (getTasksEvArgs.Tasks != null) && (getTasksEvArgs.Tasks.Count > 0))
            {
                if (TraceSwitch.TraceVerbose)
                {
                    WriteLine($"Plugins = {getTasksEvArgs.Tasks.Count} tasks");
                }
                try
                {
                    // Failures from the plug-in tasks go to the plug-in's error handler and are
                    // not thrown. With AutoClear, the supplied task list is emptied whether the
                    // tasks succeeded or failed.
                    await Task.WhenAll(getTasksEvArgs.Tasks);
                }
                catch (Exception ex)
                {
                    getTasksEvArgs.AsyncTaskErrorEventHandler?.Invoke(this, new AsyncTaskErrorEventArgs(this, ex));
                }
                finally
                {
                    if (getTasksEvArgs.AutoClear)
                    {
                        getTasksEvArgs.Tasks.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the save chain. Supervision, profile decision and the metadata dialog can each
        /// cancel, and each cancel throws a SaveCancellationException with its own reason. The
        /// method either returns true or throws, never returning false.
        /// </summary>
        private async Task<bool> DecideOnDocumentProfileThenWaitAndProduceOutput(object sender, DocumentJobEventArgs eventArgs)
        {
            TriggerPlugInEvent("plugInDocumentSupervision", this.plugInDocumentSupervision, null, eventArgs, EventTriggerId.DocumentSupervision);
            if (eventArgs.Cancel)
            {
                throw new SaveCancellationException(SaveCancellationReason.SupervisionDocumentCancelled);
            }
            DecideOnDocumentProfileEventArgs evArgs = new DecideOnDocumentProfileEventArgs(this, eventArgs.Document);
            TriggerPlugInEvent("plugInDecideOnDocumentProfile", this.plugInDecideOnDocumentProfile, null, evArgs, EventTriggerId.DecideOnDocumentProfile);
            if (evArgs.Cancel)
            {
                throw new SaveCancellationException(SaveCancellationReason.DocumentProfileDecisionCancelled);
            }
            // The decision plug-in may replace the document, and every later step uses the
            // replacement.
            eventArgs.Document = evArgs.Document;
            // Per-page document analysis has no cancel check; every page is visited.
            if (plugInDocumentPagesAnalysis != null)
            {
                foreach (ScanToPDFPage page in eventArgs.Document)
                {
                    ImageEventArgs pageEventArgs = new ImageEventArgs(this, page);
                    CurrentlyProcessedPage = page;
                    TriggerPlugInEvent("plugInDocumentPagesAnalysis", plugInDocumentPagesAnalysis, null, pageEventArgs, EventTriggerId.DocumentPagesAnalysis);
                }
            }
            DocumentDialogEventArgs dlgArgs = new DocumentDialogEventArgs(this, eventArgs.Document);
            // The next-page-to-display handling is given the whole captured collection, not the
            // decided document.
            DealWithGetNextPageToDisplayEvent(CapturedPageCollection, EventTriggerId.MetadataDialog);
            TriggerPlugInEvent("plugInShowMetaDataDialog", plugInShowMetaDataDialog, null, dlgArgs, EventTriggerId.MetadataDialog);
            // A null DialogResult means no answer and the save goes on; only an explicit false or
            // Cancel stops it.
            if (dlgArgs.Cancel || (dlgArgs.DialogResult.HasValue && (dlgArgs.DialogResult.Value == false)))
            {
                throw new SaveCancellationException(SaveCancellationReason.MetadataDialogCancelled);
            }
            try
            {
                // Metadata is set, the output is named and then built, with a plug-in wait before
                // each of these steps, so tasks started by the previous step finish first.
                await WaitingForRelevantTasks(EventTriggerId.WaitAfterMetaDataDialog);
                TriggerPlugInEvent("plugInSetMetaData", this.plugInSetMetaData, null, dlgArgs, EventTriggerId.SetMetaData);
                await WaitingForRelevantTasks(EventTriggerId.WaitBeforeOutputPath);
                GetPossibleOutputFileFormatsAndNameOutputFile(this, dlgArgs);
                await WaitingForRelevantTasks(EventTriggerId.WaitBeforeBuildOutputDocument);
                ProduceOutputFile(this, dlgArgs);
                return true;
            }
            catch (SaveCancellationException)
            {
                throw;
            }
        }
    }
}
