/*
 * Runs barcode recognition on captured pages as a host plug-in and makes the results available to
 * the host's expression language. Load subscribes handlers to host events and registers the
 * GetBarcode function, the %Barcode% variable and one variable per named group of the capture
 * pattern. Unload removes the same handlers and disposes the engine. Bitmap and file capture both
 * reach ProcessBitmap, which sets currentPage for the length of PerformBCRecognition. That method
 * stores the barcodes on the page and, for each one, sets currentBarcodeToken, applies the capture
 * pattern and runs the action script, so lookups made from those scripts resolve to the page and
 * barcode being processed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Vallator.Gui.OptionsDialog;
using ScanToPDF.Core;
using static ScanToPDF.ScanToPDFModule;
using Vallator.Core;
using Vallator.Parsers;

namespace ScanToPDF.Plugin.BarcodeRecognition
{
	public class PlugInMain : ScanToPDFPlugInWithSettingsBase<BarcodeRecognitionSettings,BarcodeRecognitionSettingsPage, PlugInMain>, IScanToPDFPlugInLicence, IScanToPDFPlugInSettings
    {
        private IBarcodeRecognitionEngine barcodeEngine;
        public static readonly String STR_Barcode = "%Barcode%";
        public static readonly String STR_GetBarcode = "GetBarcode";
        /// <summary>
        /// Set only while ProcessBitmap runs recognition and cleared afterwards, so lookups outside
        /// a capture fall through to the page or document carried by the event arguments.
        /// </summary>
        private ScanToPDF.ScanToPDFPage currentPage;
        /// <summary>
        /// Holds the barcode whose capture pattern and action script are being evaluated; null at
        /// any other time.
        /// </summary>
        private IBarcodeToken currentBarcodeToken;
        internal bool CanDo2DBarcode
        {
            get
            {
                // 2D support depends only on whether another plug-in is registered under the
                // "barcode2D" key.
                return this.ScanToPDFInstance.PlugInCollection.ContainsKey("barcode2D");
            }
        }
        public bool IsLicenced
        {
            get
            {
                // The plug-in counts as licensed through its own module licence or, failing that,
                // through the 2D recognition module licence.
                return base.IsLicenced || ((ScanToPDFInstance != null) && (ScanToPDFInstance.IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID.BarCodeRecognition2D)));
            }
        }
        public bool ProcessBCOnlyFile { get; private set; }
        public PlugInMain() : base(Assembly.GetExecutingAssembly(), "BarcodeRecognition", "Barcode recognition", ScanToPDFModule.ScanToPDFModuleID.BarCodeRecognition, true)
        { 
        }
        public override void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs)
        {
            base.Load(sender, plugInLoadEventArgs);
            // When this is true, ProcessBitmap only recognizes barcodes for the
            // FileCapturedFileBegin trigger.
            ProcessBCOnlyFile = Convert.ToBoolean(plugInLoadEventArgs.ScanToPDFInstance.CommandLineArguments["BCOnFile"]);
            // Settings are created and loaded before the regex variables are registered below,
            // because those names come from the loaded capture pattern.
            PlugInSettings = new BarcodeRecognitionSettings(this);
            LoadPlugInSettings();
            ReloadDocumentProfile();
            plugInLoadEventArgs.ScanToPDFInstance.plugInParametersManagement += this.ParametersManagement;
            plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers += LoadLanguageResourceManagers;
            plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources += LoadLanguageDependentResources;
            plugInLoadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged += DocumentProfileChanged;
            plugInLoadEventArgs.ScanToPDFInstance.plugInBitmapCapture += ProcessBitmap;
            // File capture goes to the same handler as bitmap capture; the page flag checked in
            // ProcessBitmap keeps a page from being recognized twice.
            plugInLoadEventArgs.ScanToPDFInstance.plugInFileCapture += ProcessBitmap;
            plugInLoadEventArgs.ScanToPDFInstance.plugInEvaluateFunction += this.EvaluateFunction;
            plugInLoadEventArgs.ScanToPDFInstance.plugInGetVariableValue += this.GetVariableValue;
            this.barcodeEngine = new Vallator.ToolKit.BarcodeEngine(this);
            plugInLoadEventArgs.ScanToPDFInstance.FunctionDefinitions.Add(PlugInMain.STR_GetBarcode, new FunctionDefinition(PlugInMain.STR_GetBarcode, 0, 0));
            plugInLoadEventArgs.ScanToPDFInstance.VariableDefinitions.Add(PlugInMain.STR_Barcode, new VariableDefinition(PlugInMain.STR_Barcode));
            if ((this.PlugInSettings != null) && (PlugInSettings.CaptureRegex != null))
            {
                // One variable is registered per named group, for example a pattern with groups
                // "order" and "client" adds two variables.
                foreach (String s in this.PlugInSettings.CaptureRegex.VariableNameList)
                {
                    plugInLoadEventArgs.ScanToPDFInstance.VariableDefinitions.Add(s, new VariableDefinition(s));
                }
            }
        }
        public override void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs)
        {
            base.Unload(sender, plugInUnloadEventArgs);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInParametersManagement -= this.ParametersManagement;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers -= LoadLanguageResourceManagers;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources -= LoadLanguageDependentResources;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged -= DocumentProfileChanged;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInBitmapCapture -= ProcessBitmap;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInFileCapture -= ProcessBitmap;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInEvaluateFunction -= this.EvaluateFunction;
            plugInUnloadEventArgs.ScanToPDFInstance.plugInGetVariableValue -= this.GetVariableValue;
            // The engine is disposed after the handlers are removed, so no capture event can reach
            // it afterwards.
            if (this.barcodeEngine != null) 
                this.barcodeEngine.Dispose();
        }
        void GetVariableValue(object sender, GetVariableValueEventArgs e)
        {
            // Answers only if no other handler has supplied a value yet; the name is compared
            // ignoring case, so "%barcode%" matches too.
            if ((!e.HasValue) && (String.Compare(e.VariableName, PlugInMain.STR_Barcode, true) == 0))
            {
                // Lookup order is the barcode being processed, then the page being processed, then
                // the first barcode of the event's document.
                if (this.currentBarcodeToken != null)
                {
                    e.HasValue = true;
                    e.Value = this.currentBarcodeToken.Text;
                }
                else if (this.currentPage != null)
                {
                    // On a page without barcodes, HasValue is false so the lookup counts as
                    // unanswered, even though Value is still assigned.
                    e.HasValue = this.currentPage.BarcodeList.Count > 0;
                    e.Value = this.currentPage.GetFirstAvailableBarcode();
                }
                else if (e.Document != null)
                {
                    if (e.Document.HasBarcode)
                    {
                        e.HasValue = e.Document.HasBarcode;
                        e.Value = e.Document.GetFirstAvailableBarcode();
                    }
                }
            }
        }
        void EvaluateFunction(object sender, EvaluateFunctionEventArgs e)
        {
            if (String.Compare(e.FunctionName, PlugInMain.STR_GetBarcode, true) == 0)
            {
                // Lookup order is the page being recognized, then the event's current page, then
                // the event's document; the page fields are consulted only while their branch
                // applies.
                if (this.currentPage != null)
                {
                    e.HasValue = this.currentPage.BarcodeList.Count > 0;
                    e.Value = this.currentPage.GetFirstAvailableBarcodeToken();
                }
                else if (e.CurrentPage != null)
                {
                    e.HasValue = e.CurrentPage.BarcodeList.Count > 0;
                    e.Value = e.CurrentPage.GetFirstAvailableBarcode();
                }
                else if (e.Document != null)
                {
                    if (e.Document.HasBarcode)
                    {
                        e.HasValue = e.Document.HasBarcode;
                        e.Value = e.Document.GetFirstAvailableBarcodeToken();
                    }
                }
            }
        }
        void ProcessBitmap(object sender, ImageEventArgs e)
        {
            // The flag is set at the start of PerformBCRecognition, so a page already tried, even
            // one that failed, is skipped here.
            if (e.Page.BarcodeRecognitionHasBeenPerformed)
            {
                Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] Recognition has already been performed (skip)"));
                return;
            }
            bool recognitionEnabled = base.PlugInSettings.Enabled;
            // With BCOnFile set, every other trigger, bitmap capture included, is turned off for
            // this call only; the settings stay unchanged.
            if ((this.ProcessBCOnlyFile) && (e.EventTriggerId != EventTriggerId.FileCapturedFileBegin))
            {
                recognitionEnabled = false;
            }
            if (recognitionEnabled)
            {
                this.currentPage = e.Page;
                PerformBCRecognition(e);
            }
            else
            {
                Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] !RecognitionEnabled (skip)"));
            }
            // Cleared on every path, including the disabled one, so later variable lookups no
            // longer see this page.
            this.currentPage = null;
        }
        private void PerformBCRecognition(ImageEventArgs e)
        {
            // Set before the engine check, so a page is not retried even when the engine is
            // missing or throws.
            e.Page.BarcodeRecognitionHasBeenPerformed = true; // Do it once only
            Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] ProcessBitmap -> PerformBarcodeRecognition"));
            if ((this.barcodeEngine != null) && (barcodeEngine.IsEngineAvailable()))
            {
                int returnValue = 0;
                List<IBarcodeToken> barcodesList = null;
                try
                {
                    returnValue = this.barcodeEngine.DoRecognizeBarCodes(e.Page, base.PlugInSettings, out barcodesList);
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceError, "[BarcodeRecognition] Error performing barcode recognition " + exc.Message);
                    // A non-zero value sends an engine exception down the same error branch as an
                    // engine error code.
                    returnValue = 1;
                }
                // Both a zero return code and a non-null list are needed; an empty list still
                // counts as success and just skips the loop.
                if ((returnValue == 0) && (barcodesList != null))
                {
                    Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] {0} barcode returned", barcodesList.Count));
                    // All tokens are added to the page before the loop, so scripts run for the
                    // first barcode already see the full barcode list.
                    e.Page.AddBarcodeTokens(barcodesList);
                    foreach (IBarcodeToken token in barcodesList)
                    {
                        Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] bc={0} at pos={1}", token.Text, token.Coordinates));
                        // Makes %Barcode% resolve to this barcode's text while the capture pattern
                        // and action script run for it.
                        this.currentBarcodeToken = token;
                        // Apply the regex capture if any...
                        if (base.PlugInSettings.CaptureRegex != null)
                        {
                            if (base.PlugInSettings.CaptureRegex.HasRegex)
                            {
                                Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] Applying regex capture: {0}", base.PlugInSettings.RegexCaptureScript));
                                if (base.PlugInSettings.CaptureRegex.Match(token.Text))
                                {
                                    Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] regex match"));
                                    // Only a match adds variables; values added for earlier
                                    // barcodes stay on the page, and a barcode that does not match
                                    // adds nothing.
                                    e.Page.Variables.AddRange(base.PlugInSettings.CaptureRegex);
                                }
                                else
                                {
                                    Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] regex no match"));
                                }
                            }
                        }
                        // Apply the action script if any...
                        if (!String.IsNullOrEmpty(base.PlugInSettings.ActionScript))
                        {
                            Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[BarcodeRecognition] Evaluating action script for {0}", token.Text));
                            String script = base.PlugInSettings.ActionScript;
                            // The host can return no parser, so the script is skipped when none
                            // comes back.
                            Vallator.Parsers.ExpressionParser eParser = e.ScanToPDFInstance.GetExpressionParser(script);
                            if (eParser != null)
                            {
                                // The action script is evaluated once for each barcode, and its
                                // result is discarded. Parsing it as a script ignores format chars.
                                eParser.TryParseScript();
                            }
                        }
                    }
                    // Cleared after the last barcode, so later %Barcode% lookups fall back to the
                    // page or the document.
                    this.currentBarcodeToken = null;
                }
                else
                {
                    Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[BarcodeRecognition] Error performing barcode recognition OICErr={0}", returnValue));
                }
            }
            else
            {
                Trace.WriteLineIf(base.ScanToPDFInstance.TraceSwitch.TraceError, "[BarcodeRecognition] engine is missing");
            }
        }
        public PropertyPage[] PropertyPages
        {
            get
            {
                // The settings page is built lazily, only when the base class reports no valid
                // one, and is then reused.
                if (!base.SettingsPageValid)
                {
                    base.PropertyPage = new BarcodeRecognitionSettingsPage(this);
                }

                return new PropertyPage[] {base.PropertyPage};
            }
        }
	}
}
