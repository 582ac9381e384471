/*
 * Adds a settings object and property page to the plug-in base and keeps the settings in XML files
 * chosen by GetSettingsFilePath. There is one file per document profile when the plug-in follows
 * profiles, and otherwise a shared Default.xml. Whether it follows profiles is a separate flag
 * stored in host application data under /<host>/<plug-in>/Dependency. Load also subscribes
 * ParametersManagement, which serves the host's init, load, flush, create, copy, rename and delete
 * requests for profile settings. Unload can first save the current settings. The constructor
 * leaves PlugInSettings at its default, so a derived class must assign it before any settings
 * event arrives.
 */
using System;
using System.IO;
using System.Reflection;
using Vallator.Core.Localisation;



using ScanToPDF.Core;

namespace ScanToPDF.Plugin
{
    public abstract class ScanToPDFPlugInWithSettingsBase <PLUGINSETTINGS, PROPERTYPAGE, PLUGIN> : ScanToPDFPlugInBase
                       where PLUGINSETTINGS : IPlugInSettings // NB !! We can't constrain by class : PluginSettings
                       where PROPERTYPAGE : IScanToPDFPropertyPage {

        public PROPERTYPAGE PropertyPage { get; set; }
        public PLUGINSETTINGS PlugInSettings { get; set; }
        /// <summary>
        /// Only when the plug-in can be disabled and follows profiles does the loaded profile's
        /// Enabled setting decide; in every other case it is active.
        /// </summary>
        public override bool IsActive {
            get {
                if (!CanBeDisabled || !IsDocumentProfileDependent) {
                    return true;
                } else {
                    return PlugInSettings.Enabled;
                }
            }
        }

        public ScanToPDFPlugInWithSettingsBase(Assembly pluginAssembly, string internalName, string displayName, ScanToPDFModule.ScanToPDFModuleID modId,
                                               bool canBeDocumentProfileDependent, bool canBeDisabled = false)
            : base (pluginAssembly, internalName, displayName, modId, canBeDocumentProfileDependent, canBeDisabled) {
            // default is null for reference types, so both stay null until a derived class assigns
            // them.
            PlugInSettings = default(PLUGINSETTINGS);
            PropertyPage = default(PROPERTYPAGE);
        }

        public override void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs) {
            base.Load(sender, plugInLoadEventArgs);
            // Base handlers are attached first, then the settings handler.
            plugInLoadEventArgs.ScanToPDFInstance.plugInParametersManagement += new EventHandler<ParametersManagementEventArgs>(ParametersManagement);
        }

        public override void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs) {
            // Saves before the handlers are detached, to the path of the profile that is current
            // at unload time.
            if (SavePluginSettingsOnExit && PlugInSettings != null) {
                PlugInSettings.SaveToXMLFile(GetCurrentSettingsFilePath());
            }
            base.Unload(sender, plugInUnloadEventArgs);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInParametersManagement -= new EventHandler<ParametersManagementEventArgs>(ParametersManagement);
        }

        /// <summary>
        /// When set, the settings of the current document profile are saved when the plug-in
        /// unloads.
        /// </summary>
        public bool SavePluginSettingsOnExit { get; set; }

        /// <summary>
        /// Reads the plug-in's fixed settings (whether it follows the document profile).
        /// </summary>
        public bool LoadPlugInSettings() {
            // Per-profile settings are not read here. The result is false when no stored flag is
            // found, and the flag is then left false.
            return LoadFixedPluginSettings();
        }

        /// <summary>
        /// Loads the settings of the current document profile.
        /// </summary>
        public void ReloadDocumentProfile() {
            // Calls the settings handler directly with a ParametersLoad trigger for the current
            // profile. The file path is resolved again, and PlugInSettings and the page are
            // reloaded.
            ParametersManagement(this, new ParametersManagementEventArgs(ScanToPDFInstance, EventTriggerId.ParametersLoad, ScanToPDFInstance.DocumentProfile));
        }

        /// <summary>
        /// Handler of plugInDocumentProfileChanged: the settings of the new profile are loaded.
        /// </summary>
        protected void DocumentProfileChanged(object sender, DocumentProfileEventArgs e) {
            // Nothing in this class subscribes this handler; a derived class has to attach it to
            // the host event.
            ReloadDocumentProfile();
        }

        /// <summary>
        /// Page calls are guarded because the page can be null or already disposed while the
        /// plug-in stays loaded.
        /// </summary>
        protected bool SettingsPageValid {
            get {
                return (PropertyPage != null) && !PropertyPage.IsDisposed;
            }
        }

        public string GetCurrentSettingsFilePath() {
            return GetSettingsFilePath(ScanToPDFInstance.DocumentProfile);
        }

        /// <summary>
        /// The order matters: the old file is flushed to its stored path, then the new path is
        /// computed with the new flag. For example, switching to per-profile for "Invoices" saves
        /// to Default.xml and then loads Invoices.xml. The flag itself is not persisted here;
        /// SaveEditSettings does that.
        /// </summary>
        public void ChangeGlobalFlag(bool isDocumentProfileDependent) {
            IsDocumentProfileDependent = isDocumentProfileDependent;
            string documentProfileName = ScanToPDFInstance.DocumentProfile;
            // flush the current -> move to previous
            if (!string.IsNullOrEmpty(CurrentSettingsFilePath)) {
                ParametersManagementEventArgs flushArgs = new ParametersManagementEventArgs(ScanToPDFInstance, EventTriggerId.ParametersFlush, documentProfileName);
                ParametersFlush(flushArgs, CurrentSettingsFilePath);
                PreviousSettingsFilePath = CurrentSettingsFilePath;
            }
            ParametersManagementEventArgs loadArgs = new ParametersManagementEventArgs(ScanToPDFInstance, EventTriggerId.ParametersLoad, documentProfileName);
            CurrentSettingsFilePath = GetSettingsFilePath(documentProfileName);
            ParametersLoad(loadArgs, CurrentSettingsFilePath);
        }

        /// <summary>
        /// The passed object becomes PlugInSettings itself. It is saved under the path for the
        /// current flag and profile, and then the flag is stored.
        /// </summary>
        public virtual void SaveEditSettings(PLUGINSETTINGS editSettings) {
            PlugInSettings = editSettings;
            PlugInSettings.SaveToXMLFile(GetCurrentSettingsFilePath());
            SaveFixedPluginSettings();
        }

        /// <summary>
        /// The selector plug-in never reads the flag: it stays false and the result is true. For
        /// other plug-ins, a missing stored value also leaves it false but returns false.
        /// </summary>
        protected virtual bool LoadFixedPluginSettings() {
            bool result = false;
            IsDocumentProfileDependent = false;
            if (modId == ScanToPDFModule.ScanToPDFModuleID.DocumentProfileSelector) {
                result = true;
            } else {
                bool isDocumentProfileDependent;
                if (ScanToPDFInstance.GetApplicationData(DataType.Settings, DependencyPath, out isDocumentProfileDependent)) {
                    IsDocumentProfileDependent = isDocumentProfileDependent;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the host's save result for the flag.
        /// </summary>
        protected virtual bool SaveFixedPluginSettings() {
            bool result = true;
            if (!ScanToPDFInstance.SaveApplicationData(DataType.Settings,  DependencyPath, IsDocumentProfileDependent)) {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The page is refreshed after the base has replaced Name, so both use the new language.
        /// </summary>
        protected override void LoadLanguageDependentResources(object sender, LanguageEventArgs e) {
            base.LoadLanguageDependentResources(sender, e);
            if (SettingsPageValid) {
                PropertyPage.LoadLanguageDependentResources(e.Localiser);
            }
        }

        /// <summary>
        /// For host internal name "ScanToPDF" and plug-in "Stamp", this gives
        /// "/ScanToPDF/Stamp/Dependency".
        /// </summary>
        private string DependencyPath {
            get { return string.Format("/{0}/{1}/Dependency", ScanToPDFInstance.InternalName, InternalName); }
        }

        /// <summary>
        /// Init and Load read settings, Flush writes them, and every other trigger is a file
        /// operation on a named profile.
        /// </summary>
        protected virtual void ParametersManagement(object sender, ParametersManagementEventArgs evArgs) {
            if (evArgs.EventTriggerId == EventTriggerId.ParametersInit || evArgs.EventTriggerId == EventTriggerId.ParametersLoad) {
                if (evArgs.EventTriggerId == EventTriggerId.ParametersInit) {
                    // The flag is re-read on Init before the path is resolved, because the path
                    // depends on it.
                    LoadFixedPluginSettings();
                }
                // Recorded so that a later ChangeGlobalFlag flushes to the file that was actually
                // loaded.
                CurrentSettingsFilePath = GetSettingsFilePath(evArgs.Profile.Name);
                // A failed read cancels the event only when the host runs as a service and the
                // settings cannot fall back to defaults; interactively, a failed read is ignored.
                if (!ParametersLoad(evArgs, CurrentSettingsFilePath) && ScanToPDFInstance.IsService) {
                    if (!PlugInSettings.CanBeDefaultedInUnattendedMode) {
                        evArgs.Cancel = true;
                        if (ScanToPDFInstance.TraceSwitch.TraceVerbose) {
                                ScanToPDFInstance.WriteLine(Name, string.Format("Failure to read: {0} - Trigger Service Termination", CurrentSettingsFilePath));
                            }
                    }
                }
            } else if (evArgs.EventTriggerId == EventTriggerId.ParametersFlush) {
                // Writes to the named profile's path, which may differ from
                // CurrentSettingsFilePath.
                string settingsPath = GetSettingsFilePath(evArgs.Profile.Name);
                ParametersFlush(evArgs, settingsPath);
            } else {
                // Create, copy, rename and delete all need a profile name; without one nothing
                // happens.
                if (evArgs.Profile == null || string.IsNullOrEmpty(evArgs.Profile.Name)) {
                    return; // Defaults - not applicable.
                }
                string sourceFilePath = GetSettingsFilePath(evArgs.Profile.Name);
                FileInfo sourceFile = new FileInfo(sourceFilePath);
                // A missing source ends copy, rename and delete, while create continues and writes
                // the file.
                if ((evArgs.EventTriggerId == EventTriggerId.ParametersCopy || evArgs.EventTriggerId == EventTriggerId.ParametersDelete || evArgs.EventTriggerId == EventTriggerId.ParametersRename) && !sourceFile.Exists) {
                    return; // trivially "handled"
                }
                string destFilePath = string.Empty;
                FileInfo destFile = null;
                // The destination is only resolved when a destination profile name is given.
                if (!string.IsNullOrEmpty(evArgs.DestinationProfileName)) {
                    destFilePath = GetSettingsFilePath(evArgs.DestinationProfileName);
                    destFile = new FileInfo(destFilePath);
                }
                if (evArgs.EventTriggerId == EventTriggerId.ParametersCopy ||
                    evArgs.EventTriggerId == EventTriggerId.ParametersRename) {
                    if (string.IsNullOrEmpty(destFilePath)) {
                        return; // bad inputs
                    }
                }
                // When both resolve to the same file nothing is done. For example, copying "A" to
                // "B" for a plug-in that does not follow profiles resolves both to Default.xml, so
                // the shared file is left alone.
                if (!string.IsNullOrEmpty(sourceFilePath) &&
                    !string.IsNullOrEmpty(destFilePath) &&
                    (sourceFilePath == destFilePath) ) {
                    return;
                }
                if (!string.IsNullOrEmpty(sourceFilePath)) {
                    try {
                        switch (evArgs.EventTriggerId) {
                            case EventTriggerId.ParametersCreate: {
                                // PlugInSettings serves as a factory for a fresh settings object,
                                // which is saved to the profile's path after making sure its
                                // folder exists.
                                IPlugInSettings newSettings = PlugInSettings.Create();
                                if (newSettings != null && EnsureFolderExist(sourceFile.DirectoryName)) {
                                    newSettings.SaveToXMLFile(sourceFilePath);
                                }
                                break;
                            }
                            case EventTriggerId.ParametersCopy: {
                                // The copy is made through a settings object (load from source,
                                // save to destination), so the new file is written by the settings
                                // class rather than copied byte for byte.
                                IPlugInSettings newSettings = PlugInSettings.Create();
                                if (newSettings != null && EnsureFolderExist(destFile.DirectoryName)) {
                                    newSettings.LoadFromXMLFile(sourceFilePath);
                                    newSettings.SaveToXMLFile(destFilePath);
                                }
                                break;
                            }
                            case EventTriggerId.ParametersRename: {
                                if (!string.IsNullOrEmpty(destFilePath)  && EnsureFolderExist(destFile.DirectoryName)) {
                                    // File.Move throws if the destination already exists. The
                                    // catch below absorbs that, and the source file is then kept.
                                    File.Move(sourceFilePath, destFilePath);
                                }
                                break;
                            }
                            case EventTriggerId.ParametersDelete: {
                                        // The selector deletes the profile file itself. A plug-in
                                        // that follows profiles deletes its file and then tries to
                                        // remove the folder; other plug-ins keep their shared
                                        // Default.xml.
                                        if (modId == ScanToPDFModule.ScanToPDFModuleID.DocumentProfileSelector) {
                                            if (ScanToPDFInstance.TraceSwitch.TraceVerbose) {
                                                ScanToPDFInstance.WriteLine(InternalName, string.Format("Delete Profile: {0}", sourceFilePath));
                                            }
                                            File.Delete(sourceFilePath);
                                        } else if (IsDocumentProfileDependent) {
                                            if (ScanToPDFInstance.TraceSwitch.TraceVerbose) {
                                                ScanToPDFInstance.WriteLine(InternalName, string.Format("Delete Profile Settings file: {0}", sourceFilePath));
                                            }
                                            File.Delete(sourceFilePath);
                                            // The folder is the plug-in data folder, so it is
                                            // removed only when no file remains in it. For
                                            // example, an existing Default.xml keeps it.
                                            DeleteDirectory(sourceFile.DirectoryName);
                                        }
                                break;
                            }
                        }
                    } catch {
                    }
                }
            }
        }

        /// <summary>
        /// An empty path returns false without reading. The page reloads only after a successful
        /// read, so it never shows half-read data.
        /// </summary>
        protected virtual bool ParametersLoad(ParametersManagementEventArgs evArgs, string currentSettingsPath) {
            bool result = false;
            if (!string.IsNullOrEmpty(currentSettingsPath)) {
                if (ScanToPDFInstance.TraceSwitch.TraceVerbose) {
                    ScanToPDFInstance.WriteLine(InternalName, "ParametersLoad settings: " + currentSettingsPath);
                }
                result = PlugInSettings.LoadFromXMLFile(currentSettingsPath);
                if (result && SettingsPageValid) {
                    PropertyPage.LoadData();
                }
            }
            return result;
        }

        /// <summary>
        /// Pending page edits are pushed into PlugInSettings before saving, so the file includes
        /// them. An empty path writes nothing and still returns true.
        /// </summary>
        protected virtual bool ParametersFlush(ParametersManagementEventArgs evArgs, string settingsPath) {
            bool result = true;
            if (!string.IsNullOrEmpty(settingsPath)) {
                if (SettingsPageValid) {
                    if (PropertyPage.ShouldFlush) {
                        PropertyPage.FlushData();
                    }
                }
                if (ScanToPDFInstance.TraceSwitch.TraceVerbose) {
                    ScanToPDFInstance.WriteLine(InternalName, "ParametersFlush settings:" + settingsPath);
                }
                result = PlugInSettings.SaveToXMLFile(settingsPath);
            }
            return result;
        }

        /// <summary>
        /// Create does nothing if the folder already exists. A null or invalid path throws inside
        /// the try and gives false.
        /// </summary>
        protected bool EnsureFolderExist(string folderPath) {
            try {
                DirectoryInfo di = new DirectoryInfo(folderPath);
                di.Create();
                return di.Exists;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Removes a folder only if it directly holds no files, after first handling its subfolders
        /// depth-first. Directory.Delete with recursive false throws while anything remains, such
        /// as a subfolder still holding a file, and that exception reaches the catch in
        /// ParametersManagement.
        /// </summary>
        private bool DeleteDirectory(string folderPath) {
            bool result = false;
            string[] files;
            string[] subFolders;
            files =Directory.GetFiles(folderPath);
            if ((files != null) && (files.Length > 0)) {
                return false;
            }
            subFolders = Directory.GetDirectories(folderPath);
            foreach (string subFolder in subFolders) {
                DeleteDirectory(subFolder);
            }
            Directory.Delete(folderPath, false);
            return result;
        }
    }
}
