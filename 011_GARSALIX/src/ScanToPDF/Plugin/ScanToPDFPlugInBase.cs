/*
 * Common base for plug-ins. It holds a plug-in's identity (internal name, display name, assembly
 * and licence module ID) and works out the folders and settings file paths that belong to it. Load
 * stores the host instance and subscribes four handlers to host events; Unload removes the same
 * four. Members that read ScanToPDFInstance therefore need Load to have run first. The handlers
 * answer the licence query with this plug-in's module ID, add resource managers from the plug-in
 * and the language pack, replace Name with a localised string, and contribute an embedded script.
 */
using System;
using System.IO;
using System.Reflection;

using Vallator.Core.Localisation;


using ScanToPDF.Core;

namespace ScanToPDF.Plugin
{
    public abstract class ScanToPDFPlugInBase : IScanToPDFPlugIn, IInternalNamed {
        /// <summary>
        /// Cache for PlugInFolder, filled on its first read.
        /// </summary>
        private string _PlugInFolder;
        public IScanToPDF ScanToPDFInstance { get; set; }
        /// <summary>
        /// Constructor permission; it is only one of the three conditions checked by CanBeDisabled.
        /// </summary>
        private bool _CanBeDisabled { get; set; }
        /// <summary>
        /// True only when the constructor allowed it, the host offers the document profile
        /// selector, and the plug-in currently follows document profiles. It reads
        /// ScanToPDFInstance, so it fails if Load has not yet run.
        /// </summary>
        public virtual bool CanBeDisabled {
            get {
                return _CanBeDisabled && ScanToPDFInstance.DocumentProfiles.IsSelectorAvailable && IsDocumentProfileDependent;
            }
        }
        /// <summary>
        /// The base plug-in is always active; the settings base overrides this to consult the
        /// profile's Enabled setting.
        /// </summary>
        public virtual bool IsActive {
            get {
                return true;
            }
        }
        public bool CanBeDocumentDependent { get; private set; }
        public bool IsDocumentProfileDependent { get; set; }
        public string InternalName { get; private set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public Assembly PluginAssembly { get; private set; }
        /// <summary>
        /// The licence module. DocumentProfileSelector is also given special handling for settings
        /// paths, the dependency flag and profile deletion.
        /// </summary>
        protected ScanToPDFModule.ScanToPDFModuleID modId { get; set; }
        /// <summary>
        /// The plug-in's licence module is licensed.
        /// </summary>
        public bool IsLicenced {
            get {
                // Yields false rather than failing while no host instance is set, that is, before
                // Load.
                return ScanToPDFInstance != null && ScanToPDFInstance.IsModuleLicensed(modId);
            }
        }
        public bool Locked {
            get {
                // The host's "locked" command line value goes through Convert.ToBoolean. A null
                // value reads as false; a string other than "true" or "false" (in any case) makes
                // the conversion throw.
                return Convert.ToBoolean(ScanToPDFInstance.CommandLineArguments["locked"]);
            }
        }
        public string PlugInFolder {
            get {
                if (_PlugInFolder == null) {
                    _PlugInFolder = Path.GetDirectoryName(ScanToPDFCore.GetPathFromAssembly(PluginAssembly));
                }
                return _PlugInFolder;
            }
        }

        /// <summary>
        /// A subfolder named after the internal name under the host's plug-in data folder. The
        /// document profile selector is mapped to "DocumentType", the same text as
        /// VariableDefinition.STR_DocumentProfilesFolderName.
        /// </summary>
        public string PlugInDataFolder {
            get {
                string iName = InternalName;
                if (iName == "DocumentProfileSelector") {
                    iName = "DocumentType";
                }
                return Path.Combine(ScanToPDFInstance.PluginsDataFolder, iName);
            }
        }

        /// <summary>
        /// Kept by the settings base: ParametersManagement and ChangeGlobalFlag record the file
        /// last loaded, and ChangeGlobalFlag moves it to Previous before switching.
        /// </summary>
        protected string CurrentSettingsFilePath { get; set; }
        protected string PreviousSettingsFilePath { get; set; }
        protected string PreviousSettingsFolderPath {
            get {
                if (!string.IsNullOrEmpty(PreviousSettingsFilePath)) {
                    return Path.GetDirectoryName(PreviousSettingsFilePath);
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// For profile "Invoices", a plug-in that follows profiles (when the selector exists and it
        /// is allowed) uses &lt;data folder&gt;\Invoices.xml. Otherwise it shares &lt;data
        /// folder&gt;\Default.xml, except the selector itself, which always uses the per-profile
        /// name.
        /// </summary>
        public virtual string GetSettingsFilePath(string documentProfileName) {
            if (ScanToPDFInstance.DocumentProfiles.IsSelectorAvailable && CanBeDocumentDependent && IsDocumentProfileDependent) {
                  return Path.Combine(PlugInDataFolder, documentProfileName + ".xml");
            } else {
                return Path.Combine(PlugInDataFolder, modId == ScanToPDFModule.ScanToPDFModuleID.DocumentProfileSelector ?
                                                                             documentProfileName + ".xml" : "Default.xml");
            }
        }

        /// <summary>
        /// This file sits next to the plug-in assembly, not in the plug-in data folder.
        /// </summary>
        protected string PlugInXmlSettingsFilePath {
            get { return Path.Combine(PlugInFolder, InternalName + ".xml"); }
        }

        /// <summary>
        /// The resource name uses the runtime type's namespace, so a derived class in
        /// "ScanToPDF.Plugin.Foo" looks for "ScanToPDF.Plugin.Foo.Resources.hlptable.xml" in
        /// PluginAssembly. A missing resource or any exception gives null, and the caller is left
        /// to dispose the stream.
        /// </summary>
        public Stream HelpTableResourceStream {
            get {
                try {
                    return PluginAssembly.GetManifestResourceStream(string.Format("{0}.Resources.{1}", GetType().Namespace, "hlptable.xml"));
                } catch { }
                return null;
            }
        }

        /// <summary>
        /// IsDocumentProfileDependent starts false and is only read from stored data later, by the
        /// settings base.
        /// </summary>
        public ScanToPDFPlugInBase(Assembly pluginAssembly, string internalName, string displayName, ScanToPDFModule.ScanToPDFModuleID modId, bool canBeDocumentProfileDependent,  bool canBeDisabled = false) {
            PluginAssembly = pluginAssembly;
            IsDocumentProfileDependent = false;
            InternalName = internalName;
            Name = displayName;
            this.modId = modId;
            CanBeDocumentDependent = canBeDocumentProfileDependent;
            _CanBeDisabled = canBeDisabled;
        }

        /// <summary>
        /// Subscribes to licensing, resource-manager loading, localised resources and syntax
        /// requests. Overrides must call this base so these handlers are attached.
        /// </summary>
        public virtual void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs) {
            if (plugInLoadEventArgs.ScanToPDFInstance.TraceSwitch.TraceInfo) {
                plugInLoadEventArgs.ScanToPDFInstance.WriteLine(InternalName, string.Format("Load ({0})", PluginAssembly.FullName));
            }
            ScanToPDFInstance = plugInLoadEventArgs.ScanToPDFInstance;
            plugInLoadEventArgs.ScanToPDFInstance.plugInDetermineModulesToLicense += new EventHandler<ModuleEventArgs>(DetermineRequestedModules);
            plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers += new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
            plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources += new EventHandler<LanguageEventArgs>(LoadLanguageDependentResources);
            plugInLoadEventArgs.ScanToPDFInstance.plugInGetSyntax += new EventHandler<SyntaxEventArgs>(GetSyntax);
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal by target and method,
        /// so each line detaches the handler added in Load. Removing a handler that was never added
        /// does nothing.
        /// </summary>
        public virtual void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs) {
            if (plugInUnloadEventArgs.ScanToPDFInstance.TraceSwitch.TraceInfo) {
                plugInUnloadEventArgs.ScanToPDFInstance.WriteLine(InternalName, "Unload");
            }
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDetermineModulesToLicense -= new EventHandler<ModuleEventArgs>(DetermineRequestedModules);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers -= new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources -= new EventHandler<LanguageEventArgs>(LoadLanguageDependentResources);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInGetSyntax -= new EventHandler<SyntaxEventArgs>(GetSyntax);
        }

        /// <summary>
        /// Reacts only to GetExportedSyntax. It reads the embedded "ExportedSyntax.cs" under the
        /// runtime type's namespace and appends its text when it is not blank; a missing resource
        /// or a read error adds nothing.
        /// </summary>
        private void GetSyntax(object sender, SyntaxEventArgs e) {
            if (e.EventTriggerId == EventTriggerId.GetExportedSyntax) {
                string staticSyntax = string.Format("{0}.Resources.{1}", GetType().Namespace, "ExportedSyntax.cs");
                try {
                    using (Stream syntaxStream = PluginAssembly.GetManifestResourceStream(staticSyntax)) {
                        if (syntaxStream != null) {
                            using (StreamReader reader = new StreamReader(syntaxStream)) {
                                string script = reader.ReadToEnd();
                                if (!string.IsNullOrWhiteSpace(script)) {
                                    e.StaticCodeDeclarations.Add(script);
                                }
                            }
                        }
                    }
                } catch (Exception) { }
            }
        }

        /// <summary>
        /// Overwrites rather than merges what is already in e, and clears Comment. Overrides can
        /// set a comment after calling this.
        /// </summary>
        protected virtual void DetermineRequestedModules(object sender, ModuleEventArgs e) {
            e.LicenseRequirementModuleIDs = modId;
            e.PlugIn = this;
            e.Assembly = PluginAssembly;
            e.Comment = null;
        }

        /// <summary>
        /// Adds up to two resource managers. The first is the plug-in's own strings, for example
        /// "ScanToPDF.Plugin.Stamp.Resources.Strings" for InternalName "Stamp"; a failure creating
        /// it is only traced. The second, for a language that is not embedded, comes from the
        /// "stplp" language assembly, named with the language's resource suffix.
        /// </summary>
        protected virtual void LoadLanguageResourceManagers(object sender, LoadLanguageResourceManagersEventArgs e) {
            ScanToPDFResourceManager resourceManager = null;
            ILanguage currentLanguage = e.ScanToPDFInstance.Localiser.Language;
            if (e.ScanToPDFInstance.TraceSwitch.TraceVerbose) {
                e.ScanToPDFInstance.WriteLine(InternalName, string.Format("LoadLanguageResourceManagers ({0})", currentLanguage));
            }
            try {
                resourceManager = new ScanToPDFResourceManager(string.Format("ScanToPDF.Plugin.{0}.Resources.Strings", InternalName), PluginAssembly);
                if (resourceManager != null) {
                    e.ResourceManagers.Add(resourceManager);
                }
            } catch (Exception e2) {
                if (e.ScanToPDFInstance.TraceSwitch.TraceError) {
                    e.ScanToPDFInstance.WriteLine(InternalName, string.Format("Create ScanToPDFResourceManager exception ({0})", e2.Message));
                }
            }
            if (!currentLanguage.IsEmbeddedLanguage) {
                Assembly assembly = e.ScanToPDFInstance.Localiser.GetLanguageAssembly(currentLanguage, "stplp");
                if (assembly != null) {
                    resourceManager = new ScanToPDFResourceManager("ScanToPDF.Resources.Strings" + currentLanguage.ResourceSuffix, assembly);
                    if (resourceManager != null) {
                        e.ResourceManagers.Add(resourceManager);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the constructor's display name with the localised "&lt;InternalName&gt;.Name"
        /// string, for example "Stamp.Name"; without a localiser Name is left unchanged.
        /// </summary>
        protected virtual void LoadLanguageDependentResources(object sender, LanguageEventArgs e) {
            if (e.ScanToPDFInstance.TraceSwitch.TraceVerbose) {
                e.ScanToPDFInstance.WriteLine(InternalName, string.Format("LoadLanguageDependentResources ({0})", e.Localiser.Language));
            }
            if (e.Localiser != null) {
                Name = e.Localiser.ResourceString(string.Format("{0}.Name", InternalName));
            }
        }
    }
}
