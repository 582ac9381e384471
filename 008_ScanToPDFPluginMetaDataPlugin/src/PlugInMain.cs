/*
 * Shows a metadata dialog when the host application saves a document, and copies the entered
 * values into the host's global variables. Load subscribes six handlers to host events, records
 * the current document profile and reads an XML settings file; Unload removes the same handlers.
 * The dialogAlreadyShown flag is shared by the dialog method and by the scan-button, end-of-batch
 * and cancelled-save handlers, which clear it. Localised strings are looked up with a language
 * suffix and fall back to the neutral resources.
 */
namespace ScanToPDF.Plugin.MetaDataPlugin {
	using System;
	using System.IO;
	using System.Reflection;
	using System.Collections;
	using System.Resources;
	using System.Xml;
	using System.Windows.Forms;
	using System.Diagnostics;

	[ScanToPDFPlugInAttribute()]
	public class PlugInMain : IScanToPDFPlugIn, IScanToPDFPlugInLicence {

		/// <summary>
		/// Name of the settings element whose folder attribute ImportFromXmlElement reads.
		/// </summary>
		private const string cstDefinitions = "Definitions";

		#region Public properties
		public string Name {
			get { return "MetaData"; }
		}

		public string Comment {
			get { return "Asks for the document's metadata when saving"; }
		}
		#endregion

		#region Internal properties

		internal IScanToPDF mainForm = null;
		/// <summary>
		/// Starts as the host's current language and is replaced whenever the host raises its
		/// language event.
		/// </summary>
		internal Vallator.Core.Localisation.ILanguage plugInLanguage = ScanToPDF.Language.CurrentLanguage;
		internal string plugInDocumentType = string.Empty;

		internal static string PlugInFolder {
			get {
				string folderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
				// The longer "file:\" prefix is tested first, because the bare "file:" test would
				// also match it and leave a leading backslash.
				if (folderPath.StartsWith("file:\\")) {
					folderPath = folderPath.Substring(6);
				} else if (folderPath.StartsWith("file:")) { // Mono: "file:/folder"
					folderPath = folderPath.Substring(5);
				}

				return folderPath;
			}
		}

		#endregion
		#region Private members
		private bool dialogAlreadyShown = false;
		#endregion

		public PlugInMain() {}

		public void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs) {
			// This local hides the field until the assignment below stores it.
			IScanToPDF mainForm = plugInLoadEventArgs.ScanToPDFInstance;

			// Uses the host's trace level, so the plug-in's trace output is filtered the same way.
			Vallator.Core.Trace.TraceHelper.TraceSwitch.Level = mainForm.TraceSwitch.Level;

			Vallator.Core.Trace.TraceHelper.WriteLineIf(TraceLevel.Info, "[MetaData] Loading...");

			this.mainForm = mainForm;
		mainForm.plugInLoadLanguageDependentResources += new EventHandler<Vallator.Core.Localisation.LanguageEventArgs>(
			LoadLanguageDependentStuff);
		mainForm.plugInDocumentProfileChanged += new EventHandler<DocumentProfileEventArgs>(
			DocumentTypeChanged);
		mainForm.plugInShowMetaDataDialog += new EventHandler<DocumentDialogEventArgs>(
			ShowMetaDataDialog);
		mainForm.plugInButtonClick += new EventHandler<ButtonClickEventArgs>(
			ButtonClick);
		mainForm.plugInEndOfSaveBatch += new EventHandler<EndOfSaveBatchEventArgs>(
			EndOfSaveBatch);
		mainForm.plugInSaveCancelled += new EventHandler<SaveCancelledEventArgs>(
			SaveCancelled);

			// The profile-changed handler only updates this on later changes, so the starting
			// value is read here.
			plugInDocumentType = mainForm.DocumentProfile;

			LoadSettings();
		}

		public void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs) {

			Vallator.Core.Trace.TraceHelper.WriteLineIf(TraceLevel.Info, "[MetaData] Unloading...");

		// Removal works with new delegate instances because delegates compare equal when they have
		// the same target and method.
		mainForm.plugInLoadLanguageDependentResources -= new EventHandler<Vallator.Core.Localisation.LanguageEventArgs>(
			LoadLanguageDependentStuff);
		mainForm.plugInDocumentProfileChanged -= new EventHandler<DocumentProfileEventArgs>(
			DocumentTypeChanged);
		mainForm.plugInShowMetaDataDialog -= new EventHandler<DocumentDialogEventArgs>(
			ShowMetaDataDialog);
		mainForm.plugInButtonClick -= new EventHandler<ButtonClickEventArgs>(
			ButtonClick);
		mainForm.plugInEndOfSaveBatch -= new EventHandler<EndOfSaveBatchEventArgs>(
			EndOfSaveBatch);
		mainForm.plugInSaveCancelled -= new EventHandler<SaveCancelledEventArgs>(
			SaveCancelled);
		}

		internal string GetResourceString(string key) {

			// With Name "MetaData" this becomes "ScanToPDF.Plugin.MetaData.Strings".
			string resourceNamespace = string.Format("ScanToPDF.Plugin.{0}.Strings", Name);
			string result = string.Empty;
			try {
				result = LoadString(this.GetType(), plugInLanguage, resourceNamespace, key);
			} catch {
				result = LoadString(this.GetType(), ScanToPDF.Language.CurrentLanguage, resourceNamespace, key);
			}

			return result;
		}

		private void LoadLanguageDependentStuff(object sender, Vallator.Core.Localisation.LanguageEventArgs e) {
			plugInLanguage = e.Localiser.Language;
		}

		private void DocumentTypeChanged(object sender, DocumentProfileEventArgs e) {
			plugInDocumentType = e.DocumentProfile;
		}

		// The host asks at each save; the dialog's answer goes back in e.DialogResult.
		private void ShowMetaDataDialog(object sender, DocumentDialogEventArgs e) {
			// A fresh empty table is passed in, and only the OK/not-OK outcome is reported back to
			// the host.
			Hashtable metaData = new Hashtable();
			e.DialogResult = ShowMetaDataDialog(mainForm.ScanToPDFUI.IWin32Window, ref metaData) == DialogResult.OK;
		}

		public DialogResult ShowMetaDataDialog(IWin32Window owner, ref Hashtable metaData) {

			MetaDataDialog dialog = null;
			try {
				dialog = new MetaDataDialog(this);
			} catch {
				return DialogResult.OK;
			}

			dialog.MetaData = metaData;

			// Defaults to OK, so when the dialog is skipped the save proceeds and metaData keeps
			// the caller's values.
			DialogResult result = DialogResult.OK;
			// ShowForEachDocument shows the dialog on every save. ShowAtStart shows it only until
			// dialogAlreadyShown is set, which the scan button, the end of a batch or a cancelled
			// save resets.
			if ((dialog.DisplayMode == MetaDataDialog.DisplayModes.ShowForEachDocument) ||
				((dialog.DisplayMode == MetaDataDialog.DisplayModes.ShowAtStart) && (!dialogAlreadyShown))) {
				result = dialog.ShowDialog(owner);
				dialogAlreadyShown = true;
			}

			if (result == DialogResult.OK) {

				// On any other result the caller's table is left in place.
				metaData = dialog.MetaData;
            }

            // Some global vars may have been filled by default values defined in XML
            // => Update vars in order to make them available in all plug-ins
            foreach (string varName in metaData.Keys) {
                try {
                    // A failure on one key is ignored so the remaining keys are still written.
                    mainForm.GlobalVars.Write(varName, metaData[varName]);
                } catch {
                }
            }

			return result;
		}

		private void ButtonClick(object sender, ButtonClickEventArgs e) {

			// Only the scan toolbar button clears the flag, so the next save shows the dialog
			// again in ShowAtStart mode.
			if (e.ButtonName == "tbScanButton") {
				dialogAlreadyShown = false;
			}
		}

		private void EndOfSaveBatch(object sender, EndOfSaveBatchEventArgs e) {
			dialogAlreadyShown = false;
		}
		
		private void SaveCancelled(object sender, SaveCancelledEventArgs e) {
			dialogAlreadyShown = false;
		}

		private string relativeXmlFilesFolder = string.Empty;
		internal string DefinitionsFolder {
			get {
				// With no folder set, this gives "<PlugInFolder>/MetaData". Otherwise the
				// configured folder is resolved against the plug-in folder.
				if (relativeXmlFilesFolder == string.Empty) {
					return PlugInFolder + Path.DirectorySeparatorChar + this.Name;
				} else {
					return Vallator.Core.GlobalHelper.GetPathRelativeTo(relativeXmlFilesFolder, PlugInFolder);
				}
			}
		}

		private void LoadSettings() {
			try {
				// Reads "MetaData.xml" beside the plug-in assembly. Errors are swallowed so that
				// loading the plug-in still completes.
				LoadPlugInSettings(PlugInFolder + Path.DirectorySeparatorChar + this.Name + ".xml");
 			} catch {
			}
		}

		internal void LoadPlugInSettings(string xmlSettingsFilePath) {

			Vallator.Core.Trace.TraceHelper.WriteLineIf(TraceLevel.Verbose, "[MetaData] xmlSettingsFilePath:" + xmlSettingsFilePath);

			// A missing file is silent and leaves the default definitions folder.
			if (File.Exists(xmlSettingsFilePath)) {
				try {
					LoadFromXMLFile(xmlSettingsFilePath);
				} catch (Exception e) {
					Vallator.Core.Trace.TraceHelper.WriteLineIf(TraceLevel.Error, "[MetaData] An unhandled exception has been thrown by trying to load file " + xmlSettingsFilePath + "\n" + e.Message);
				}
			}
		}

		#region Load from XML settings file

		private void LoadFromXMLFile(string xmlFilePath) {
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external resources that the file references are not fetched while
			// it loads.
			xmlDoc.XmlResolver = null;

			try {
				xmlDoc.Load(xmlFilePath);
				XmlElement element = xmlDoc.DocumentElement;
				ImportFromXmlElement(element);
			} catch {
			}
		}

		public void ImportFromXmlElement(XmlElement element) {

			if (element != null) {
				
				// Only direct children are scanned. If several Definitions elements have a folder
				// attribute, the last one wins.
				foreach (XmlNode child in element.ChildNodes) {

					if (child.LocalName == cstDefinitions) {
						try {
							// When the attribute is missing, the indexer returns null and the
							// exception is caught, so the previous folder is kept.
							relativeXmlFilesFolder = Convert.ToString(child.Attributes["folder"].InnerText);
							Vallator.Core.Trace.TraceHelper.WriteLineIf(TraceLevel.Verbose, "[MetaData] this.relativeXmlFilesFolder:" + relativeXmlFilesFolder);
						} catch {
						}
					}
				}
			}
		}

		#endregion
		#region Utilities

		private static string LoadString(Type resourceAssemblyType, Vallator.Core.Localisation.ILanguage language, string stringNameSpace, string key) {

			string result = string.Empty;
			ResourceManager manager = null;
			Assembly assembly = Assembly.GetAssembly(resourceAssemblyType);

			try {
				// The language's suffix is appended to the base name to select the localised
				// resource set.
				string s = stringNameSpace + language.ResourceSuffix;
				manager = new ResourceManager(s, assembly);
				result = manager.GetString(key);
			} catch {
			}

			// An empty or null result from the language-specific resources falls back to the neutral
			// resource set under the bare base name.
			if (string.IsNullOrEmpty(result)) {
				try {
					manager = new ResourceManager(stringNameSpace, assembly);
					result = manager.GetString(key);
				} catch {
				}
			}

			// A key missing from both resource sets yields null. Literal backslash-n sequences in
			// the text become real line breaks.
			if (result != null)
				return result.Replace(@"\n", "\n");
			else
				return null;
		}

		public bool IsLicenced {
			get { return false; }
		}

		#endregion

	}
}
