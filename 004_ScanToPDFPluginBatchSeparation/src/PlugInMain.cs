/*
 * Splits the host's captured pages into separate output documents and shows that split beside the
 * page thumbnails. Pages are grouped either into runs of a fixed page count or at separator pages
 * and changes in an expression's value. Load subscribes this plug-in to host events and Unload
 * removes them again. One routine, ProcessImagesToBeSaved, serves both paths: the save path gets
 * back only the first document's pages, and the visualisation path fills listOfSeparateDocuments
 * and stamps each page with its position, document number, page number and included count.
 * ThumbnailListItemPaint and GetVariableValue then read those stamps. StartOfSaveBatch sets the
 * expression's variable list that separation and promotion depend on, and promoted values persist
 * across calls until a complete end of save batch.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using Vallator.Gui.OptionsDialog;

namespace ScanToPDF.Plugin.BatchSeparation
{
    /// <summary>
    /// Plug-in entry point whose fields carry state between host callbacks, so the order in which
    /// the host raises its events matters.
    /// </summary>
    public class PlugInMain : ScanToPDFPlugInWithSettingsBase<BatchSeparationSettings, BatchSeparationSettingsPage, PlugInMain>, IScanToPDFPlugInSettings
    {
        /// <summary>
        /// Names of the variables this plug-in answers in GetVariableValue; they are compared
        /// case-insensitively and registered as definitions in Load.
        /// </summary>
        private const string STR_DocumentNumber = "DocumentNumber";
        private const string STR_DocumentPageNumber = "DocumentPageNumber";
        private const string STR_DocumentIncludedPageCount = "DocumentIncludedPageCount";
        /// <summary>
        /// Documents computed by the last visualisation pass; GetContextualDocument searches it to
        /// find a painted page's document.
        /// </summary>
        private List<ScanToPDFDocument> listOfSeparateDocuments;
        ToolStripMenuItem menuCalibrateImage;
        /// <summary>
        /// Values carried from earlier pages to later ones when promotion is active; created in
        /// StartOfSaveBatch and dropped when EndOfSaveBatch reports completion.
        /// </summary>
        private IScanToPDFVariableCollection PromotedVariables;
        /// <summary>
        /// Variable names parsed from the separation expression in StartOfSaveBatch; while still
        /// null, FoundAtLeastOneValue returns false and PromoteVariables is false.
        /// </summary>
        private List<string> VariablesFoundInExpression;
        /// <summary>
        /// Thumbnail page being painted; GetVariableValue resolves the document variables only
        /// against this page, so expressions evaluated during painting see that thumbnail's
        /// numbers.
        /// </summary>
        private ScanToPDFPage currentlyPaintedPage;

        public PlugInMain()
            : base(System.Reflection.Assembly.GetExecutingAssembly(), "BatchSeparation", "Batch Separation", ScanToPDFModule.ScanToPDFModuleID.BatchSeparation, true)
		{
            listOfSeparateDocuments = new List<ScanToPDFDocument>();
        }

        /// <summary>
        /// Called when the ScanToPDF loads a module: the settings are created and the handlers
        /// that Unload removes are subscribed (the base subscribes parameters and language).
        /// </summary>
        public override void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs)
        {
            // The base call comes first so that ScanToPDFInstance and the base subscriptions exist
            // before the settings and handlers below use them.
            base.Load(sender, plugInLoadEventArgs);
            PlugInSettings = new BatchSeparationSettings(this);
            LoadPlugInSettings();
            ReloadDocumentProfile();
            // A single menu item is kept for the plug-in's lifetime; BuildThumbnailMenu reuses it
            // instead of creating one per menu build.
            menuCalibrateImage = new ToolStripMenuItem();
            menuCalibrateImage.Click += CalibrateImage;
            IScanToPDF host = plugInLoadEventArgs.ScanToPDFInstance;
            host.plugInDocumentProfileChanged += DocumentProfileChanged;
            host.plugInGetVariableValue += GetVariableValue;
            host.plugInDocumentVisualisation += ActOnBatchVisualisation;
            host.plugInDocumentSaved += DocumentSaved;
            host.plugInStartOfSaveBatch += StartOfSaveBatch;
            host.plugInEndOfSaveBatch += EndOfSaveBatch;
            host.plugInBatchSeparation += BatchSeparation;
            host.plugInDecideOnLoopSave += DecideOnLoopSave;
            host.plugInGetNextPageToDisplay += GetNextPageToDisplay;
            host.plugInBuildThumbnailMenu += BuildThumbnailMenu;
            // Must follow the creation of the settings, because it reads BatchVisualisationEnabled
            // to decide whether to hook thumbnail painting.
            RegisterVisualisationEvents();
            // Assigning by indexer means a repeated load replaces the three definitions rather
            // than adding duplicates.
            foreach (string name in new[] { STR_DocumentNumber, STR_DocumentPageNumber, STR_DocumentIncludedPageCount })
                host.VariableDefinitions[name] = new VariableDefinition(name);
        }

        /// <summary>
        /// Called when the ScanToPDF unloads a module
        /// </summary>
        public override void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs)
        {
            base.Unload(sender, plugInUnloadEventArgs);

            plugInUnloadEventArgs.ScanToPDFInstance.plugInParametersManagement -= ParametersManagement;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources -= LoadLanguageDependentResources;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged -= DocumentProfileChanged;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInGetVariableValue -= GetVariableValue;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentVisualisation -= ActOnBatchVisualisation;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentSaved -= DocumentSaved;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInStartOfSaveBatch -= StartOfSaveBatch;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInEndOfSaveBatch -= EndOfSaveBatch;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInBatchSeparation -= BatchSeparation;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDecideOnLoopSave -= DecideOnLoopSave;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInGetNextPageToDisplay -= GetNextPageToDisplay;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInBuildThumbnailMenu -= BuildThumbnailMenu;
            // Removed unconditionally; removing a delegate that was never added leaves the event
            // unchanged, so this is fine when visualisation was off.
            plugInUnloadEventArgs.ScanToPDFInstance.plugInThumbnailListItemPaint -= ThumbnailListItemPaint;
        }

        internal void RegisterVisualisationEvents()
        {
            // Unsubscribing first lets this be called again after a settings change without ever
            // attaching the paint handler twice.
            ScanToPDFInstance.plugInThumbnailListItemPaint -= ThumbnailListItemPaint;
            if (PlugInSettings.BatchVisualisationEnabled)
            {
                this.ScanToPDFInstance.plugInThumbnailListItemPaint += ThumbnailListItemPaint;
            }
        }

        public PropertyPage[] PropertyPages
        {
            get
            {
                // A new settings page is built only when the current one is no longer valid;
                // otherwise the same page is returned.
                if (!SettingsPageValid)
                    PropertyPage = new BatchSeparationSettingsPage(this);
                return new PropertyPage[] { PropertyPage };
            }
        }

        private void GetNextPageToDisplay(object sender, GetNextPageToDisplayEvent e)
        {
            // Chooses a page only when nothing triggered the display, the option is on, no page
            // was chosen yet, the document has pages and the user made no manual selection.
            if (e.EventTriggerId == EventTriggerId.NoEvent
                &&
                PlugInSettings.SelectFirstPageBeforeSave
                && e.PageToSelect == null
                && e.DocumentHasPages
                && !e.UserManuallySelectedPages)
            {
                int firstNonSeparatorPage = 0;
                // The empty loop body only advances the index: leading separator pages are skipped
                // when they are excluded, and when they are included the loop stops at index 0.
                // For pages [separator, separator, A] with separators excluded, index 2 is
                // selected; if every page is an excluded separator, nothing is selected.
                for (; firstNonSeparatorPage < e.Document.Count && (PlugInSettings.IsSeparatorPage(e.Document[firstNonSeparatorPage]) && !PlugInSettings.IncludeSeparatorPage); firstNonSeparatorPage++) ;
                if (firstNonSeparatorPage < e.Document.Count)
                    e.PageToSelect = e.Document[firstNonSeparatorPage];
            }
        }

        private void DecideOnLoopSave(object sender, DecideOnLoopSaveEventArgs e)
        {
            e.SaveMode = PlugInSettings.SaveMode;
            // A loop save happens only in the multiple-files-per-batch mode, and only while the
            // user has not picked pages by hand.
            e.DoLoopSave = PlugInSettings.SaveMode == SaveMode.MultiplePDFFilesPerBatch
                && !e.UserManuallySelectedPages;
        }

        private void BuildThumbnailMenu(object sender, BuildContextMenuEventArgs e)
        {
            // The item's text is reassigned on every build, and the Contains check keeps the
            // reused item from appearing twice in the menu.
            menuCalibrateImage.Text = "&Calibrate Image";
            if (!e.ContextMenu.Items.Contains(menuCalibrateImage))
                e.ContextMenu.Items.Add(menuCalibrateImage);
        }

        private void CalibrateImage(object sender, EventArgs e)
        {
            ScanToPDFPage selectedPage = ScanToPDFInstance.GetCurrentPage();
            if (selectedPage != null)
            {
                // A brightness of -1 is taken to mean that no value was measured, so a notice is
                // shown instead of the number.
                if (selectedPage.PageBrightness == -1f)
                {
                    MessageBox.Show("Page brightness is not set");
                    return;
                }
                MessageBox.Show(string.Format("Page brightness index={0}", selectedPage.PageBrightness));
            }
        }


        private void StartOfSaveBatch(object sender, StartOfSaveBatchEventArgs e)
        {
            // Parses the expression once per save batch only to learn its variable names, which
            // FoundAtLeastOneValue and PromoteVariables read later.
            Vallator.Parsers.ExpressionParser xp = ScanToPDFInstance.GetExpressionParser(PlugInSettings.Expression);
            VariablesFoundInExpression = xp.VariableNameList;

            // The collection is created only if absent, so values promoted in an earlier,
            // incomplete save batch stay available to this one.
            if (PromoteVariables && PromotedVariables == null)
                PromotedVariables = new ScanToPDFVariableCollection();
        }

        private void EndOfSaveBatch(object sender, EndOfSaveBatchEventArgs e)
        {
            // Only a completed save batch discards the promoted values; an incomplete one keeps
            // them for the next batch.
            if (e.Complete)
                PromotedVariables = null;

            if (PlugInSettings.BatchVisualisationEnabled
                && !string.IsNullOrEmpty(PlugInSettings.StatusBarExpression))
            {
                string overrideStatus;
                // The status bar message is replaced only when the expression expands successfully
                // to a non-empty string.
                if (e.ScanToPDFInstance.ExpandVariableExpression(PlugInSettings.StatusBarExpression, out overrideStatus)
                && !string.IsNullOrEmpty(overrideStatus))
                e.StatusBarMessage = overrideStatus;
            }

        }

        private void BatchSeparation(object sender, DocumentJobEventArgs e)
        {
            Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "[BatchSeparation] GetImagesToSave");

            // One PDF per batch: the batch is saved whole, not separated.
            if (PlugInSettings.SaveMode == SaveMode.PDFFilePerBatch)
                return;

            // With no captured pages there is nothing to separate, and JobDoneByPlugIn stays unset
            // so the host keeps its own handling.
            if (e.ScanToPDFInstance.CapturedPageCollection == null)
                return;

            if (e.ScanToPDFInstance.CapturedPageCollection.Count <= 0)
                return;

            // Passing null for the batch list selects single-document mode, which returns only the
            // pages of the first document found.
            List<ScanToPDFPage> list = ProcessImagesToBeSaved(e, null);
            if (list.Count <= 0)
                return;
            // The plug-in claims the job only after it has added at least one page to the host's
            // document.
            e.Document.AddRange(list);
            // The warning fires when pages were added but none of them is marked for inclusion in
            // the output.
            if (e.Document.IncludedPageCount <= 0 && PlugInSettings.DisplayErrorOnEmptyDocument)
                ScanToPDFInstance.ScanToPDFUI.MessageBoxWarning(ScanToPDFInstance.Localiser.ResourceString("BatchSeparation.EmptyDocument.Error"));

            e.JobDoneByPlugIn = true;
        }

        public List<ScanToPDFPage> ProcessImagesToBeSaved(DocumentJobEventArgs e, List<ScanToPDFDocument> batches)
        {
            // Null batches means single-document mode, which stops at the first split; a list
            // means every document is collected into it.
            bool splitInBatchMode = batches == null;

            ScanToPDFDocument batch = new ScanToPDFDocument();

            // In collecting mode the first document is added up front, so the pages that come
            // before any split belong to document 1.
            if (!splitInBatchMode)
                batches.Add(batch);

            if (PlugInSettings.FixedPages)
            {
                int fixedPageCounter = 0;

                foreach (ScanToPDFPage capturedPage in e.ScanToPDFInstance.CapturedPageCollection)
                {
                    batch.Add(capturedPage);

                    // A document closes once ConcatenationCount pages are in it. With a count of 3
                    // and 7 pages this gives [1-3], [4-6] and [7]; in single-document mode the
                    // loop stops after page 3. When the last page closes a document, the empty
                    // document appended after it is skipped by the numbering loop below.
                    if (++fixedPageCounter < PlugInSettings.ConcatenationCount)
                        continue;

                    if (splitInBatchMode)
                        break;
                    batch = new ScanToPDFDocument();
                    batches.Add(batch);
                    fixedPageCounter = 0;
                    continue;
                }
            }
            else
            {
                string currentExpressionResult = null;
                // Expression splitting applies only when an expression is set and the separator
                // type includes the changing-expression flag; otherwise only the settings'
                // separator test is used.
                bool useExpression = !string.IsNullOrEmpty(PlugInSettings.Expression) && (PlugInSettings.SeparatorType & SeparatorType.ChangingExpression) > 0;
                foreach (ScanToPDFPage page in ScanToPDFInstance.CapturedPageCollection)
                {
                    bool separatorPage = false;
                    bool newDocument = false;
                    bool pageHasValue = false;

                    Vallator.Parsers.ExpressionParser xp = null;
                    if (useExpression)
                    {
                        // The page's own values are always the first source for the expression.
                        List<IScanToPDFValueCollection> expressionSourceValues = new List<IScanToPDFValueCollection>() { page };

                        pageHasValue = FoundAtLeastOneValue(page);

                        // Promoted values are offered only to a page that has at least one
                        // expression variable of its own.
                        if (PromoteVariables)
                        {
                            if (pageHasValue)
                            {
                                // add the contextual promoted variables
                                expressionSourceValues.Add(PromotedVariables);
                            }
                        }

                        xp = ScanToPDFInstance.GetExpressionParser(PlugInSettings.Expression, expressionSourceValues);
                        // Restricts the parser to the supplied sources rather than wider context.
                        xp.UsePageContextOnly = true;

                        string result;
                        if (xp.TryParseExpression(out result))
                        {
                            // A change in the result marks a separator and starts a new document.
                            // Because the previous result starts as null, the first page that
                            // parses also counts. For results "A", "A", "B", pages 1 and 3 start
                            // documents.
                            if (result != currentExpressionResult)
                            {
                                separatorPage = true;
                                newDocument = currentExpressionResult != null;
                                // to ensure that we build a page list, set this to true
                                newDocument = true;
                                currentExpressionResult = result;
                            }
                        }
                        else
                        {
                            // if this page has a value and the expression contains more than one variable then consider this a new page
                            if (pageHasValue && VariablesFoundInExpression.Count > 1)
                                separatorPage = true;
                        }
                    }

                    // Pages not already flagged by the expression still go through the settings'
                    // own separator test.
                    if (!separatorPage)
                        separatorPage = PlugInSettings.IsSeparatorPage(page);

                    // The separator test takes precedence: a separator page's inclusion follows
                    // IncludeSeparatorPage, and only non-separator pages can be excluded as blank.
                    if (separatorPage)
                        page.IncludeInOutputDocument = PlugInSettings.IncludeSeparatorPage;
                    else if (!PlugInSettings.IncludeBlankPage && PlugInSettings.IsBlankPage(page))
                        page.IncludeInOutputDocument = false;

                    bool newDocumentAfterPage = false;

                    // With an expression, a split follows a change of result; without one, it
                    // follows a separator page.
                    if ((newDocument && useExpression) || (separatorPage && !useExpression))
                    {
                        if (PlugInSettings.SeparatorMarksStartOfDocument)
                        {
                            // The current document is closed before this page only if it already
                            // holds pages, so a split on the very first page creates no empty
                            // document. In single-document mode the loop breaks, so the first
                            // document ends just before this page.
                            if (batch.Count > 0)
                            {
                                if (splitInBatchMode)
                                    break;
                                batch = new ScanToPDFDocument();
                                batches.Add(batch);
                            }
                        }
                        else
                        {
                            // don't give an event here becuase we don't know if the jobeventhandlingprerequisites will pass this document - the separator page might not be included and the next page may not meet the include selection criteria
                            newDocumentAfterPage = true;
                        }
                    }

                    // contextually promote the values and send to the scheduling informaion to be used for the next document
                    if (PromoteVariables && PromotedVariables != null)
                    {
                        // Values from this page's parser are written after parsing, so they serve
                        // later pages and not this one.
                        if (pageHasValue && xp != null)
                        {
                            foreach (KeyValuePair<string, ScanToPDFVariable> scanToPDFVariable in xp.VariableList)
                            {
                                if (scanToPDFVariable.Value != null && scanToPDFVariable.Value.Value != null)
                                    PromotedVariables.Write(scanToPDFVariable.Value.Name, scanToPDFVariable.Value.Value);
                            }
                        }
                    }

                    // Every captured page lands in some document, including excluded separator and
                    // blank pages; inclusion is only a flag on the page.
                    batch.Add(page);

                    if (!newDocumentAfterPage)
                        continue;
                    // In single-document mode, reaching the end of the first document stops
                    // processing and returns it.
                    if (splitInBatchMode)
                        break;
                    batch = new ScanToPDFDocument();
                    batches.Add(batch);
                }
            }

            // Promoted values are added to the host document's metadata whenever both exist, in
            // either mode.
            if (PromotedVariables != null && e.Document != null)
                e.Document.MetaData.AddRange(PromotedVariables);

            // The thumbnail call only requires the first batch.  It doesn't perform the offsets or count the included pages
            // so the following code is not necessary.
            if (splitInBatchMode)
                return batch;

            // Every captured page is reset before stamping, so no position survives from an
            // earlier pass.
            foreach (ScanToPDFPage capturedPage in e.ScanToPDFInstance.CapturedPageCollection)
                capturedPage.DocumentPagePosition = DocumentPagePositions.NotSelected;

            if (batches != null && batches.Count > 0)
            {
                for (int batchNr = 0; batchNr < batches.Count; batchNr++)
                {
                    ScanToPDFDocument currentBatch = batches[batchNr];
                    if (currentBatch != null && currentBatch.Count > 0)
                    {
                        // Loop through the nomincal pages
                        int includedPageCount = currentBatch.IncludedPageCount;
                        for (int pageNr = 0; pageNr < currentBatch.Count; pageNr++)
                        {
                            ScanToPDFPage currentpage = currentBatch[pageNr];
                            bool firstPage = pageNr == 0;
                            bool lastPage = pageNr == currentBatch.Count - 1;
                            // A document of three pages gets First, Other and Last; a one-page
                            // document gets FirstAndLastPage. These positions choose the bracket
                            // shape drawn beside each thumbnail.
                            if (firstPage && lastPage)
                                currentpage.DocumentPagePosition = DocumentPagePositions.FirstAndLastPage;
                            else if (firstPage)
                                currentpage.DocumentPagePosition = DocumentPagePositions.FirstPage;
                            else if (lastPage)
                                currentpage.DocumentPagePosition = DocumentPagePositions.LastPage;
                            else
                                currentpage.DocumentPagePosition = DocumentPagePositions.Other;

                            currentpage.DocumentIncludedPageCount = includedPageCount;
                            // Document and page numbers are 1-based, so 0 still means unnumbered,
                            // which GetVariableValue treats as no value.
                            currentpage.DocumentNumberId = batchNr + 1;
                            currentpage.PageNumberId = pageNr + 1;
                        }
                    }
                }
            }

            // In collecting mode the result is in the batches list, so nothing is returned here.
            return null;
        }

        /// <summary>
        /// True as soon as any variable named in the expression has a non-null value on the page;
        /// false when no variable list has been parsed yet.
        /// </summary>
        private bool FoundAtLeastOneValue(ScanToPDFPage page)
        {
            if (VariablesFoundInExpression != null)
            {
                foreach (string variableName in VariablesFoundInExpression)
                {
                    if (page.Variables.Read(variableName) != null)
                        return true;
                }
            }
            return false;
        }

        public bool PromoteVariables
        {
            get
            {
                // Promotion needs an active changing expression that uses more than one variable,
                // plus the PromoteVariables setting.
                return !string.IsNullOrEmpty(PlugInSettings.Expression) && (PlugInSettings.SeparatorType & SeparatorType.ChangingExpression) > 0 && VariablesFoundInExpression != null && VariablesFoundInExpression.Count > 1 && PlugInSettings.PromoteVariables;
            }
        }

        private void GetVariableValue(object sender, GetVariableValueEventArgs e)
        {
            // A value already supplied by another handler is left alone, and nothing is answered
            // outside of thumbnail painting.
            if (e.HasValue || currentlyPaintedPage == null)
                return;
            if (String.Compare(e.VariableName, STR_DocumentNumber, true) == 0)
            {
                // Document and page numbers count as present only when greater than zero; the
                // included page count is always reported, even when it is 0.
                e.HasValue = currentlyPaintedPage.DocumentNumberId > 0;
                e.Value = currentlyPaintedPage.DocumentNumberId;
            }
            else if (String.Compare(e.VariableName, STR_DocumentPageNumber, true) == 0)
            {
                e.HasValue = currentlyPaintedPage.PageNumberId > 0;
                e.Value = currentlyPaintedPage.PageNumberId;
            }
            else if (String.Compare(e.VariableName, STR_DocumentIncludedPageCount, true) == 0)
            {
                e.HasValue = true;
                e.Value = currentlyPaintedPage.DocumentIncludedPageCount;
            }
        }

        internal void RefreshVisualisation()
        {
            // Reruns the visualisation pass over the whole captured collection, as if the host had
            // raised the event.
            ActOnBatchVisualisation(this, new DocumentJobEventArgs(ScanToPDFInstance, ScanToPDFInstance.CapturedPageCollection));
        }

        private void ActOnBatchVisualisation(object sender, DocumentJobEventArgs evArgs)
        {
            // The document list is rebuilt from scratch on each pass, so painting and
            // GetContextualDocument always see the latest split.
            listOfSeparateDocuments.Clear();
            ProcessImagesToBeSaved(evArgs, listOfSeparateDocuments);
            // Repaints the thumbnails so the new positions show; the flag passed depends on
            // whether visualisation is enabled.
            ScanToPDFInstance.ScanToPDFUI.RefreshThumbnailList((PlugInSettings.BatchVisualisationEnabled ? 0x41 : 0));

            // The output path preview runs only when that option is on and at least one document
            // was found.
            if (!PlugInSettings.PreviewOutputFileName || listOfSeparateDocuments == null || listOfSeparateDocuments.Count <= 0)
                return;
            foreach (ScanToPDFDocument doc in listOfSeparateDocuments)
            {
                // One preview request per document, each starting with an empty path.
                OutputPathEventArgs args = new OutputPathEventArgs(this.ScanToPDFInstance, doc, string.Empty);
                ScanToPDFInstance.PreviewOutputPath(this, args);
            }
        }

        private void DocumentSaved(object sender, DocumentJobEventArgs e)
        {
            // I added this code that was previously in the document module but proven to be necessary when
            // and error occurs with the saving of the document.  In that case the CapturedPageCollection i snot returned to
            // it's pre-call state.
            if (PlugInSettings.BatchVisualisationEnabled && ScanToPDFInstance.CapturedPageCollection != null)
                ScanToPDFInstance.CapturedPageCollection.DecrementDocumentNumberId();
        }

        private void ThumbnailListItemPaint(object sender, ThumbnailListItemPaintEventArgs e)
        {
            if (PlugInSettings.BatchVisualisationEnabled)
            {
                Color penColor = PlugInSettings.VisualisationColor;

                // Stored before the null check; a null page makes GetVariableValue return without
                // answering.
                currentlyPaintedPage = e.ListThumbnailItem.Page;

                if (currentlyPaintedPage == null)
                    return;

                using (Pen pen = new Pen(penColor, 2f))
                {
                    // Pages excluded from the output get a dotted bracket, so their exclusion is
                    // visible in the list.
                    if (!currentlyPaintedPage.IncludeInOutputDocument)
                        pen.DashStyle = DashStyle.Dot;

                    Rectangle rectangle = e.ItemDrawEventArgs.Bounds;
                    // The bracket sits 5 pixels inside the item's left edge, with 7-pixel end
                    // ticks and 12-pixel horizontal arms.
                    int left = rectangle.Left + 5;
                    Point p1 = new Point(left, e.ItemDrawEventArgs.Bounds.Top);
                    Point p2 = new Point(left, e.ItemDrawEventArgs.Bounds.Top + 7);
                    Point p3 = new Point(left + 12, p2.Y);
                    Point p4 = new Point(left, e.ItemDrawEventArgs.Bounds.Bottom - 7);
                    Point p5 = new Point(left + 12, p4.Y);
                    Point p6 = new Point(left, e.ItemDrawEventArgs.Bounds.Bottom);
                    Point[] points = null;

                    // Shapes chain from thumbnail to thumbnail: a first page draws a top arm
                    // running down to the bottom, middle pages draw a full-height line, and a last
                    // page runs from the top to a bottom arm. Together these form one bracket per
                    // document. NotSelected draws nothing.
                    switch (currentlyPaintedPage.DocumentPagePosition)
                    {
                        case DocumentPagePositions.FirstPage:
                            points = new Point[]
                                {
                                    p3,
                                    p2,
                                    p6,
                                };
                            break;

                        case DocumentPagePositions.LastPage:
                            points = new Point[]
                                {
                                    p1,
                                    p4,
                                    p5,
                                };
                            break;

                        case DocumentPagePositions.FirstAndLastPage:
                            points = new Point[]
                                {
                                   p3,
                                   p2,
                                   p4,
                                   p5,
                                };
                            break;

                        case DocumentPagePositions.Other:
                            points = new Point[]
                                {
                                    p1,
                                    p6,
                                };
                            break;
                    }

                    if (points != null)
                    {
                        using (GraphicsPath gp = GetRoundedLine(points, 10))
                        {
                            // Smoothing is switched to anti-aliasing only for the curve and then
                            // restored, so later drawing on the same Graphics is unaffected.
                            SmoothingMode s = e.ItemDrawEventArgs.Graphics.SmoothingMode;
                            e.ItemDrawEventArgs.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            e.ItemDrawEventArgs.Graphics.DrawPath(pen, gp);
                            e.ItemDrawEventArgs.Graphics.SmoothingMode = s;
                        }
                    }

                    // Text starts 2 pixels to the right of the bracket arms and fills the rest of
                    // the item.
                    Point topCorner = new Point(left + 12 + 2, e.ItemDrawEventArgs.Bounds.Top);

                    Rectangle r = new Rectangle(topCorner, new Size(e.ItemDrawEventArgs.Bounds.Right - topCorner.X, e.ItemDrawEventArgs.Bounds.Bottom - topCorner.Y));

                    if (currentlyPaintedPage.DocumentPagePosition == DocumentPagePositions.FirstPage || currentlyPaintedPage.DocumentPagePosition == DocumentPagePositions.FirstAndLastPage)
                    {
                        if (!string.IsNullOrEmpty(PlugInSettings.DocumentHeaderExpression))
                        {
                            // The document header is evaluated against the page's document and
                            // drawn at the top of the first page.
                            DisplayHdrFtrString(false, e, GetContextualDocument(e.ListThumbnailItem.Page), PlugInSettings.DocumentHeaderExpression, r, PlugInSettings.DocumentHeaderExpressionColor, StringAlignment.Near);
                        }
                    }

                    if (currentlyPaintedPage.DocumentPagePosition == DocumentPagePositions.LastPage || currentlyPaintedPage.DocumentPagePosition == DocumentPagePositions.FirstAndLastPage)
                    {
                        if (!string.IsNullOrEmpty(PlugInSettings.DocumentFooterExpression))
                        {
                            // The document footer is drawn at the bottom of the document's last
                            // page.
                            DisplayHdrFtrString(false, e, GetContextualDocument(e.ListThumbnailItem.Page), PlugInSettings.DocumentFooterExpression, r, PlugInSettings.DocumentFooterExpressionColor, StringAlignment.Far);
                        }
                    }

                    if (currentlyPaintedPage.DocumentPagePosition != DocumentPagePositions.NotSelected)
                    {
                        if (!string.IsNullOrEmpty(PlugInSettings.PageFooterExpression))
                        {
                            // The page expression appears on every page that belongs to a
                            // document, vertically centred, and is evaluated only from that page's
                            // variables.
                            DisplayHdrFtrString(true, e, null, PlugInSettings.PageFooterExpression, r, PlugInSettings.PageExpressionColor, StringAlignment.Center);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Linear search of the last visualisation's documents; returns null when the page is in
        /// none of them.
        /// </summary>
        private ScanToPDFDocument GetContextualDocument(ScanToPDFPage scanToPDFPage)
        {
            if (listOfSeparateDocuments != null && listOfSeparateDocuments.Count > 0)
            {
                foreach (ScanToPDFDocument batch in listOfSeparateDocuments)
                {
                    if (batch.Contains(scanToPDFPage))
                        return batch;
                }
            }
            return null;
        }

        private void DisplayHdrFtrString(bool pageContextual, ThumbnailListItemPaintEventArgs e, ScanToPDFDocument contextualDocument, string expression, Rectangle rect, Color color, StringAlignment align)
        {
            Vallator.Parsers.ExpressionParser expParser = null;
            // Page-contextual expressions see only the page's variables; the others use the host's
            // default sources plus the contextual document.
            if (pageContextual)
            {
                expParser = e.ScanToPDFInstance.GetExpressionParser(expression, new List<IScanToPDFValueCollection>() { e.ListThumbnailItem.Page.Variables });
            }
            else
            {
                expParser = e.ScanToPDFInstance.GetExpressionParser(expression);
            }
            if (expParser != null)
            {
                expParser.ContextualDocument = contextualDocument;
                expParser.UsePageContextOnly = pageContextual;
                // Null variable values become empty text, so a missing value does not make the
                // whole expression fail.
                expParser.DefaultNullValuesToEmpty = true;

                string overrideStatus;
                bool result = expParser.TryParseExpression(out overrideStatus);
                if (result && !string.IsNullOrEmpty(overrideStatus))
                {
                    // The two-character sequence backslash-n in the result becomes a real line
                    // break.
                    overrideStatus = overrideStatus.Replace(@"\n", "\n");
                    using (SolidBrush br = new SolidBrush(color))
                    {
                        using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
                        {
                            format.Alignment = StringAlignment.Near;
                            // Text is always left-aligned horizontally; the align argument sets
                            // only the vertical placement.
                            format.LineAlignment = align;
                            e.ItemDrawEventArgs.Graphics.DrawString(overrideStatus, e.ItemDrawEventArgs.Font, br, rect, format);
                        }
                    }
                }
            }
        }

        /// <param name="cornerRadius">A default of 10 is a good choice</param>
        private GraphicsPath GetRoundedLine(Point[] points, int cornerRadius)
        {
            // Builds a polyline with rounded corners. Each segment is shortened by the radius at
            // every inner corner, and a Bezier joins the shortened ends. For p3, p2, p6 with
            // radius 10, the path is a line from (left+12, top+7) to (left+10, top+7), then a
            // curve through handles (left+5, top+7) and (left, top+12) to (left, top+17), then a
            // line down to the bottom. The outer ends of the path are never shortened.
            GraphicsPath path = new GraphicsPath();
            Point oldEndOfPreviousLine = Point.Empty;
            for (int i = 1; i < points.Length; i++)
            {
                Point start = points[i - 1];
                Point end = points[i];

                if (i > 1)
                {
                    Point originalStart = start;
                    // Pulls this segment's start back from the corner by the radius, mirroring how
                    // the previous segment's end was shortened.
                    LengthenLine(end, ref start, -cornerRadius);

                    Point startHandleEndPoint = originalStart;

                    Point startHandleStartPoint = originalStart;

                    // The Bezier handles sit half a radius from the corner along each segment,
                    // which keeps the curve tangent to both lines.
                    LengthenLine(oldEndOfPreviousLine, ref startHandleEndPoint, -cornerRadius / 2);
                    LengthenLine(start, ref startHandleStartPoint, -cornerRadius / 2);
                    path.AddBezier(oldEndOfPreviousLine, startHandleEndPoint, startHandleStartPoint, start);
                }
                // Only segments followed by another have their end shortened, so the final point
                // is reached exactly.
                if (i + 1 < points.Length)
                    LengthenLine(start, ref end, -cornerRadius);

                path.AddLine(start, end);
                oldEndOfPreviousLine = end;
            }
            return path;
        }

        /// <summary>
        /// Moves endPoint along the line from startPoint by pixelCount pixels; a negative count
        /// shortens the line. Equal points have no direction and are left unchanged.
        /// </summary>
        private void LengthenLine(Point startPoint, ref Point endPoint, int pixelCount)
        {
            if (startPoint.Equals(endPoint))
                return;

            double xDiff = endPoint.X - startPoint.X;
            double yDiff = endPoint.Y - startPoint.Y;

            // Vertical and horizontal lines are adjusted exactly on one axis, with no rounding.
            if (xDiff == 0)
            {
                if (endPoint.Y < startPoint.Y)
                    endPoint.Y -= pixelCount;
                else
                    endPoint.Y += pixelCount;
                return;
            }
            else if (yDiff == 0)
            {
                if (endPoint.X < startPoint.X)
                    endPoint.X -= pixelCount;
                else
                    endPoint.X += pixelCount;
                return;
            }

            double length = Math.Sqrt(xDiff * xDiff + yDiff * yDiff);
            // Scales the vector to the new length. From (0,0) to (30,40), length 50 and a count of
            // -10 give a factor of 0.8 and a new end at (24,32); diagonal results are rounded to
            // whole pixels.
            double factor = (length + pixelCount) / length;
            xDiff *= factor;
            yDiff *= factor;

            endPoint.X = startPoint.X + Convert.ToInt32(xDiff);
            endPoint.Y = startPoint.Y + Convert.ToInt32(yDiff);
        }

    }
}
