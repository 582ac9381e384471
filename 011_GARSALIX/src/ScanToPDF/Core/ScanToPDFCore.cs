/*
 * Connects command-line switches, the expression parser, plug-in events, XML application-data
 * files and tracing in the central ScanToPDFCore object. Switch-driven properties read
 * CommandLineArguments on every access, and some of them also fall back on CoreSettings. Variable
 * lookups and external functions first try documents, pages and barcodes, then pass an event to
 * the plug-ins through TriggerPlugInEvent. The typed GetApplicationData and SaveApplicationData
 * overloads all go through one private reader and one writer, which load the XML file and address
 * a node by an XPath-like path. Trace output from instances and static callers all goes to one
 * static writer with a shared TraceSwitch.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Xml;
using System.Threading;


using Vallator;
using System.Management;
using Vallator.Twain.EZTwain;
using Vallator.Parsers;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
{
    using ExpressionParser = Vallator.Parsers.ExpressionParser;
    public partial class ScanToPDFCore : ScanToPDF.Plugin.IScanToPDF, Vallator.ITracer, IInternalNamed, System.IDisposable, IResourcer, IResourceSupplier
    {
        #region Switches

        /// <summary>
        /// Re-applies the command line to the core and the UI, then optionally starts the automatic
        /// action. With triggerAutomaticAction false, as ParameterManagement passes, only the
        /// settings and UI refresh run, and no command is queued.
        /// </summary>
        public void ReloadCommandLinesValues(bool triggerAutomaticAction)
        {
            // DealWithSwitches must run before the UI reads the arguments, so the UI sees the
            // switch values the core has already applied.
            DealWithSwitches();
            // to call after DealWithSwitches
            ScanToPDFUI.ProcessCommandLineArguments(CommandLineArguments);

            // Picture settings and button images are broadcast before the toolstrip text is
            // reloaded, so the toolstrip ends up with both its images and its localised labels.
            BroadcastUICommand(ScanToPDF.Plugin.UICommand.SetPictureDisplaySettings);
            BroadcastUICommand(ScanToPDF.Plugin.UICommand.SetButtonImages);
            ScanToPDFUI.LoadUIElementText(Localiser, ScanToPDF.Plugin.UIElement.ToolStrip);

            var paths = CommandLineArguments.PathArguments;
            // Plug-ins are told the command line changed before any command is queued.
            if (triggerAutomaticAction)
            {
                TriggerPlugInMessage("UpdateCommandLine", "");
                // Path arguments take priority: when any exist, import is queued and the autoscan
                // branch is not considered.
                if ((paths != null && paths.Count > 0))
                {
                    QueueCommand(ScanToPDF.Plugin.ScanToPDFCommand.ImportSendToFiles);
                }
                else
                {
                    // The autoscan check here only tests that the switch is present, unlike the
                    // AutoScan property, which converts its value. Capture is queued only when the
                    // "cmd" switch was not handled and the core is idle.
                    if (!DealWithSwitch("cmd") && CommandLineArguments["autoscan"] != null && IsIdle)
                    {
                        QueueCommand(ScanToPDF.Plugin.ScanToPDFCommand.ScannerCapture);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the queued command corresponding to command line argument
        /// </summary>
        /// <param name="command"></param>
        public void QueueCommandLineCommand(string command)
        {
            // Starts as None, so if no branch below sets a command, None is what gets queued.
            ScanToPDF.Plugin.ScanToPDFCommand cmd = ScanToPDF.Plugin.ScanToPDFCommand.None;
            // The keyword is matched case-insensitively, so "SaveSelected" and "saveselected" both
            // take this branch.
            if (command.ToLower() == "saveselected")
            {
                // A page selection in the UI wins: only the selected images are saved.
                if (ScanToPDFUI.HasSelectedPages)
                {
                    cmd = ScanToPDF.Plugin.ScanToPDFCommand.SaveSelectedImages;
                }
                else
                {
                    // With no batch-separation plug-in subscribed, the whole capture is saved as
                    // one document.
                    if (plugInBatchSeparation == null)
                    {
                        cmd = ScanToPDF.Plugin.ScanToPDFCommand.Save;
                    }
                    else
                    {
                        // With batch separation present but no visualisation plug-in, cmd stays
                        // None. When the plug-in is present, it is asked how the captured pages
                        // split into output documents.
                        if (plugInDocumentVisualisation != null)
                        {
                            var ev = new ScanToPDF.Plugin.DocumentBatchEventArgs(this, CapturedPageCollection);
                            TriggerPlugInEvent<ScanToPDF.Plugin.DocumentBatchEventArgs>("plugInDocumentVisualisation", plugInDocumentVisualisation, null, ev, ScanToPDF.Plugin.EventTriggerId.SaveSelectedImages, null);
                            // A null result or exactly one output document means a plain Save. Two
                            // or more documents leave cmd as None, so no save is queued here.
                            if (ev.OutputDocuments == null || ev.OutputDocuments.Count == 1)
                                cmd = ScanToPDF.Plugin.ScanToPDFCommand.Save;
                            else
                                cmd = ScanToPDF.Plugin.ScanToPDFCommand.None;
                        }
                    }
                }
            }
            else
            {
                // Enum.TryParse is case-sensitive here and sets cmd to the enum's zero value when
                // the name is unknown, and its boolean result is ignored.
                Enum.TryParse<ScanToPDF.Plugin.ScanToPDFCommand>(command, out cmd);
            }

            // Every path reaches QueueCommand, including the None outcomes above.
            QueueCommand(cmd);
        }

        #region Special private properties

        /// <summary>
        /// Settings count as global whenever the switch is present, whatever its value.
        /// </summary>
        public bool UseGlobalSettings { get { return CommandLineArguments["globalsettings"] != null; } }
        public string GlobalSettingsPath
        {
            get
            {
                string path = CommandLineArguments["globalsettings"];
                // A value equal to "True" (an ordinal, case-sensitive comparison) is replaced with
                // the all-users preferences path; any other value is used as the path itself.
                if (path == true.ToString())
                    path = AllUsersPreferencesFilePath;
                return path;
            }
        }
        /// <summary>
        /// These Convert.ToBoolean(string) reads give false for a missing switch (null), accept
        /// "true"/"false" in any case, and throw FormatException for other text.
        /// </summary>
        public bool TwainDisabledBySwitch { get { return Convert.ToBoolean(CommandLineArguments["notwain"]); } }
        public bool IgnoreTwainCaptureSourceErrors { get { return Convert.ToBoolean(CommandLineArguments["ignoretwainerrors"]); } }


        public bool WiaDisabledBySwitch { get { return Convert.ToBoolean(CommandLineArguments["nowia"]); } }
        public bool IsWiaAvailable
        {
            get
            {
                // WIA counts as available only when all four conditions hold: not disabled by
                // switch, the enabled flag, the availability flag, and the manager's own check.
                return (!WiaDisabledBySwitch && this._WiaEnabled && this._IsWiaAvailable && Vallator.Wia.WIAManager.IsAvailable);
            }
            // The setter writes the enabled flag, not the availability flag read above.
            private set { _WiaEnabled = value; }
        }

        /// <summary>
        /// Settings can be changed unless the "locked" switch converts to true.
        /// </summary>
        public bool SettingsUpdatable { get { return !Convert.ToBoolean(CommandLineArguments["locked"]); } }

        /// <summary>
        /// Unattended mode implies AutoStart even without the "autostart" switch.
        /// </summary>
        public bool AutoStart { get { return this.Unattended || Convert.ToBoolean(CommandLineArguments["autostart"]); } }
        public bool AutoScan { get { return Convert.ToBoolean(CommandLineArguments["autoscan"]); } }
        public bool AutoImport { get { return Convert.ToBoolean(CommandLineArguments["autoimport"]); } }
        bool DisconnectTwainUI { get { return Convert.ToBoolean(CommandLineArguments["disconnecttwainui"]); } }
        /// <summary>
        /// Either the switch or the saved capture preference is enough to minimise during capture.
        /// </summary>
        bool MinimizeDuringCapture { get { return Convert.ToBoolean(CommandLineArguments["minimizeduringcapture"]) || CoreSettings.CapturePreferences.MinimizeDuringCapture; } }

        /// <summary>
        /// // for testing purpose
        /// </summary>
        bool ThrowPluginException { get { return Convert.ToBoolean(CommandLineArguments["throwpluginex"]); } }
        internal bool ReverseMonochromePalette { get { return Convert.ToBoolean(CommandLineArguments["reversemonopal"]); } }

        /// <summary>
        /// Returns the "pdfpath" switch value, or an empty string when it is absent; a failure
        /// while reading it also gives an empty string because the exception is swallowed.
        /// </summary>
        string CommandLinePDFPath
        {
            get
            {
                string commandLinePDFPath = string.Empty;
                try
                {
                    commandLinePDFPath = CommandLineArguments["pdfpath"];
                    if (commandLinePDFPath == null)
                        commandLinePDFPath = string.Empty;
                    if (commandLinePDFPath != string.Empty)
                    {
                        // Traced only when a non-empty path was given and info-level tracing is
                        // on.
                        if (this.TraceSwitch.TraceInfo)
                            WriteLine(string.Format("Commandline PDF File path={0}", commandLinePDFPath));
                    }
                }
                catch { }
                return commandLinePDFPath;
            }
        }



        #endregion


        #region Parameters

        public CaptureSettings CaptureProperties { get { return _CaptureProperties; } }

        /// <summary>
        /// Define wether plugins will do their actions programmatically
        /// (It's up to the plugin to determine what to do depending on this value)
        /// For instance a plugin should not display any UI if it's set to true.
        /// </summary>
        public bool Unattended { get { return IsService || Convert.ToBoolean(CommandLineArguments["unattended"]); } }

        /// <summary>
        /// Unattended also makes the core silent.
        /// </summary>
        public bool Silent { get { return Convert.ToBoolean(CommandLineArguments["silent"]) || Unattended; } }

        public bool AutomaticSave
        {
            get
            {
                // In scan-to-email mode only the ScanAndSend flag decides; the switches and fixed
                // save options below are not consulted.
                if (IsScanToEmail)
                    return _CaptureProperties.ScanAndSend;

                // Otherwise any one of four sources turns automatic saving on: unattended mode,
                // the "autosave" switch, the fixed saved options, or ScanAndSend.
                return Unattended || Convert.ToBoolean(CommandLineArguments["autosave"]) ||
                        CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave ||
                        _CaptureProperties.ScanAndSend;
            }
        }

        public bool ComputeBlankPages { get; set; }
        /// <summary>
        /// Removing blank pages requires detecting them, so the internal flag is true when either
        /// removal or explicit computation is requested.
        /// </summary>
        internal bool _ComputeBlankPages { get { return RemoveBlankPages || ComputeBlankPages; } }

        public bool RemoveBlankPages 
        { 
            get { return CoreSettings.CapturePreferences.FixedSavedOptions.RemoveBlankPages; } 
        }

        public ScanToPDF.Plugin.NoiseMode BlankPagesNoiseMode
        {
            get { return CoreSettings.CapturePreferences.FixedSavedOptions.BlankPagesNoiseMode; }
        }

        public ScanToPDF.Plugin.MarginMode BlankPagesMarginMode
        {
            get { return CoreSettings.CapturePreferences.FixedSavedOptions.BlankPagesMarginMode; }
        }

        /// <summary>
        /// A constant false; nothing in the shown code ever makes it true.
        /// </summary>
        public bool ShouldComputeStandardDeviationUsingDosadi
        {
            get { return false; }
        }


        /// <summary>
        /// True when TWAIN is off (by switch or unavailable) and WIA is unavailable too. If the
        /// switch is set, short-circuiting skips the IsTwainAvailable read and the TWAIN
        /// initialisation that comes with it.
        /// </summary>
        public bool HardwareCaptureDevicesNotAvailable { get { return (TwainDisabledBySwitch || !IsTwainAvailable) && !IsWiaAvailable; } }
        /// <summary>
        /// Define wether ScanToPDF scans or import file when scan from device is required
        /// </summary>
        public bool DefaultScanIsDevice
        {
            get
            {
                if (HardwareCaptureDevicesNotAvailable)
                    return false;

                // Starts from the user's default capture action: either import action means the
                // default is not a device.
                bool defaultScanIsDevice =
                    (CoreSettings.UserSettings.captureActionDefault != ScanToPDF.Plugin.ScanToPDFCommand.ImportFromFolder) &&
                    (CoreSettings.UserSettings.captureActionDefault != ScanToPDF.Plugin.ScanToPDFCommand.ImportSingleFile);
                // The "defaultscan" switch can only turn a device default off. For example,
                // "Device" lowercases to "device" and keeps the setting, while "file" forces
                // false; no value forces it to true.
                object defaultScanningDeviceSourceStr = CommandLineArguments["defaultscan"] ;
                if (defaultScanningDeviceSourceStr != null)
                    if (Convert.ToString(defaultScanningDeviceSourceStr).ToLower() != "device")
                        defaultScanIsDevice = false;

                return defaultScanIsDevice;
            }
        }

        /// <summary>
        /// Initialises the native TWAIN layer and the TWAIN manager, and returns whether the
        /// manager reports TWAIN as available. Any exception during initialisation is swallowed,
        /// giving false with the out flag false.
        /// </summary>
        private bool isTwainAvailable(out bool isEZTwainAvailable)
        {
            bool twainAvailable = false;
            isEZTwainAvailable = false;
            try
            {
                // The second argument is the negation of TWAINBlindness.
                Vallator.Twain.EZTwain.NativeMethods.Initialize(StaticApplicationFolder, !TWAINBlindness);
                Vallator.Capture.TWAINManager.Initialise(this);
                twainAvailable = Vallator.Capture.TWAINManager.IsAvailable;
                // The out flag is set only after both initialisation calls return without
                // throwing, whatever availability the manager reported.
                isEZTwainAvailable = true;
            }
            catch
            {
                isEZTwainAvailable = false;
            }
            return twainAvailable;
        }
        /// <summary>
        /// Each read runs the full initialisation in isTwainAvailable again, unless
        /// _IsTwainAvailable is already false, in which case &amp;&amp; skips the call.
        /// </summary>
        public bool IsTwainAvailable
        {
            get
            {
                bool isEZTwainAvailable;
                return _IsTwainAvailable && isTwainAvailable(out isEZTwainAvailable);
            }
        }

        #endregion

        #endregion


        #region ScanToPDF methods

        #region Parameters
        /// <summary>
        /// Builds a parser bound to this core with no local variable collections.
        /// </summary>
        public ExpressionParser GetExpressionParser(string expression)
        {
            return new ExpressionParser(this, expression);
        }

        public ExpressionParser GetExpressionParser(string expression, IScanToPDFValueCollection vals)
        {
            // A single collection is wrapped in a new one-element list, so the parser always
            // receives a list.
            return new ExpressionParser(this, expression) { LocalVarCollectionList = new List<IScanToPDFValueCollection> { vals } };
        }

        public ExpressionParser GetExpressionParser(string expression, List<IScanToPDFValueCollection> valCollection)
        {
            return new ExpressionParser(this, expression) { LocalVarCollectionList = valCollection };
        }

        /// <summary>
        /// Evaluate expression
        /// </summary>
        /// <param name="expression">expression to evaluate</param>
        /// <param name="formattedString">End result of expression evaluation</param>
        /// <returns>True if parsing has succeeded</returns>
        public bool ExpandVariableExpression(string expression, out object formattedString)
        {
            // Set parser
            ExpressionParser exParser = new ExpressionParser(this, expression);

            // The object overload uses TryParseValue, which returns the evaluated value as an
            // object; the string overload below uses TryParseExpression.
            return exParser.TryParseValue(out formattedString);
        }

        /// <summary>
        /// Evaluate expression
        /// </summary>
        /// <param name="expression">expression to evaluate</param>
        /// <param name="formattedString">End result of expression evaluation</param>
        /// <returns>True if parsing has succeeded</returns>
        public bool ExpandVariableExpression(string expression, out string formattedString)
        {
            // Set parser
            ExpressionParser exParser = new ExpressionParser(this, expression);

            return exParser.TryParseExpression(out formattedString);
        }


        /// <summary>
        /// GetVarFromAssignmentExpression
        /// </summary>
        /// <param name="textToParse">textToParse in the form of {variable}={expression}  for instance date=date(yyyyMMdd):year</param>
        /// <param name="variable">variable that's been parsed out of the expression</param>
        /// <returns>true if it's an aviable variable in the list</returns>
        public bool GetVarFromAssignmentExpression(string textToParse, out ScanToPDFVariable variable)
        {
            variable = null;
            Tuple<string, object> result;
            // The text is parsed as an assignment, e.g. "date=date(yyyyMMdd):year". On success
            // Item1 holds the variable name and Item2 the evaluated value.
            if (this.GetExpressionParser(textToParse).TryParseAssignment(out result))
            {
                variable = new ScanToPDFVariable(result.Item1, result.Item2);
                return true;
            }
            return false;
        }

        /// <summary>
        /// GetVar
        /// </summary>
        /// <param name="document"></param>
        /// <param name="varName"></param>
        /// <returns></returns>
        public object GetVariableValueFromDocument(ScanToPDFDocument document, string varName)
        {
            // The document's own lookup is tried first. A null document skips it and goes straight
            // to the plug-ins.
            object val = document != null ? document.GetVariableValue(varName, true, true, false, int.MaxValue) : null;
            // Then the plug-ins, asked for the document as for a page (MainFrame.GetVariableValueFromDocument).
            GetVariableValueEventArgs ev = new GetVariableValueEventArgs(this, document, varName);
            // The event object is always built, but the plug-ins are asked only when the document
            // gave null. Their value is used only if the trigger returned true and a plug-in set
            // HasValue.
            if (val == null && this.TriggerPlugInEvent<GetVariableValueEventArgs>("plugInGetVariableValue", plugInGetVariableValue, null, ev, ScanToPDF.Plugin.EventTriggerId.GetVariableValue, null) && ev.HasValue)
                val = ev.Value;
            return val;
        }

        /// <summary>
        /// ReadVariableValueOnPage
        /// </summary>
        /// <param name="page"></param>
        /// <param name="varName"></param>
        /// <returns></returns>
        public object GetVariableValueFromPage(ScanToPDFPage page, string varName)
        {
            // Looks in three places in order: the page's own values, then each barcode on the
            // page, then the plug-ins. The first non-null value wins.
            object val = null;
            if (page != null)
                val = page.Read(varName);

            if (val == null)
                if (page != null && page.BarcodeList != null)
                    if (page.BarcodeList.Count > 0)
                        foreach (ScanToPDF.Plugin.IBarcodeToken barcode in page.BarcodeList)
                        {
                            // Barcodes are searched in list order, and the first barcode that
                            // yields a value stops the search.
                            val = barcode.Read(varName);
                            if (val != null)
                                break;
                        }


            // The plug-in event is raised even when page is null, so plug-ins can still answer for
            // a missing page.
            if (val == null)
            {
                GetVariableValueEventArgs ev = new GetVariableValueEventArgs(this, page, varName);
                if (this.TriggerPlugInEvent<GetVariableValueEventArgs>("plugInGetVariableValue", plugInGetVariableValue, null, ev, ScanToPDF.Plugin.EventTriggerId.GetVariableValue, null))
                    if (ev.HasValue)
                        val = ev.Value;
            }
            return val;
        }

        #endregion

        #region .NET
        public ScanToPDFDocument CreateEmptyDocument()
        {
            return new ScanToPDFDocument(this);
        }

        /// <summary>
        /// Hands an unknown function to the plug-ins. It returns null when the trigger returns
        /// false or no plug-in set a value, so null is also what a caller sees for an unresolved
        /// function.
        /// </summary>
        public object EvaluateExternalFunction(string functionName, ParameterList funcParameters, ScanToPDFDocument document, ScanToPDFPage page)
        {
            EvaluateFunctionEventArgs ev = new EvaluateFunctionEventArgs(this, document, page, functionName, funcParameters);
            if (this.TriggerPlugInEvent<EvaluateFunctionEventArgs>("plugInEvaluateFunction", plugInEvaluateFunction, null, ev, ScanToPDF.Plugin.EventTriggerId.EvaluateFunction, null))
                if (ev.HasValue)
                    return ev.Value;
            return null;
        }

        /// <summary>
        /// Same as the overload above, with the parameters given as a plain object list.
        /// </summary>
        public object EvaluateExternalFunction(string functionName, List<object> funcParameters, ScanToPDFDocument document, ScanToPDFPage page)
        {
            EvaluateFunctionEventArgs ev = new EvaluateFunctionEventArgs(this, document, page, functionName, funcParameters);
            if (this.TriggerPlugInEvent<EvaluateFunctionEventArgs>("plugInEvaluateFunction", plugInEvaluateFunction, null, ev, ScanToPDF.Plugin.EventTriggerId.EvaluateFunction, null))
                if (ev.HasValue)
                    return ev.Value;
            return null;
        }


        public object RunDynamicCode(string dynamicCodeScript)
        {
            object val = null;
            // With no script plug-in subscribed, no event is raised and the result is null.
            if (plugInRunDynamicCode != null)
            {
                RunScriptEventArgs ev = new RunScriptEventArgs(this, dynamicCodeScript);
                this.TriggerPlugInEvent<RunScriptEventArgs>("plugInRunDynamicCode", plugInRunDynamicCode, null, ev, ScanToPDF.Plugin.EventTriggerId.ScriptCode, null);
                // A value is returned only when the plug-in reports Success; otherwise the result
                // stays null.
                if (ev.Success)
                    val = ev.Value;
            }
            return val;
        }

        /// <summary>
        /// PreviewOutputPath
        /// </summary>
        public void PreviewOutputPath(object sender, ScanToPDF.Plugin.OutputPathEventArgs evArgs)
        {
            // Without an output-path plug-in, evArgs is left untouched.
            if (plugInGetOutputPath != null)
            {
                // The default folder and preset file path are filled in first, so the plug-in
                // starts from the core's defaults and may overwrite them.
                evArgs.DefaultSaveFolder = GetDefaultSaveFolder();
                evArgs.Document.OutputFilePath = GetPresetPdfFilePath();
                TriggerPlugInEvent<ScanToPDF.Plugin.OutputPathEventArgs>("plugInGetOutputPath", plugInGetOutputPath, null, evArgs, ScanToPDF.Plugin.EventTriggerId.PreviewOutputPath, null);
            }
        }



        /// <summary>
        /// ParameterManagement
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evArgs"></param>
        /// <param name="broadcastToPlugins"></param>
        public void ParameterManagement(object sender, ScanToPDF.Plugin.ParametersManagementEventArgs evArgs, bool broadcastToPlugins)
        {
            // A local reload runs on Init, or on Load when not broadcasting, and only when the
            // sender is exactly the settings-form type the UI reports. Subclasses of that type do
            // not match.
            if ((evArgs.EventTriggerId == ScanToPDF.Plugin.EventTriggerId.ParametersInit) ||
                 ((evArgs.EventTriggerId == ScanToPDF.Plugin.EventTriggerId.ParametersLoad) &&
                    (!broadcastToPlugins)))
            {
                if (sender != null && sender.GetType() == (Type)ScanToPDFUI.GetUIElement(ScanToPDF.Plugin.UIElement.TypeOfSettingsForm))
                {
                    bool displayUI = this.CoreSettings.CaptureDeviceSettings.ShowDeviceUI;
                    // The import source is rebuilt from the saved preferences, and the cached save
                    // options are cleared so they will be rebuilt from the new settings.
                    currentImportSourceDefinition = new ImportSourceDefinition(this.CoreSettings.CapturePreferences.ImportSourceDefinition);
                    _SaveOptionsDefinition = null;
                    SaveSettings();
                    ScanToPDFUI.MailUI = this.CoreSettings.CapturePreferences.LaunchMailClient;
                    ScanToPDFUI.AllowFileDrop = this.CoreSettings.CapturePreferences.AllowImageFileDrop;

                    // Passing false refreshes switches and the UI without queuing any automatic
                    // scan or import.
                    ReloadCommandLinesValues(false);

                    // The JPEG quality and blank-page settings are pushed to static
                    // ScanToPDFDocument state, so they apply to documents process-wide, not just
                    // one instance.
                    ScanToPDFDocument.SetJpegQuality(this.CoreSettings.CapturePreferences.JpegQuality);
                    ScanToPDFDocument.SetBlankPageNoise(this.CoreSettings.CapturePreferences.FixedSavedOptions.BlankPagesNoiseMode);
                    ScanToPDFDocument.SetBlankPageMargin(this.CoreSettings.CapturePreferences.FixedSavedOptions.BlankPagesMarginMode);
                }
            }

            // Broadcasting is independent of the local reload above: for a Load, the local reload
            // and the plug-in broadcast are exclusive, while an Init can do both.
            if (broadcastToPlugins && plugInParametersManagement != null)
            {
                TriggerPlugInEvent<ScanToPDF.Plugin.ParametersManagementEventArgs>("plugInParametersManagement", plugInParametersManagement, sender, evArgs, evArgs.EventTriggerId, null);
            }
        }

        #endregion
        #endregion

        #region Low Level exchange

        #region Get


        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="xmlPath"></param>
        /// <param name="longVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(ScanToPDF.Plugin.DataType dataType, string xmlPath, out long longVal)
        {
            // Maps the data type to its XML file, then reads as in the path-based overload.
            string xmlFilePath = GetXMLDataFilePath(dataType);
            return GetApplicationData(xmlFilePath, xmlPath, out longVal);
        }

        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="xmlPath"></param>
        /// <param name="longVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(string xmlFilePath, string xmlPath, out long longVal)
        {
            // Reads the node text, then parses it with Int64.TryParse. Both a missing node and
            // unparsable text return false with longVal 0.
            longVal = 0;
            string strVal;
            bool found = GetApplicationData(xmlFilePath, xmlPath, out strVal);

            if (found)
                found = Int64.TryParse(strVal, out longVal);

            return found;
        }

        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="xmlPath"></param>
        /// <param name="intVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(ScanToPDF.Plugin.DataType dataType, string xmlPath, out int intVal)
        {
            string xmlFilePath = GetXMLDataFilePath(dataType);
            return GetApplicationData(xmlFilePath, xmlPath, out intVal);
        }

        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="xmlPath"></param>
        /// <param name="intVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(string xmlFilePath, string xmlPath, out int intVal)
        {
            // Same as the long overload: a missing node or text outside the Int32 range, e.g.
            // "3000000000", returns false with intVal 0.
            intVal = 0;
            string strVal;
            bool found = GetApplicationData(xmlFilePath, xmlPath, out strVal);

            if (found)
                found = Int32.TryParse(strVal, out intVal);

            return found;
        }

        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="xmlPath"></param>
        /// <param name="boolVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(ScanToPDF.Plugin.DataType dataType, string xmlPath, out bool boolVal)
        {
            string xmlFilePath = GetXMLDataFilePath(dataType);
            return GetApplicationData(xmlFilePath, xmlPath, out boolVal);
        }

        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="xmlPath"></param>
        /// <param name="boolVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(string xmlFilePath, string xmlPath, out bool boolVal)
        {
            // Only "true"/"false" (any case, surrounding whitespace allowed) parse. Anything else,
            // such as "1", returns false with boolVal false.
            boolVal = false;
            string strVal;
            bool found = GetApplicationData(xmlFilePath, xmlPath, out strVal);

            if (found)
                found = Boolean.TryParse(strVal, out boolVal);

            return found;
        }


        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="xmlPath"></param>
        /// <param name="strVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(ScanToPDF.Plugin.DataType dataType, string xmlPath, out string strVal)
        {
            string xmlFilePath = GetXMLDataFilePath(dataType);
            return GetApplicationData(xmlFilePath, xmlPath, out strVal);
        }

        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="xmlPath"></param>
        /// <param name="strVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(string xmlFilePath, string xmlPath, out string strVal)
        {
            // strVal is assigned only on success, so a missing node leaves it null here, even
            // though the private reader produces string.Empty in that case.
            strVal = null;
            object val;
            if (GetApplicationData(xmlFilePath, xmlPath, out val, false))
            {
                strVal = (string)val;
                return true;
            }
            return false;
        }


        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="xmlPath"></param>
        /// <param name="listVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(ScanToPDF.Plugin.DataType dataType, string xmlPath, out List<string> listVal)
        {
            string xmlFilePath = GetXMLDataFilePath(dataType);
            return GetApplicationData(xmlFilePath, xmlPath, out listVal);
        }

        /// <summary>
        /// GetApplicationData
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="xmlPath"></param>
        /// <param name="listVal"></param>
        /// <returns></returns>
        public bool GetApplicationData(string xmlFilePath, string xmlPath, out List<string> listVal)
        {
            // listVal starts as an empty list, so callers get an empty list rather than null when
            // nothing is found.
            listVal = new List<string>();
            object val;
            if (GetApplicationData(xmlFilePath, xmlPath, out val, true))
            {
                // The type check guards the cast; with list set to true, a found node always
                // produces a List<string>.
                if (val is List<string>)
                {
                    listVal = (List<string>)val;
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Shared reader behind every GetApplicationData overload. Opens the file read-only with
        /// FileShare.None, so a concurrent writer or reader of the same file makes the open fail.
        /// Any exception is traced and swallowed, and the result is then false. When list is true,
        /// strVal receives a List&lt;string&gt;; otherwise it receives the node's InnerText.
        /// </summary>
        private bool GetApplicationData(string xmlFilePath, string xmlPath, out object strVal, bool list)
        {
            // strVal starts as null, and found stays false unless a node is located.
            strVal = null;
            bool found = false;
            try
            {
                using (SynchronizedXMLAccess cfg = new SynchronizedXMLAccess(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        // An empty file is not loaded, so the document stays empty and the
                        // SelectSingleNode call below finds nothing, giving a false result.
                        if (cfg.IOStream.Length > 0)
                            doc.Load(cfg.IOStream);
                    }
                    catch (Exception ex)
                    {
                        if (this.TraceSwitch.TraceError)
                            WriteLine("An exception has been thrown loading application data file " + xmlFilePath + "\n" + ex.Message);
                        throw;
                    }

                    try
                    {
                        string tagName = null;
                        if (list)
                        {
                            // In list mode the last path segment is the item tag and the rest is
                            // the container. For example, "Root/Files/File" gives tag "File" and
                            // container "Root/Files". GetDirectoryName yields backslashes, which
                            // are turned back into '/' for XPath.
                            tagName = Path.GetFileNameWithoutExtension(xmlPath);
                            xmlPath = Path.GetDirectoryName(xmlPath).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        }
                        // The XPath here is evaluated against the document itself, as in
                        // SaveApplicationData, so the same xmlPath addresses the same node.
                        XmlNode node = doc.SelectSingleNode(xmlPath);
                        // A missing node is not an error: the result is false with strVal set to
                        // an empty string.
                        if (node != null)
                        {
                            if (list)
                            {
                                strVal = new List<string>();
                                // Only direct children whose name equals the tag are collected, in
                                // document order.
                                foreach (XmlElement elem in node)
                                {
                                    if (elem.Name == tagName)
                                        ((List<string>)strVal).Add(elem.InnerText);
                                }
                            }
                            else
                                strVal = node.InnerText;
                            found = true;
                        }
                        else
                            strVal = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        if (this.TraceSwitch.TraceError)
                            WriteLine("An exception has been thrown reading application data " + xmlPath + "\n" + ex.Message);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception rethrown by the inner handlers ends up here. This includes the
                // FileMode.Open failure on a missing file, so callers only ever see false.
                if (this.TraceSwitch.TraceError)
                    WriteLine("GetApplicationData critical error " + xmlFilePath + " - " + xmlPath + "\n" + ex.Message);
            }
            return found;
        }

        #endregion

        #region Set

        /// <summary>
        /// SaveApplicationData
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="xmlPath"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool SaveApplicationData(ScanToPDF.Plugin.DataType dataType, string xmlPath, object val)
        {
            // Maps the data type to its file, then saves through the path-based overload.
            string xmlFilePath = GetXMLDataFilePath(dataType);
            return SaveApplicationData(xmlFilePath, xmlPath, val);
        }


        /// <summary>
        /// SaveApplicationData
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="xmlPath"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool SaveApplicationData(string xmlFilePath, string xmlPath, object val)
        {
            bool saved = false;
            try
            {
                // OpenOrCreate creates the file on first save. FileShare.None locks it against
                // other access until the using block ends.
                using (SynchronizedXMLAccess cfg = new SynchronizedXMLAccess(xmlFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                {
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        // An empty or new file is not loaded, so the document starts empty and the
                        // node path is created from the root.
                        if (cfg.IOStream.Length > 0)
                            doc.Load(cfg.IOStream);
                    }
                    catch (Exception ex)
                    {
                        if (this.TraceSwitch.TraceError)
                            WriteLine("An exception has been thrown loading application data file " + xmlFilePath + "\n" + ex.Message);
                        throw;
                    }

                    bool nodesChanged = false;
                    try
                    {
                        string tagName = null;

                        // Any IEnumerable<string> is written as a list, using the same
                        // tag/container split as the reader. A plain string is an
                        // IEnumerable<char>, not an IEnumerable<string>, so it goes to the text
                        // branch.
                        if (val is IEnumerable<string>)
                        {
                            tagName = Path.GetFileNameWithoutExtension(xmlPath);
                            xmlPath = Path.GetDirectoryName(xmlPath).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        }


                        // Evaluated from the document root, as in the reader.
                        XmlNode node = doc.SelectSingleNode(xmlPath);
                        if (node == null)
                        {
                            // Builds the missing chain of elements; a null return leaves
                            // nodesChanged false, so nothing is written.
                            node = CreateNode(doc, xmlPath);
                        }

                        if (node != null)
                        {
                            // A null value empties the node but keeps it, so a later read finds
                            // the node and returns an empty string.
                            if (val == null)
                                node.InnerXml = string.Empty;
                            else
                            {
                                if (tagName != null)
                                {
                                    // The whole content of the container is replaced. Children
                                    // with other tags that were inside it are dropped.
                                    string val_ = GetXMLListRepresentation(tagName, (IEnumerable<string>)val);
                                    node.InnerXml = val_;
                                }
                                else
                                    node.InnerText = val.ToString();
                            }
                            nodesChanged = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (this.TraceSwitch.TraceError)
                            WriteLine("An exception has been thrown reading/writing application data " + xmlPath + "\n" + ex.Message);
                        throw;
                    }


                    if (nodesChanged)
                    {
                        try
                        {
                            // The stream is truncated before saving, so a document shorter than
                            // the old file leaves no stale trailing bytes.
                            cfg.IOStream.SetLength(0);
                            doc.Save(cfg.IOStream);
                            saved = true;
                        }
                        catch (Exception ex)
                        {
                            if (this.TraceSwitch.TraceError)
                                WriteLine("An exception has been thrown writing application data " + xmlPath + "\n" + ex.Message);
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors in opening, parsing, building the node or writing all end here, and saved
                // stays false.
                if (this.TraceSwitch.TraceError)
                    WriteLine("SaveApplicationData critical error " + xmlFilePath + " - " + xmlPath + "\n" + ex.Message);
            }
            // Any unsaved outcome, including when no node could be created, shows a localised
            // error box naming the file. This happens even in unattended runs, since this path
            // does not check Unattended.
            if (!saved)
            {
                string message = Localiser.ResourceString("Error.XMLFileAccess", new object[] { xmlFilePath });
                ScanToPDFUI.MessageBox(ScanToPDF.Plugin.MessageBoxType.Error, message, null);
            }
            return saved;
        }

        /// <summary>
        /// Serialises the list as sibling elements with no XML declaration. For example, tag "File"
        /// with ["a.pdf","b.pdf"] gives
        /// "&lt;File&gt;a.pdf&lt;/File&gt;&lt;File&gt;b.pdf&lt;/File&gt;". The writer escapes
        /// special characters in the values.
        /// </summary>
        private string GetXMLListRepresentation(string tag, IEnumerable<string> list)
        {
            using (var stringWriter = new System.IO.StringWriter())
            {
                // Fragment conformance allows several top-level elements, which a document-level
                // writer would reject.
                var settings = new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };
                using (var writer = System.Xml.XmlWriter.Create(stringWriter, settings))
                {
                    foreach (string file in list)
                        writer.WriteElementString(tag, file);
                }
                return stringWriter.ToString();
            }
        }


        /// <summary>
        /// Walks the path one level at a time from the document node, reusing existing elements and
        /// creating missing ones. For example, "Settings/Capture" on an empty document creates
        /// Settings, then Capture under it, and returns Capture.
        /// </summary>
        private XmlNode CreateNode(XmlDocument doc, string xmlPath)
        {
            string currentPath = string.Empty;
            XmlNode currentNode = doc;
            foreach (string nodeName in GetXMLElements(xmlPath))
            {
                if (string.IsNullOrEmpty(nodeName))
                {
                    currentNode = null;
                    break;
                }
                // The lookup path is absolute from the root, e.g. "/Settings" then
                // "/Settings/Capture", so the first matching element at each level is reused.
                currentPath += "/" + nodeName;
                XmlNode node = doc.SelectSingleNode(currentPath);
                if (node == null)
                {
                    // If the document already has a root element with another name, appending a
                    // second root throws. The caller's handler catches this, and the save reports
                    // failure.
                    node = doc.CreateElement(nodeName);
                    currentNode.AppendChild(node);
                }
                currentNode = node;
            }
            return currentNode;
        }

        private IEnumerable<string> GetXMLElements(string xmlPath)
        {
            // Empty segments are removed, so "/A//B/" yields just "A" and "B".
            string[] levels = xmlPath.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (levels != null)
            {
                int count = levels.Length;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        yield return levels[i];
                    }
                }
            }
        }




        /// <summary>
        /// GetXMLDataFilePath
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public string GetXMLDataFilePath(ScanToPDF.Plugin.DataType dataType)
        {
            // Only Data and Settings map to files, both in the common application data folder; any
            // other value returns null.
            string xmlSubFolder = null;
            switch (dataType)
            {
                case ScanToPDF.Plugin.DataType.Data:
                    xmlSubFolder = Path.Combine(ScanToPDFCommonApplicationDataFolder, "ScanToPDFAppData.xml");
                    break;
                case ScanToPDF.Plugin.DataType.Settings:
                    xmlSubFolder = Path.Combine(ScanToPDFCommonApplicationDataFolder, "ScanToPDFAppSettings.xml");
                    break;
            }

            return xmlSubFolder;
        }
        #endregion

        #endregion


        #region ToTrace

        /// <summary>
        /// Assembly resolve handler. It serves one component from an embedded resource and returns
        /// null for every other request, which lets normal resolution failure proceed.
        /// </summary>
        static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, System.ResolveEventArgs args)
        {
            string resource = null;
            System.Reflection.AssemblyName requestedAssembly = new System.Reflection.AssemblyName(args.Name);

            // Requests whose names start with this prefix are declined at once, before any
            // resource lookup.
            if (args.Name.StartsWith("QWhale."))
                return null;
            // The name match is case-insensitive and compares only the simple assembly name, so
            // any version or culture of this component maps to the same resource.
            if (String.Compare(requestedAssembly.Name, "GARSALIX.Components.PDF4NET", true) == 0)
                resource = "ScanToPDF.Lib.GARSALIX.Components.PDF4NET.dll";
            if (!string.IsNullOrEmpty(resource))
            {
                try
                {
                    // Any failure while opening or reading the resource makes the handler return
                    // null rather than throw inside the resolve event.
                    using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                    {
                        if (stream == null)
                            return null;

                        //Reads the contents of the stream into a byte Array
                        byte[] assemblyData = new byte[stream.Length];
                        int bytesToRead = assemblyData.Length;
                        int bytesRead = 0;
                        // Stream.Read may return fewer bytes than requested, so reading loops
                        // until the buffer is full. A zero return ends the loop early, leaving the
                        // rest of the buffer zeroed.
                        while (bytesToRead > 0)
                        {
                            int n = stream.Read(assemblyData, bytesRead, bytesToRead);
                            if (n == 0)
                                break;

                            bytesRead += n;
                            bytesToRead -= n;
                        }

                        //Loads this a an assembly...
                        Assembly assembly = null;
                        try
                        {
                            // Bytes that are not a valid assembly image give null instead of an
                            // exception.
                            assembly = System.Reflection.Assembly.Load(assemblyData);
                        }
                        catch (BadImageFormatException)
                        {
                        }
                        return assembly;
                    }
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        #region ITracer implementation


        public static string StaticLogFilePath { get; private set; }

        /// <summary>
        /// Every instance returns the same static switch, so changing its level affects all tracing
        /// in the process.
        /// </summary>
        public System.Diagnostics.TraceSwitch TraceSwitch
        {
            get { return StaticTraceSwitch; }
        }

        public static void StaticWriteLine(string traceMessage)
        {
            StaticWriteLine("StaticScanToPDF", traceMessage);
        }


        public static void StaticWriteLine(string moduleName, string traceMessage)
        {
            // Each '\n'-separated part becomes its own trace line with the same prefix. For
            // example, "a\nb" writes two lines; a '\r' before the '\n' stays at the end of the
            // first part.
            var split = traceMessage.Split("\n".ToCharArray());
            foreach (var traceMessage_ in split)
            {
                // The time is formatted "hh:mm:ss" (12-hour, with no AM/PM marker), followed by
                // the module name and the managed thread id, then a tab and the text.
                System.Diagnostics.Trace.WriteLine(
                    string.Format("{0:hh:mm:ss}\t[{1} - {2}]\t{3}",
                        DateTime.Now,
                        moduleName,
                        Thread.CurrentThread.ManagedThreadId,
                        traceMessage_));
            }
        }

        /// <summary>
        /// Static conditional helpers that write under the default module name "StaticScanToPDF" or
        /// a given module name.
        /// </summary>
        static internal void StaticWriteLineIf(bool traceCondition, string traceMessage)
        {
            if (traceCondition)
                StaticWriteLine("StaticScanToPDF", traceMessage);
        }

        static internal void StaticWriteLineIf(bool traceCondition, string moduleName, string traceMessage)
        {
            if (traceCondition)
                StaticWriteLine(moduleName, traceMessage);
        }


        /// <summary>
        /// Write on the static tracer
        /// </summary>
        /// <param name="traceMessage"></param>
        public void WriteLine(string traceMessage)
        {
            // Instance writes use the product name as the module label; the module-name overloads
            // let callers override it.
            StaticWriteLine(this.VallatorProductName, traceMessage);
        }

        /// <summary>
        /// Write on the static tracer
        /// </summary>
        /// <param name="traceMessage"></param>
        public void WriteLine(string moduleName, string traceMessage)
        {
            StaticWriteLine(moduleName, traceMessage);
        }

        /// <summary>
        /// Write a trace line on the static tracer if trace condition is valid
        /// </summary>
        /// <param name="traceMessage"></param>
        public void WriteLineIf(bool traceCondition, string traceMessage)
        {
            // The condition is evaluated by the caller; this only skips the write when it is
            // false.
            if (traceCondition)
                StaticWriteLine(this.VallatorProductName, traceMessage);
        }

        /// <summary>
        /// Write a trace line on the static tracer if trace condition is valid
        /// </summary>
        /// <param name="traceMessage"></param>
        public void WriteLineIf(bool traceCondition, string moduleName, string traceMessage)
        {
            if (traceCondition)
                StaticWriteLine(moduleName, traceMessage);
        }

        #endregion
        #endregion


        #region Message
        /// <summary>
        /// Sends a named message with an arbitrary payload to the message plug-ins. It returns the
        /// trigger's result.
        /// </summary>
        public bool TriggerPlugInMessage(string msgName, object message)
        {
            MessageEventArgs ev = new MessageEventArgs(this, msgName, message);
            // The event name string passed here differs from the delegate field's name; the
            // delegate is what gets invoked.
            return this.TriggerPlugInEvent<MessageEventArgs>("plugInPlugInMessage", plugInMessage, null, ev, ScanToPDF.Plugin.EventTriggerId.Message, null);

        }

        #endregion

        #region Triggering
        public bool TriggerSpecificPlugInEvent(string eventName, ScanToPDFBaseEventArgs evArgs, EventTriggerId eventTriggerId)
        {
            // The non-generic overloads forward with the base event-args type and a null sender or
            // target.
            return TriggerSpecificPlugInEvent<ScanToPDFBaseEventArgs>(eventName, null, evArgs, eventTriggerId);
        }


        public bool TriggerPlugInEvent(string eventName, Delegate plugInEvent, object sender, ScanToPDFBaseEventArgs evArgs, EventTriggerId eventTriggerId, string target = null)
        {
            return TriggerPlugInEvent<ScanToPDFBaseEventArgs>(eventName, plugInEvent, sender, evArgs, eventTriggerId, target);
        }

        public bool TriggerSpecificPlugInEvent<TEventArgs>(string eventName, object sender, TEventArgs evArgs, EventTriggerId eventTriggerId) where TEventArgs : ScanToPDFBaseEventArgs
        {
            // Maps an event name to its delegate field. Names must match these case labels
            // exactly, including "getPageMetricsAndContentEventArgs", which does not follow the
            // naming of the others. An unlisted name leaves the delegate null.
            Delegate plugInEvent = null;
            switch (eventName)
            {
                case "plugInGetVariableValue":
                    plugInEvent = plugInGetVariableValue;
                    break;
                case "plugInGetImportSource":
                    plugInEvent = plugInGetImportSource;
                    break;
                case "plugInBatchSeparation":
                    plugInEvent = plugInBatchSeparation;
                    break;
                case "plugInThumbnailListItemToolTip":
                    plugInEvent = plugInThumbnailListItemToolTip;
                    break;
                case "plugInBuildUI":
                    plugInEvent = plugInBuildUI;
                    break;
                case "plugInDragDropImages":
                    plugInEvent = plugInDragDropImages;
                    break;
                case "plugInDocumentVisualisation":
                    plugInEvent = plugInDocumentVisualisation;
                    break;
                case "plugInBuildMenu":
                    plugInEvent = plugInBuildMenu;
                    break;
                case "plugInThumbnailListItemPaint":
                    plugInEvent = plugInThumbnailListItemPaint;
                    break;
                case "plugInDocumentOperation":
                    plugInEvent = plugInDocumentOperation;
                    break;
                case "getPageMetricsAndContentEventArgs":
                    plugInEvent = plugInGetPageMetricsAndContent;
                    break;
                case "plugInDocumentProfileChanged":
                    plugInEvent = plugInDocumentProfileChanged;
                    break;
                case "plugInButtonClick":
                    plugInEvent = plugInButtonClick;
                    break;
                case "plugInGetSyntax":
                    plugInEvent = plugInGetSyntax;
                    break;
            }
            // The name is passed along with the delegate, and the target is always null on this
            // path.
            return TriggerPlugInEvent<TEventArgs>(eventName, plugInEvent, sender, evArgs, eventTriggerId, null);
        }

        #endregion
    }
}
