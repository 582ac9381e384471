/*
 * Connects the main window to plug-ins through the IScanToPDFUI members: public events that
 * plug-ins subscribe to, assembly loading and registration, licence queries, and access to the
 * core's page and document collections. Each event is stored in a private handler field and raised
 * through TriggerPlugInEvent with a freshly built event-args object, which the caller then reads
 * back (Cancel, JobDoneByPlugIn, returned values) to decide its result. Registering an assembly
 * wraps it in a ScanToPDFPlugIn, calls its Load, and merges the modules it asks for into
 * RequestedModules before adding it to PlugInCollection. Document profiles are built from the XML
 * files in the profile settings folder, falling back to a single default entry when none are
 * found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Vallator.Core.CommandLine;
using Vallator.Core.Localisation;
using ScanToPDF.Core;
using ScanToPDF.Plugin;

namespace ScanToPDF
{
    public partial class MainFrame : Form, IScanToPDFUI, ILocalisable
    {
        /// <summary>
        /// Each event uses explicit add/remove accessors that forward to a private handler field,
        /// so the form can test that field for null and pass it to TriggerPlugInEvent rather than
        /// raising the event directly.
        /// </summary>
        public event EventHandler<BuildOutputDocumentEventArgs> plugInBuildOutputDocument
        {
            add { plugInBuildOutputDocumentHandler += value; }
            remove { plugInBuildOutputDocumentHandler -= value; }
        }
        public event EventHandler<DocumentDialogEventArgs> plugInShowAppendChoiceDialog
        {
            add { plugInShowAppendChoiceDialogHandler += value; }
            remove { plugInShowAppendChoiceDialogHandler -= value; }
        }
        public event EventHandler<DocumentDialogEventArgs> plugInSendMail
        {
            add { plugInSendMailHandler += value; }
            remove { plugInSendMailHandler -= value; }
        }
        public event EventHandler<DecideOnLoopSaveEventArgs> plugInDecideOnLoopSave
        {
            add { plugInDecideOnLoopSaveHandler += value; }
            remove { plugInDecideOnLoopSaveHandler -= value; }
        }
        public event EventHandler<GetVariableValueEventArgs> plugInGetVariableValue
        {
            add { plugInGetVariableValueHandler += value; }
            remove { plugInGetVariableValueHandler -= value; }
        }
        public event EventHandler<EvaluateFunctionEventArgs> plugInEvaluateFunction
        {
            add { plugInEvaluateFunctionHandler += value; }
            remove { plugInEvaluateFunctionHandler -= value; }
        }
        public event EventHandler<ThumbnailListItemPaintEventArgs> plugInThumbnailListItemPaint
        {
            add { plugInThumbnailListItemPaintHandler += value; }
            remove { plugInThumbnailListItemPaintHandler -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInThumbnailListItemToolTip
        {
            add { plugInThumbnailListItemToolTipHandler += value; }
            remove { plugInThumbnailListItemToolTipHandler -= value; }
        }
        public event EventHandler<RunScriptEventArgs> plugInRunDynamicCode
        {
            add { plugInRunDynamicCodeHandler += value; }
            remove { plugInRunDynamicCodeHandler -= value; }
        }
        public event EventHandler<RegularExpressionDecodeEventArgs> plugInDecodeRegularExpression
        {
            add { plugInDecodeRegularExpressionHandler += value; }
            remove { plugInDecodeRegularExpressionHandler -= value; }
        }
        public event EventHandler<LoadLanguageResourceManagersEventArgs> plugInLoadLanguageResourceManagers
        {
            add { plugInLoadLanguageResourceManagersHandler += value; }
            remove { plugInLoadLanguageResourceManagersHandler -= value; }
        }
        /// <summary>
        /// Uses the non-generic CancelEventHandler, so subscribers get a CancelEventArgs whose
        /// Cancel flag can be set.
        /// </summary>
        public event CancelEventHandler plugInSaveFileDialogFileOk
        {
            add { plugInSaveFileDialogFileOkHandler += value; }
            remove { plugInSaveFileDialogFileOkHandler -= value; }
        }
        public event EventHandler<ModuleCommunicationEventArgs> plugInModuleCommunication
        {
            add { plugInModuleCommunicationHandler += value; }
            remove { plugInModuleCommunicationHandler -= value; }
        }
        public event EventHandler<LoadExternalResourceEventArgs> plugInLoadExternalResources
        {
            add { plugInLoadExternalResourcesHandler += value; }
            remove { plugInLoadExternalResourcesHandler -= value; }
        }
        public event EventHandler<ParametersManagementEventArgs> plugInParametersManagement
        {
            add { plugInParametersManagementHandler += value; }
            remove { plugInParametersManagementHandler -= value; }
        }

        /// <summary>
        /// Returns null in two cases: the path does not exist (early return), or Assembly.LoadFile
        /// throws, in which case assembly keeps its initial null and the message is only traced.
        /// </summary>
        public Assembly LoadSpecificAssembly(string absolutePath)
        {
            Assembly assembly = null;
            try
            {
                if (File.Exists(absolutePath))
                {
                    assembly = Assembly.LoadFile(absolutePath);
                }
                else
                {
                    return null;
                }
            }
            catch(Exception ex)
            {
                // The failure is written out only when the trace switch allows error-level output;
                // otherwise it passes silently and the caller just sees null.
                if (this.TraceSwitch.TraceError)
                {
                    this.WriteLine(absolutePath + " " + ex.Message);
                }
            }
            return assembly; 
        }
        /// <summary>
        /// Holds a path set from outside; the getter returns whatever was last assigned, including
        /// null.
        /// </summary>
        public string PDFFilePath
        {
            get { return this.externallySetPDFFilePath; }
            set { this.externallySetPDFFilePath = value; }
        }
        public object TwainDeviceCtrl
        {
            // Returns null; no device control object is exposed through this member.
            get { return null; }
        }
        public bool IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID moduleID)
        {
            // IsELicence is checked first and short-circuits, so ScanToPDFLicence is consulted
            // only when no plug-in confirms the module.
            if (IsELicence(moduleID)) return true;

            return ScanToPDFLicence.IsModuleLicensed(moduleID);
        }
        /// <summary>
        /// Asks subscribed plug-ins about a module by raising plugInModuleCommunication; returns
        /// false when nobody is subscribed.
        /// </summary>
        public bool IsELicence(ScanToPDFModule.ScanToPDFModuleID moduleID)
        {
            if (plugInModuleCommunicationHandler != null)
            {
                ModuleCommunicationEventArgs modCommEvArgs
                    = new ModuleCommunicationEventArgs(scanToPDFCore, moduleID);
                this.TriggerPlugInEvent("plugInModuleCommunication",
                    this.plugInModuleCommunicationHandler, modCommEvArgs,
                    EventTriggerId.None);
                // All three conditions must hold: the event was not cancelled, a plug-in marked
                // the job done, and the returned ModuleHashCode equals the fixed value compared
                // here.
                if (!modCommEvArgs.Cancel
                    && modCommEvArgs.JobDoneByPlugIn
                    && modCommEvArgs.ModuleHashCode == 987654321)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Raises the same module-communication event with ScanToPDFModuleID.None and returns the
        /// plug-in's Messages list as the names; null means no subscriber, a cancel, no handling,
        /// or no list.
        /// </summary>
        public List<string> GetExternalModuleNames()
        {
            if (plugInModuleCommunicationHandler != null)
            {
                ModuleCommunicationEventArgs modCommEvArgs
                    = new ModuleCommunicationEventArgs(scanToPDFCore, ScanToPDFModule.ScanToPDFModuleID.None);
                this.TriggerPlugInEvent("plugInModuleCommunication",
                    this.plugInModuleCommunicationHandler, modCommEvArgs,
                    EventTriggerId.None);
                if (!modCommEvArgs.Cancel
                    && modCommEvArgs.JobDoneByPlugIn
                    && modCommEvArgs.Messages != null)
                {
                    return modCommEvArgs.Messages;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns false for a null assembly, for a wrapper that fails to build, or for one without
        /// an activated instance; otherwise the result of AddPlugIn decides.
        /// </summary>
        public bool RegisterExternalAssembly(Assembly apiAssembly)
        {
            if (apiAssembly == null)
                return false;
            ScanToPDFPlugIn regExtPlugIn = null;
            try 
            {
                regExtPlugIn 
                    = new ScanToPDFPlugIn(scanToPDFCore, apiAssembly);
            } 
            catch
            {
                // Any exception from building the wrapper is treated the same as a missing
                // plug-in.
                regExtPlugIn = null;
            }
            if (regExtPlugIn != null 
                && regExtPlugIn.ActivatedInstance != null)
            {
                PlugInLoadEventArgs plugInLoadEvArgs
                    = new PlugInLoadEventArgs(scanToPDFCore);
                // Load runs before the plug-in enters the collection, so the plug-in can fill in
                // RequiredModules on the args during loading.
                regExtPlugIn.ActivatedInstance.Load(this, plugInLoadEvArgs);
                // Bitwise OR keeps modules requested by earlier plug-ins; for example, if one
                // plug-in asked for A and this one asks for B, RequestedModules ends up holding
                // both A and B.
                this.RequestedModules |= plugInLoadEvArgs.RequiredModules;
                return PlugInCollection.AddPlugIn(regExtPlugIn);
            }
            return false;
        }
        /// <summary>
        /// Builds a new wrapper only to get the plug-in Id, then removes the entry with that Id
        /// from PlugInCollection viewed as a dictionary.
        /// </summary>
        public bool UnregisterExternalAssembly(Assembly apiAssembly)
        {
            if (apiAssembly == null)
                return false;
            ScanToPDFPlugIn regExtPlugIn = null;
            try
            {
                regExtPlugIn
                    = new ScanToPDFPlugIn(scanToPDFCore, apiAssembly);
            }
            catch
            {

            }
            // The && short-circuits, so Remove is not called when the wrapper could not be built;
            // a false from Remove means no plug-in with that Id was registered.
            return regExtPlugIn != null
                && ((IDictionary<string, ScanToPDFPlugIn>)PlugInCollection)
                .Remove(regExtPlugIn.Id);
        }

        /// <summary>
        /// Read from a static switch, so every MainFrame instance reports the same level.
        /// </summary>
        public TraceLevel TraceLevel
        {
            get
            {
                return StaticTraceSwitch.Level;
            }
        }
        /// <summary>
        /// Also static, so every instance returns the same parsed command line.
        /// </summary>
        public CommandLineArguments CommandLineArguments
        {
            get
            {
                return StaticCommandLineArguments;
            }
        }
        /// <summary>
        /// Delegates to the core object; the setter is private, so plug-ins can read the collection
        /// but not replace it.
        /// </summary>
        public ScanToPDFDocument CapturedPageCollection
        {
            get { return scanToPDFCore.CapturedPageCollection; }
            private set { scanToPDFCore.CapturedPageCollection = value; }
        }
        public ScanToPDFDocumentCollection DocumentSavedCollection
        {
            get { return scanToPDFCore.DocumentSavedCollection; }
            private set { scanToPDFCore.DocumentSavedCollection = value; }
        }
        /// <summary>
        /// Returns null; no redirected data folder is provided here.
        /// </summary>
        public string RedirectedPluginsDataFolder
        {
            get { return null; }
        }
        public string DocumentProfile
        {
            get
            {
                return this._DocumentProfileName;
            }
            set
            {
                // A null value or the current name is ignored, so plug-ins are only notified of
                // real changes.
                if (value != null && value != this._DocumentProfileName)
                {
                    DocumentProfileEventArgs documentProfileEvArgs 
                        = new DocumentProfileEventArgs(scanToPDFCore,
                            this._DocumentProfileName, value);

                    this.TriggerPlugInEvent("plugInDocumentProfileChanged",
                        this.plugInDocumentProfileChangedHandler, documentProfileEvArgs,
                        EventTriggerId.DocumentProfileChange);

                    // The stored name comes from the event args rather than from value, so a
                    // plug-in may substitute a different profile; a cancel leaves the old name in
                    // place.
                    if (!documentProfileEvArgs.Cancel)
                        this._DocumentProfileName = documentProfileEvArgs.DocumentProfile;
                }
            }
        }
        public IComparer<DocumentProfile> DocumentProfileComparer { get; set; }
        /// <summary>
        /// Builds a new list on every read, so callers get fresh profiles and descriptions each
        /// time.
        /// </summary>
        public List<DocumentProfile> DocumentProfileList
        {
            get
            {
                List<DocumentProfile> documentProfileList = new List<DocumentProfile>();
                string[] xmlSettingsFilePaths = this.xmlSettingsFilePaths;
                if (xmlSettingsFilePaths.Length > 0)
                {
                    foreach (string xmlSettingsFilePath in xmlSettingsFilePaths)
                    {
                        DocumentProfile documentProfile = new DocumentProfile(xmlSettingsFilePath, null);
                        // Default profiles are skipped when there are several files and kept only
                        // when they are the sole entry, such as the "Default.xml" fallback.
                        if (!documentProfile.IsDefault || xmlSettingsFilePaths.Length == 1)
                        {
                            // With a description syntax set, the syntax is evaluated against a
                            // single variable, DocumentProfileName, holding this profile's name.
                            if (!string.IsNullOrEmpty(this.DocumentProfileDescriptionSyntax))
                            {
                                ScanToPDFVariable documentProfileNameVariable
                                    = new ScanToPDFVariable("DocumentProfileName", documentProfile.Name);
                                ScanToPDFVariableCollection documentProfileNameVariableCollection
                                    = new ScanToPDFVariableCollection();
                                documentProfileNameVariableCollection.Add(documentProfileNameVariable.Name,
                                        documentProfileNameVariable);

                                ExpressionParser expressionParser
                                    = this.GetExpressionParser(this.DocumentProfileDescriptionSyntax,
                                    new List<IScanToPDFValueCollection>
                                    {
                                        documentProfileNameVariableCollection
                                    });
                                string description = null;
                                // The description is changed only when parsing succeeds; otherwise
                                // the profile keeps the one it already had.
                                if (expressionParser.TryParse(out description))
                                {
                                    documentProfile.Description = description;
                                }
                            }
                            documentProfileList.Add(documentProfile);
                        }
                    }
                }
                return documentProfileList;
            }
        }
        /// <summary>
        /// Never returns null or an empty array: a missing folder or a folder without XML files
        /// yields the single relative name "Default.xml".
        /// </summary>
        private string[] xmlSettingsFilePaths
        {
            get
            {
                string documentProfileFolder = this.DocumentProfileSettingsFolder;
                string[] xmlSettingsFilePaths = null;
                if (Directory.Exists(documentProfileFolder))
                {
                    xmlSettingsFilePaths
                        = Directory.GetFiles(documentProfileFolder, "*.xml");
                }
                if (xmlSettingsFilePaths == null
                    || xmlSettingsFilePaths.Length == 0)
                {
                    xmlSettingsFilePaths = new string[] { "Default.xml" };
                }
                return xmlSettingsFilePaths;
            }
        }
        /// <summary>
        /// Names are file names without their extension, for example "Profiles\Invoices.xml" gives
        /// "Invoices"; with the fallback the list is just "Default".
        /// </summary>
        public List<string> DocumentProfileNameList
        {
            get
            {
                List<string> documentProfileNameList = new List<string>();
                string[] xmlSettingsFilePaths = this.xmlSettingsFilePaths;
                if (xmlSettingsFilePaths.Length > 0)
                {
                    foreach (string xmlSettingsFilePath in xmlSettingsFilePaths)
                    {
                        documentProfileNameList.Add(Path.GetFileNameWithoutExtension(xmlSettingsFilePath));
                    }
                }
                return documentProfileNameList;
            }
        }
        public bool DocumentProfileSelectorAvailable
        {
            get
            {
                // False when PlugInCollection is null, so the selector is never reported as
                // available before plug-ins are set up.
                return this.PlugInCollection != null && this.PlugInCollection.IsDocumentProfileSelectorEnabled;
            }
        }

        /// <summary>
        /// Passes the caller's args object straight to the plug-ins, so any results they produce
        /// come back in evArgs itself.
        /// </summary>
        public void LoadExternalResource(LoadExternalResourceEventArgs evArgs)
        {
            this.TriggerPlugInEvent("plugInLoadExternalResources",
                this.plugInLoadExternalResourcesHandler, evArgs,
                EventTriggerId.LoadExternalResource);
        }
        /// <summary>
        /// Overload that passes null for the third argument of the fuller ResolveCondition.
        /// </summary>
        public bool ResolveCondition(string condition, bool defaultValue,
            out bool resultCondition)
        {
            return this.ResolveCondition(condition, defaultValue, null,
                out resultCondition);
        }
    }
}
