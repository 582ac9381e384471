/*
 * Hooks into the ScanToPDF host's events to suggest PDF save paths, read barcodes and average
 * brightness for each scanned page, and split a batch into separate documents. Load subscribes the
 * handlers, reads the plug-in XML to find the folder of per-document-type settings files, and
 * loads the file for the current document type; Unload unsubscribes and writes the settings back.
 * While scanning, ProcessBitmap measures a page and publishes its barcodes as host global
 * variables, and ProcessFile then stores those results under the page's saved image path;
 * ClearBatch drops them again. At save time GetImagesToSave picks the next group of pages,
 * ShowPDFFilePathDialog asks the primary and then the alternate FileNamer for a path, and
 * FileSaved commits the increment counter only when that suggested path was actually used.
 * ProcessBitmap must run before ProcessFile for the same page, because the two share the
 * returnedBarcodes and avPageBrightness fields.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Vallator.Core;
using Vallator.Core.Trace;
using Vallator.Imaging;
using Vallator.Twain;
using ScanToPDF;
using ScanToPDF.Core;
using System.Runtime.InteropServices;
using Vallator.Core.SecurityLib;

namespace ScanToPDF.Plugin.FileNamer
{
	[ScanToPDFPlugIn]
	public partial class PlugInMain : IScanToPDFPlugIn, IScanToPDFPlugInPDFPath, IScanToPDFPlugInSettings, IScanToPDFPlugInImageSaveSelection, IScanToPDFPlugInAppendChoice, IScanToPDFPlugInLicence
	{
		
		#region Constructor and Variable

		/// <summary>
		/// Element name in the plug-in settings file; its "folder" attribute holds the folder of
		/// the per-document-type settings files, relative to the plug-in folder.
		/// </summary>
		private const String cstDefinitions = "Definitions";
		/// <summary>
		/// Host global variable names that FlushFirstSourceImagePath fills when pages are imported
		/// from files, and that StartOfBatch clears so stale values never survive into a new batch.
		/// </summary>
		private const String sourceImagePathVarName = "sourceimagefilepath";
		private const String sourceImageFileNameVarName = "sourceimagefilename";
		private const String sourceImageFileNameWithoutExtensionVarName = "sourceimagefilenamewithoutextension";
		/// <summary>
		/// Static so that the static ScanToPDFInstance property can reach the host; it is set in
		/// Load and stays null until then.
		/// </summary>
		private static IScanToPDFMain mainForm = null;
		
		internal static IScanToPDFMain ScanToPDFInstance
		{
			get { return PlugInMain.mainForm; }
		}

		/// <summary>
		/// Language used by GetResourceString; replaced each time the host raises its language
		/// event.
		/// </summary>
		internal ScanToPDF.Language plugInLanguage = ScanToPDF.Language.CurrentLanguage;
		/// <summary>
		/// Full path of FileNamer.xml in the plug-in folder, set by LoadSettings and reused by
		/// SaveSettings.
		/// </summary>
		private string plugInXmlSettingsFilePath = String.Empty;
		/// <summary>
		/// Absolute folder holding the document-type files; GetCurrentXMLPathFromDocumentType
		/// builds every settings path from it, so it must be set before DocumentTypeChanged runs.
		/// </summary>
		private String aboluteXmlFilesFolder = String.Empty;
		private String relativeXmlFilesFolder = String.Empty;
		/// <summary>
		/// Full path of the document-type settings file in use while loaded; DocumentTypeChanged
		/// replaces it, and SaveSettings reduces it to a bare file name before writing the plug-in
		/// settings.
		/// </summary>
		private String currentXmlFilePath = String.Empty;

		internal DocumentSettings documentSettings = new DocumentSettings();				
		/// <summary>
		/// Counter value the FileNamer advanced while building the last suggestion; it is copied
		/// into documentSettings.incrementValue only by FileSaved, so a renamed save does not
		/// consume a number.
		/// </summary>
		private long tempIncrementValue = 0;
		/// <summary>
		/// Last suggested path, compared case-insensitively in FileSaved to decide whether the
		/// suggestion was accepted.
		/// </summary>
		private String suggestionFilePath = String.Empty;

		#region Barcode stuff

		/// <summary>
		/// Global variable key holding the first barcode of a page, kept alongside the numbered
		/// variables for compatibility.
		/// </summary>
		internal static readonly String BarcodeString = "%barcode%";
		/// <summary>
		/// Barcodes read from the latest bitmap, either a String or a String[]; held until
		/// ProcessFile stores them under that page's file path. Null means nothing was read.
		/// </summary>
		private Object returnedBarcodes = null;

		#endregion

		/// <summary>
		/// Image paths left out of the current group (blank, black or separator pages);
		/// DeleteSeparatorPages removes them from the host after a save or when a group comes out
		/// empty.
		/// </summary>
		private ArrayList deletionList = new ArrayList();
		/// <summary>
		/// Either the primary or the alternate FileNamer, chosen by ShowPDFFilePathDialog before
		/// GetPath runs.
		/// </summary>
		private FileNamer currentFileNamer = null;
		private String lastPathSaved = String.Empty;
		/// <summary>
		/// Maps a page's image file path to the barcodes read from it (String or String[]).
		/// </summary>
		private Hashtable barcodeValues = new Hashtable();

		#endregion

		#region Properties

		public String Name
		{
			get { return "FileNamer"; }
		}
				
		/// <summary>
		/// Casts the host to MainFrame; true when pages come from imported files rather than a
		/// scanner.
		/// </summary>
		private Boolean ScanFromFile
		{
			get { return ((ScanToPDF.MainFrame)mainForm).ScanFromFile; }
		}
		#endregion

		#region IScanToPDFPlugIn interface

		public override String ToString()
		{
			return Name;
		}

		/// <summary>
		/// Order matters here: mainForm is stored before the handlers can fire, and LoadSettings
		/// runs before DocumentTypeChanged because the latter builds its path from the folder that
		/// LoadSettings resolves.
		/// </summary>
		public void Load(IScanToPDFMain mainForm)
        {
            // Copies the host's trace level so this plug-in's trace output follows the host
            // setting.
            Vallator.Core.Trace.TraceHelper.TraceSwitch.Level = mainForm.TraceLevel;
            TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Info, "[FileNamer] Loading...");

			PlugInMain.mainForm = mainForm;

			mainForm.plugInLoadLanguageDependentStuff += new PlugInLoadLanguageDependentStuffEvent(LoadLanguageDependentStuff);
			mainForm.plugInDocumentTypeChanged += new PlugInDocumentTypeChangedEvent(DocumentTypeChanged);
			mainForm.plugInFileSaved += new PlugInFileSavedEvent(FileSaved);
			mainForm.plugInClearBatch += new PlugInClearBatchEvent(ClearBatch);
			mainForm.plugInImportBitmap += new PlugInImportBitmapEvent(ImportBitmap);
			mainForm.plugInScannedBitmap += new PlugInScannedBmpEvent(ProcessBitmap);
			mainForm.plugInScannedFile += new PlugInScannedFileEvent(ProcessFile);
			mainForm.plugInStartOfBatch += new PlugInStartOfBatchEvent(StartOfBatch);
			mainForm.plugInEndOfBatch += new PlugInEndOfBatchEvent(EndOfBatch);
			mainForm.plugInSaveFileDialogFileOk += new CancelEventHandler(saveFileDialogFileOk);

			LoadSettings();
			// The settings object gets its back-reference before DocumentTypeChanged loads the
			// first document-type file into it.
			documentSettings.plugInMain = this;
			DocumentTypeChanged(PlugInMain.mainForm.DocumentType);
		}

		/// <summary>
		/// Each removal uses a new delegate, which still matches because delegates over the same
		/// method and instance compare equal; settings are written only after every handler is
		/// detached.
		/// </summary>
		public void Unload()
		{
			TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Info, "[FileNamer] Unloading...");
			mainForm.plugInLoadLanguageDependentStuff -= new PlugInLoadLanguageDependentStuffEvent(LoadLanguageDependentStuff);
			mainForm.plugInDocumentTypeChanged -= new PlugInDocumentTypeChangedEvent(DocumentTypeChanged);
			mainForm.plugInFileSaved -= new PlugInFileSavedEvent(FileSaved);
			mainForm.plugInClearBatch -= new PlugInClearBatchEvent(ClearBatch);
			mainForm.plugInImportBitmap -= new PlugInImportBitmapEvent(ImportBitmap);
			mainForm.plugInScannedBitmap -= new PlugInScannedBmpEvent(ProcessBitmap);
			mainForm.plugInScannedFile -= new PlugInScannedFileEvent(ProcessFile);
			mainForm.plugInStartOfBatch -= new PlugInStartOfBatchEvent(StartOfBatch);
			mainForm.plugInEndOfBatch -= new PlugInEndOfBatchEvent(EndOfBatch);
			mainForm.plugInSaveFileDialogFileOk -= new CancelEventHandler(saveFileDialogFileOk);

			SaveSettings();
		}

		private void LoadSettings()
		{
			// E.g. the plug-in folder plus a separator plus "FileNamer" plus ".xml".
			this.plugInXmlSettingsFilePath = PlugInFolder + System.IO.Path.DirectorySeparatorChar + Name + ".xml";
			try
			{
				LoadPlugInSettings(this.plugInXmlSettingsFilePath);
				String path;
				// With no folder configured, the default is a "FileNamer" subfolder next to the
				// plug-in, written as ".\FileNamer" and resolved against the plug-in folder.
				if (this.relativeXmlFilesFolder != String.Empty)
				{
					path = this.relativeXmlFilesFolder;
				}
				else
				{
					path = "." + System.IO.Path.DirectorySeparatorChar + this.Name;
				}

				this.aboluteXmlFilesFolder = GlobalHelper.GetPathRelativeTo(path, PlugInFolder);
			}
			catch {	}
			
			// A non-empty value here is treated as a file name inside the resolved folder and
			// turned into a full path before loading.
			if (this.currentXmlFilePath != String.Empty)
			{
				this.currentXmlFilePath = this.aboluteXmlFilesFolder + System.IO.Path.DirectorySeparatorChar + this.currentXmlFilePath;
				documentSettings.LoadSettings(this.currentXmlFilePath);
			}
		}

		private void SaveSettings()
		{
			try
			{
				// The document-type file is written first, while currentXmlFilePath still holds
				// the full path needed to locate it.
				if (this.currentXmlFilePath != String.Empty)
				{
					documentSettings.SaveSettings(this.currentXmlFilePath);
				}
			}
			catch { }

			try
			{
				//	Save only the FileName in the settings
				this.currentXmlFilePath = System.IO.Path.GetFileName(this.currentXmlFilePath);

				SavePlugInSettings(this.plugInXmlSettingsFilePath);

			}
			catch {	}
		}

		/// <summary>
		/// A missing file leaves the current fields unchanged; load errors are only traced.
		/// </summary>
		internal void LoadPlugInSettings(string xmlSettingsFilePath)
		{
            TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose, "[FileNamer] xmlSettingsFilePath:" + xmlSettingsFilePath);

			if (System.IO.File.Exists(xmlSettingsFilePath))
			{
				try
				{
					LoadFromXMLFile(xmlSettingsFilePath);
				}
				catch (Exception exc)
				{
                    TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Error, "[FileNamer] An unhandled exception has been thrown by trying to load file " + xmlSettingsFilePath + "\n" + exc.Message);
				}
			}
		}

		internal void SavePlugInSettings(string xmlSettingsFilePath)
		{
			// The directory is created only when the file does not exist yet; a failing write in
			// SaveToXMLFile throws back to SaveSettings, which swallows it.
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(xmlSettingsFilePath);
			if (fileInfo.Exists == false)
			{
				// Create the directory
				try
				{
					System.IO.Directory.CreateDirectory(fileInfo.DirectoryName);
				}
				catch { }
			}
			SaveToXMLFile(xmlSettingsFilePath);
		}

		private void LoadFromXMLFile(string xmlFilePath)
		{
			XmlDocument doc = new XmlDocument();
			// With a null resolver, XmlDocument does not fetch external DTDs or entities while
			// loading.
			doc.XmlResolver = null;

			try
			{
				doc.Load(xmlFilePath);
				XmlElement singleElement = doc.DocumentElement;
				this.ImportFromXmlElement(singleElement);
			}
			catch { }
		}

		public void SaveToXMLFile(string xmlFilePath)
		{
			XmlDocument xmldoc = new XmlDocument();
           
			// Create the main element
			XmlElement xmlFilenameScene = this.ExportToXmlElement(xmldoc);

			// Insert this element into the XML document
			xmldoc.AppendChild(xmlFilenameScene);
			
			// Save the document to a file
			xmldoc.Save(xmlFilePath);
		}

		/// <summary>
		/// Only children named Definitions are read, and the last one wins; a missing "folder"
		/// attribute throws and is caught, leaving the previous value.
		/// </summary>
		public void ImportFromXmlElement(XmlElement element)
		{
			if (element != null)
			{
				foreach (XmlElement childElement in element.ChildNodes)
				{
					if (childElement.LocalName == cstDefinitions)
					{
						try
						{
							this.relativeXmlFilesFolder = Convert.ToString(childElement.Attributes["folder"].InnerText);
						}
						catch { }
					}
				}
			}
		}

		/// <summary>
		/// The Definitions element is written only when a folder was configured, so the default
		/// folder is stored as absent rather than as an explicit value.
		/// </summary>
		public XmlElement ExportToXmlElement(XmlDocument doc)
		{
			// Create all attributes of root element
			XmlElement root = doc.CreateElement(@"Plug-In");

			if (this.relativeXmlFilesFolder != String.Empty)
			{
                XmlAttribute folderAttribute;
				// Create the appropriate Definitions section
				XmlElement definitionsElement = doc.CreateElement(cstDefinitions);
				folderAttribute = doc.CreateAttribute("folder");
				folderAttribute.InnerText = relativeXmlFilesFolder;
				definitionsElement.Attributes.Append(folderAttribute);
				root.AppendChild(definitionsElement);
			}

			// And return it
			return root;			
		}
		#endregion

		#region Language
		
		/// <summary>
		/// Raised by the host when the UI language changes; later resource lookups use the new
		/// language.
		/// </summary>
		private void LoadLanguageDependentStuff(ScanToPDF.Language language)
		{
            TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose, "[FileNamer] LoadLanguageDependentStuff (" + language + ")");
			plugInLanguage = language;
		}

		/// <summary>
		/// Resource base name is "ScanToPDF.Plugin.FileNamer.Strings"; if the lookup in the plug-in
		/// language throws, it is retried in the host's current language.
		/// </summary>
		internal String GetResourceString(String key)
		{			
			String resourceNamespace = String.Format(@"{0}.Strings", "ScanToPDF.Plugin." + Name);
			String value = String.Empty;

			try
			{
				value = LoadString(this.GetType(), plugInLanguage, resourceNamespace, key);
			}
			catch
			{
				value = LoadString(this.GetType(), Language.CurrentLanguage, resourceNamespace, key);
			}

			return value;
		}

		/// <summary>
		/// Looks the key up first under the base name with the language's ResourceSuffix appended,
		/// then under the plain base name when that gives null or empty; each attempt swallows its
		/// own exceptions.
		/// </summary>
		private static String LoadString(Type resourceAssemblyType, Language language, String stringNameSpace, String key)
		{
			// Get the resource assembly
			String resString = String.Empty;
			System.Resources.ResourceManager rm = null;
			Assembly resAssembly = Assembly.GetAssembly(resourceAssemblyType);

			try
			{
				String spaceWithSuffix = stringNameSpace + language.ResourceSuffix;
				rm = new System.Resources.ResourceManager(spaceWithSuffix, resAssembly);
				resString = rm.GetString(key);
			}
			catch {	}
						
			if (String.IsNullOrEmpty(resString))
			{
				try
				{
					rm = new System.Resources.ResourceManager(stringNameSpace, resAssembly);
					resString = rm.GetString(key);
				}
				catch { }
			}
			
			// Literal backslash-n sequences in the resources become real line breaks; null means
			// neither lookup found the key.
			if (resString != null)
				return resString.Replace("\\n", "\n");
			else
				return null;
		}
		
		#endregion
		
		#region PlugInFolder
		private static String PlugInFolder
		{
			get
			{
				String returnedPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);

				// For internet
				if (returnedPath.StartsWith("file:\\"))
				{
					returnedPath = returnedPath.Substring(6);
				}

				return returnedPath;
			}

		}
		#endregion

		#region IScanToPDFPlugInLicence Members
		public bool IsLicenced
		{
			get
			{
				return false;
			}
		}
		#endregion

		/// <summary>
		/// True only when the host lists a plug-in named "BatchMode"; any failure reading the list
		/// counts as false, which makes GetImagesToSave hand the whole list back as one document.
		/// </summary>
		private bool CanDoBatch
		{
			get 
			{
				try
				{
					System.Collections.ArrayList pluginsNames = new ArrayList(ScanToPDFInstance.PlugInNames);

					return pluginsNames.Contains("BatchMode");
				}
				catch
				{
					return false;
				}
			}
		}

		#region IScanToPDFPlugInPDFPath Member
		/// <summary>
		/// Returns true when the host can use saveFilePath without showing its own dialog. The
		/// alternate FileNamer is tried only when the primary gives no suggestion and the alternate
		/// is active; whichever path results is remembered for FileSaved.
		/// </summary>
		public bool ShowPDFFilePathDialog(IWin32Window owner, out DialogResult dialogResult, String defaultSaveFolder, object[] images, out String saveFilePath)
		{
			dialogResult = DialogResult.OK;
			
			this.currentFileNamer = this.documentSettings.fileNamer;

			// 
			// Process the first FileNamer
			// 
			Boolean showFileSaveDialog;
			bool ok = this.GetPath(out saveFilePath, defaultSaveFolder, images, out showFileSaveDialog);
			
			// 
			// Then the alternate, only if the first one gave no suggestion
			// 
			if ((ok == false) && (this.documentSettings.fileNamerAlt.Active))
			{
				this.currentFileNamer = this.documentSettings.fileNamerAlt; 

				this.GetPath(out saveFilePath, defaultSaveFolder, images, out showFileSaveDialog); 
			}
			this.suggestionFilePath = saveFilePath;

			return !showFileSaveDialog;
		}

		/// <summary>
		/// Returns false when the FileNamer produces no suggestion; the path then falls back to the
		/// FileNamer's default folder, else the host's folder, and the dialog is forced on.
		/// </summary>
		private bool GetPath(out String saveFilePath, String defaultSaveFolder, object[] images, out bool showFileSaveDialog)
		{
			bool ok = true;
			saveFilePath = String.Empty;

			String forcedPath = String.Empty;

			// See if there's something to override defaultSaveFolder
			forcedPath = this.currentFileNamer.GetDefaultSaveFolder();
			if (forcedPath == String.Empty)
			{
				// Take the original Source
				saveFilePath = defaultSaveFolder;
			}
			forcedPath = defaultSaveFolder;

			// Starts from the FileNamer's own preference; a failed suggestion overrides it below.
			showFileSaveDialog = this.currentFileNamer.ShowFileSaveDialog;

			try
			{
				String currentImageFile = String.Empty;

				// Get the first image file
				if ((images != null) && (images.Length > 0))
				{
					// The first image names the document; without a supplied list the host's first
					// image is used, and an empty value results when neither exists.
					currentImageFile = (string)images[0];
				}
				else 
				{
					try
					{
						currentImageFile = (string)((ArrayList)mainForm.ImageArrayList)[0];
					}
					catch { }
				}

				// The referenced increment means we can direct the fileNamer to modify this only if the suggestion is retained
				// during saving - this avoids skips when the operator modifies the filename
				this.tempIncrementValue = this.documentSettings.incrementValue;
				saveFilePath = GetSuggestedFilePath(currentImageFile, defaultSaveFolder, ref this.tempIncrementValue, images);
				
				if (saveFilePath == String.Empty)
				{
					ok = false;
					// Used the original seed
					saveFilePath = this.currentFileNamer.GetDefaultSaveFolder();
					if (saveFilePath == String.Empty)
					{
						saveFilePath = defaultSaveFolder;
					}
					if (saveFilePath != String.Empty)
					{
						// A trailing separator makes the fallback a folder for the save dialog to
						// open in, not a file name.
						saveFilePath += System.IO.Path.DirectorySeparatorChar;
					}

					// Show if not used
					showFileSaveDialog = true; 
				}
			}
			catch{}

			// Create all the directories
			if (this.currentFileNamer.AutoCreateFolder == true)
			{
				if (ok == true)
				{
					try
					{
						System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(saveFilePath));
					}	
					catch{}
				}
			}

			return ok;
		}

		/// <summary>
		/// Returns an empty string when no suggestion can be made. When the name uses a barcode, a
		/// suggestion is produced only if %barcode% is non-empty, so a page without a readable
		/// barcode falls back to the save dialog.
		/// </summary>
		private String GetSuggestedFilePath(String imageFilePath, String defaultSaveFolder, ref long refToTempIncrementValue, object[] images)
		{
			String sFilePath = String.Empty;
			try
			{
				DebugVarBag();

				if (this.currentFileNamer.IsBarcodeUsedInTheName == true)
				{
					// Take the barcode variable
					String barcodeString = (String)ScanToPDFInstance.ReadGlobalVar(PlugInMain.BarcodeString);

					// There could be a delay when registring the barcode if so take the first one on any page
					// The delay will occur only if we are looking for the barcode on every page
					if (barcodeString != null)
					{
						// In "first available on any page" mode the barcode is always re-read from
						// the images; in "every page" mode only when the current value is empty,
						// since the per-page value may not have been registered yet.
						if (((barcodeString == String.Empty) && (this.documentSettings.BarcodeReaderPageMode == BarcodeReaderPageMode.GetBarcodeOnEveryPage)) ||
							(this.documentSettings.BarcodeReaderPageMode == BarcodeReaderPageMode.GetFirstAvailableBarcodeOnAnyPAge)
							)
						{
							FlushFirstAvailableBarcode(images);
							barcodeString = (String)ScanToPDFInstance.ReadGlobalVar(PlugInMain.BarcodeString);
						}

						if ((barcodeString != null) && (barcodeString != String.Empty))
						{
							sFilePath = currentFileNamer.GetSuggestionFilePath(defaultSaveFolder, ref refToTempIncrementValue);
						}
					}
				}
				else
				{
					sFilePath = currentFileNamer.GetSuggestionFilePath(defaultSaveFolder, ref refToTempIncrementValue);
				}
			}
			catch { }
			return sFilePath;
		}

		/// <summary>
		/// ToLower makes the match case-insensitive, e.g. a saved path differing only in letter
		/// case still commits the counter. Resetting pageNumber makes the next bitmap count as page
		/// 1 for first-page barcode mode.
		/// </summary>
		private bool FileSaved(string filePath, ArrayList pagesSaved, Hashtable metaData)
		{
         if (this.suggestionFilePath.ToLower() == filePath.ToLower())
         {
            // The FileNamer suggestion is only accepted if it gets saved like we proposed it 
            // This is to avoid skipping a number if the operator decides for some reason to change it 
            this.documentSettings.incrementValue = this.tempIncrementValue;
            this.suggestionFilePath = String.Empty;
         }
         
			this.pageNumber = 0;

			//
			// Store it
			this.lastPathSaved = filePath;

			// Excluded pages are removed only after the document containing their group has been
			// saved.
			this.DeleteSeparatorPages();

			return true;
		}

		/// <summary>
		/// Asks the host to delete each queued image, then empties the queue so no path is deleted
		/// twice.
		/// </summary>
		private void DeleteSeparatorPages()
		{
			if (this.deletionList.Count > 0)
			{
				foreach (string fileToDelete in deletionList)
				{
					ScanToPDFInstance.DeleteImage(fileToDelete);
				}

				this.deletionList.Clear();
			}
		}
		
		/// <summary>
		/// A null list clears every per-page map; otherwise only the saved pages' entries are
		/// removed from the barcode, source-file and brightness maps.
		/// </summary>
		private bool ClearBatch(ArrayList pageSaved)
		{
			if (pageSaved != null)
			{
				// Data clean up at the end of a document saving process
				foreach (String filePath in pageSaved)
				{
					if (this.BarcodeValues.ContainsKey(filePath))
					{
						this.BarcodeValues.Remove(filePath);
					}

					// From the source image mapping
					if (this.importedFiles.ContainsKey(filePath))
					{
						this.importedFiles.Remove(filePath);
					}

					// And the brightness values
					if (this.BrightnessValues.ContainsKey(filePath))
					{
						this.BrightnessValues.Remove(filePath);
					}
				}
			}
			else
			{
				this.BarcodeValues.Clear();
				this.importedFiles.Clear();
				this.BrightnessValues.Clear();
			}

			return true;
		}

		/// <summary>
		/// Dumps every host global variable at verbose level; an entry whose value is null throws
		/// on ToString and is skipped.
		/// </summary>
		private void DebugVarBag()
		{
			TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose, "[FileNamer] Variable bag:");
			// Debug the plugin bag
			foreach (DictionaryEntry var in ScanToPDFInstance.GlobalVars)
			{
				try
				{
					TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose, var.Key + "=" + var.Value.ToString());
				}
				catch { }
			}
			TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose, "[FileNamer] End Variable bag");
		}

		#endregion
		
		#region Barcode Stuff
		
		public Hashtable BarcodeValues
		{
			get { return barcodeValues; }
			set { barcodeValues = value; }
		}

		/// <summary>
		/// Prefix of the numbered barcode variables barcode1, barcode2 and so on.
		/// </summary>
		internal readonly String BarcodeStringPref = "barcode";
		
		/// <summary>
		/// Clears %barcode% and barcode1 to barcode9 so values from an earlier page do not leak
		/// into the next name.
		/// </summary>
		private void RemoveBarcodesValues()
		{
            // Removes all the barcode related global variable values
			ScanToPDFInstance.RemoveGlobalVar(PlugInMain.BarcodeString);
			for (int currentBarcode = 1; currentBarcode < 10; currentBarcode++)
			{
				ScanToPDFInstance.RemoveGlobalVar(BarcodeStringPref + currentBarcode.ToString());
			}
		}
		
		/// <summary>
		/// Adds the barcode variables to vars and returns whether a usable barcode was found.
		/// Hashtable.Add throws on a repeated key, so vars must not already hold these names. A
		/// non-null value of another type adds nothing and returns true.
		/// </summary>
		private bool CollectReturnedBarcodes(object values, ref Hashtable vars)
		{
			if (values == null)
			{
				vars.Add(PlugInMain.BarcodeString, String.Empty);
				return false;
			}

			if (values is String)
			{
				vars.Add(PlugInMain.BarcodeString, values);
				vars.Add(this.BarcodeStringPref + @"1", values);
				// A single string fills both %barcode% and barcode1; an empty string counts as not
				// found.
				return ((String)values != String.Empty);
			}

			if (values is String[])
			{
				if (((String[])values).Length <= 0)
				{
					vars.Add(PlugInMain.BarcodeString, String.Empty);
					return false;
				}

				// E.g. {"", "B"} gives barcode1="", barcode2="B" and %barcode%="B", because
				// firstBarcode is replaced while it is still empty.
				String firstBarcode = String.Empty;
				int count = 1;
				foreach (String value in (String[])values)
				{
					String varName = this.BarcodeStringPref + count.ToString();
					vars.Add(varName, value);

					// For compatibility reason, barcodes are in both the new array and the older variable (%barcode%)
					if ((varName != String.Empty) && (firstBarcode == String.Empty))
					{
						firstBarcode = value;
					}
					count++;
				} 
				vars.Add(PlugInMain.BarcodeString, firstBarcode);
			}
			return true;
		}

		/// <summary>
		/// Publishes the whole path-to-barcodes map under one global variable so other parts of the
		/// host can read per-page barcodes.
		/// </summary>
		private void PublishBarcodeValues()
		{
			ScanToPDFInstance.WriteGlobalVar(@"%internalBCArray%", this.barcodeValues);
		}

		/// <summary>
		/// Walks the pages in order and publishes the variables of the first one that yields a
		/// barcode; if none does, only the cleared state remains. A null list is treated as empty.
		/// </summary>
		private void FlushFirstAvailableBarcode(object[] fileList)
		{
			this.RemoveBarcodesValues();

			Hashtable foundVars = new Hashtable();
			
			foreach (object image in (fileList ?? new object[0])) 
			{
				// The first one wins
				if (FlushBCForImageFile((String)image, ref foundVars))
				{
					FlushVars (foundVars);

					break;
				}
				// Cleared after each miss because a failed page may still have added %barcode%,
				// and the next page's Add would otherwise throw on that key.
				foundVars.Clear();
			}

			PublishBarcodeValues();
		}

		/// <summary>
		/// Publishes the barcodes of one page, writing %barcode% as empty when that page has none
		/// so the variable always exists afterwards.
		/// </summary>
		private void FlushBarcodeValues(String currentImageFile)
		{
			this.RemoveBarcodesValues();

			if (this.BarcodeValues != null)
			{
				Hashtable foundVars = new Hashtable();
				
				if (FlushBCForImageFile (currentImageFile, ref foundVars) == false)
				{
					// The check is needed because CollectReturnedBarcodes may already have added
					// an empty %barcode% when it failed.
					if (foundVars.ContainsKey(PlugInMain.BarcodeString) == false)
					{
						foundVars.Add(PlugInMain.BarcodeString, String.Empty);
					}
				}
				FlushVars (foundVars);
			}
		}

		/// <summary>
		/// False when no barcodes were stored for the page.
		/// </summary>
		private bool FlushBCForImageFile (String currentImageFile, ref Hashtable vars)
		{
			if (this.BarcodeValues.ContainsKey(currentImageFile) == true)
			{
				Object values = this.BarcodeValues[currentImageFile];
				return CollectReturnedBarcodes(values, ref vars);
			}
			
			return false;
		}

		private void FlushVars (Hashtable vars)
		{
			// Now transfer the values to the global variables
			foreach (DictionaryEntry var in vars)
			{
				// Each value is cast to String, so every entry written through here must be a
				// string.
				ScanToPDFInstance.WriteGlobalVar(var.Key.ToString(), (String)var.Value);
			}
		}
		
		/// <summary>
		/// Only the first page's source file is published; a page with no recorded source gives
		/// null values.
		/// </summary>
		private void FlushFirstSourceImagePath(object[] fileList)
		{
			// Transfer the first variable only
			String imagePath = GetImportedImage((String)fileList[0]);

			ScanToPDFInstance.WriteGlobalVar(sourceImagePathVarName, imagePath);
			ScanToPDFInstance.WriteGlobalVar(sourceImageFileNameVarName, System.IO.Path.GetFileName(imagePath));
			ScanToPDFInstance.WriteGlobalVar(sourceImageFileNameWithoutExtensionVarName, System.IO.Path.GetFileNameWithoutExtension(imagePath));
		}

		private void ClearSourceImagePath()
		{
			ScanToPDFInstance.RemoveGlobalVar(sourceImagePathVarName);
			ScanToPDFInstance.RemoveGlobalVar(sourceImageFileNameVarName);
			ScanToPDFInstance.RemoveGlobalVar(sourceImageFileNameWithoutExtensionVarName);
		}

		private String GetImportedImage(string sourceImage)
		{
			string rc = String.Empty;
			if (this.importedFiles != null)
			{
				rc = (String)this.importedFiles[sourceImage];
			}
			return rc;
		}

		/// <summary>
		/// Source file of the most recently imported bitmap; ProcessFile pairs it with the image
		/// file the host writes for that page.
		/// </summary>
		private String importedFile = String.Empty;
		/// <summary>
		/// Maps a page's image path to the file it was imported from; read by GetImportedImage,
		/// cleared by ClearBatch.
		/// </summary>
		private Hashtable importedFiles = new Hashtable();
		
		private void ImportBitmap(string filePath, int pageIndex, ref Bitmap bmp)
		{
			importedFile = filePath;
		}

		private void ScannedFile(ref string scannedFilePath)
		{
			if (this.ScanFromFile == true)
			{
				this.importedFiles.Add(scannedFilePath, this.importedFile);
			}
		}

		#endregion

		#region IScanToPDFPlugInImageSaveSelection
		#region StartOfBatch

		/// <summary>
		/// Resets the page counter so barcode first-page mode starts again, pushes this document
		/// type's save mode into the host preferences when multiple PDFs per batch are allowed, and
		/// always lets the scan proceed.
		/// </summary>
		private bool StartOfBatch(TwainCtrl twainCtrl, ref UserPreferences userPreferences, out Boolean doScan)
		{
			// Reset the page number parser
			this.pageNumber = 0;

			// Records the next folder used (next save)
			this.lastPathSaved = String.Empty;
			doScan = true;

			if (ScanToPDFInstance.MultiplePDFFilePerBatchFacilityEnabled == true)
			{
				// Push its settings into app prefs
				userPreferences.ScanPreferences.SaveMode = documentSettings.SaveMode;
			}

			// Clear var bag so that in the case there's no image processed in this batch 
			// the user won't have difficulty searching for what's happening
			this.ClearSourceImagePath();

			return false;
		}
		#endregion

		/// <summary>
		/// Shows the number of barcodes found in the status bar; the resource text is a format
		/// string that receives the count as {0}.
		/// </summary>
		private bool EndOfBatch(Object[] filePaths)
		{
			// Display the number of barcode found
			if (this.documentSettings.DoBarcode == true)
			{
				// Display the result and recover the focus to the main GUI
				string message = GetResourceString("BarcodeFound.Message");

				message = String.Format(message, GetBarcodeCount(filePaths));

				ScanToPDFInstance.SetStatusBarMessage(message);
			}

			return true;
		}

		#region GetBarcodeCount
		/// <summary>
		/// A String entry counts once when non-empty; an array counts each non-empty element, e.g.
		/// {"A", "", "B"} counts 2. Paths without an entry read as null and are skipped; an
		/// exception returns the count reached so far.
		/// </summary>
		private int GetBarcodeCount(Object[] filePaths)
		{
			if (this.barcodeValues == null)
			{
				return 0;
			}

			int countFound = 0;
			try
			{
				foreach (Object filePath in filePaths)
				{
					Object readBarcode = this.BarcodeValues[(string)filePath];
				
					if (readBarcode != null)
					{
						if (readBarcode is String)
						{
							if ((string)readBarcode != String.Empty)
							{
								countFound++;
							}
						}
						else if (readBarcode is string[])
						{
							if (((string[])readBarcode).Length > 0)
							{
								foreach (string code in (string[])readBarcode)
								{
									if (code != String.Empty)
									{
										countFound++;
                                        TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Info, "[FileNamer] bc(" + countFound.ToString() + ")=" + code);
									}
								}
							}
						}
					}
				}
			}
			catch{}
			return countFound;
		}
		#endregion

		#region BitmapProcessing and Barcode stuff
		/// <summary>
		/// 1-based count of bitmaps since the batch started or a document was saved.
		/// </summary>
		private int pageNumber = 0;
		
		
		/// <summary>
		/// Measures brightness when a blank or black separator option is on, then reads barcodes
		/// according to the page mode and republishes the barcode variables for this page.
		/// </summary>
		public void ProcessBitmap(ref Bitmap bm)
		{
			// Possible Async call
			TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose, "BarcodeBmp bmp (size)=" + bm.Size.ToString());
			
			this.pageNumber++;

			// -1 marks "not measured", so ProcessFile stores no brightness for this page.
			this.avPageBrightness = -1;
						
			if ((this.documentSettings.UseBlankPageAsSeparator == true) || (this.documentSettings.UseBlackPageAsSeparator == true))
			{
				avPageBrightness = GetAveragePageBrightness(bm);
			}

			this.returnedBarcodes = null;

			if (this.documentSettings.DoBarcode == false)
			{
				//Barcode can't be found
				return;
			}
			
			// Process the barcode reader test
			if ( ((this.documentSettings.BarcodeReaderPageMode == BarcodeReaderPageMode.GetBarcodeOnFirstPage) && (this.pageNumber == 1)) ||
					((this.documentSettings.BarcodeReaderPageMode == BarcodeReaderPageMode.GetBarcodeOnEveryPage) || (this.documentSettings.BarcodeReaderPageMode == BarcodeReaderPageMode.GetFirstAvailableBarcodeOnAnyPAge))
					)
			{
				this.returnedBarcodes = this.documentSettings.GetBarcode(ref bm);
			}
			if (this.returnedBarcodes != null)
			{
                TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose, "[FileNamer] returnedBarcodes=" + this.returnedBarcodes.ToString());
			}


			// The variables are replaced for every bitmap, so a page with no barcode still writes
			// %barcode% as empty.
			this.RemoveBarcodesValues();
			Hashtable temp = new Hashtable();
				
			this.CollectReturnedBarcodes(returnedBarcodes, ref temp);
			this.FlushVars (temp);
			temp = null;
		}

		/// <summary>
		/// Stores the measurements of the preceding ProcessBitmap under the saved image path;
		/// Hashtable.Add throws if the same path arrives twice.
		/// </summary>
		public void ProcessFile(ref String filePath)
		{
			if (ScanFromFile)
			{
				this.importedFiles.Add(filePath, importedFile);
			}
			if (this.avPageBrightness != -1)
			{
				this.BrightnessValues.Add(filePath, this.avPageBrightness);
			}
			if (this.returnedBarcodes != null)
			{
				this.barcodeValues.Add(filePath, returnedBarcodes);
				this.PublishBarcodeValues();
			}
		}

        /// <summary>
        /// Returns the mean of Color.GetBrightness over the locked pixels, from 0 for an all-black
        /// page to 1 for an all-white one. GetBrightness averages the largest and smallest of the
        /// three colour channels, so the order in which the channels are passed does not change the
        /// result.
        /// </summary>
        internal unsafe float GetAveragePageBrightness(Bitmap bm)
		{
			long pixelsAvailable = 0;
			float totalBrightness = 0;
			Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
			
			System.Drawing.Imaging.BitmapData bmData = bm.LockBits (rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			byte* pnt = (byte*) bmData.Scan0.ToPointer(); 
			int noOfBytes = bm.Width * bm.Height * 4;
			Color col;
			
			for (int pixel = 0; pixel < noOfBytes - 4; pixel += 4)
			{
				col = Color.FromArgb(pnt[pixel + 3], pnt[pixel], pnt[pixel + 1], pnt[pixel + 2]);
				pixelsAvailable++;
				totalBrightness += col.GetBrightness();
			}

			// Bits must be unlocked before the bitmap is used again.
			bm.UnlockBits (bmData);
			
			if (pixelsAvailable > 0)
			{
				totalBrightness /= pixelsAvailable;
			}
			
			return totalBrightness;
		}

		/// <summary>
		/// Average brightness per page image path, filled by ProcessFile and cleared by ClearBatch.
		/// </summary>
		internal Hashtable BrightnessValues = new Hashtable();
		private float avPageBrightness = -1;
		#endregion

		/// <summary>
		/// Index in fileList of the separator page that starts the current group; its barcodes name
		/// the document. Stays 0 otherwise.
		/// </summary>
		private int usefulBarcode = 0;

		/// <summary>
		/// Returns false, after publishing the first available barcode, when batching is
		/// impossible, single-output mode is set or the list is empty. Otherwise it builds groups
		/// until one has pages, and carryOn becomes false once the host has no images left.
		/// </summary>
		public bool GetImagesToSave(object[] fileList, ref ArrayList imagesToSave, out Boolean carryOn)
		{
			carryOn = true;
			this.usefulBarcode = 0;
			if ((this.CanDoBatch == false) || (this.documentSettings.SaveMode == ScanToPDF.SaveMode.SingleOutputPDF) || (fileList == null) || (fileList.Length <= 0))
			{
				// Get the first available barcode
				this.FlushFirstAvailableBarcode(fileList);
				return false;
			}
			
			do
			{
				//	Get the next group of availables images
				GetGroupOfImages(fileList, ref imagesToSave);

				// This will break only when a group was found - unless a situation (all images are barcoded sheet) would mean that the list of files available is empty
				if ((imagesToSave.Count > 0) || (fileList.Length <= 0) || (fileList.Length < this.deletionList.Count))
				{
					break;
				}
				else
				{
					// We have created a group of images without any image in it; so to keep on track we have to 
					// delete the images that are of no use
					DeleteSeparatorPages();
				}
			}
			while (((ArrayList)ScanToPDFInstance.ImageArrayList).Count > 0);

			if (((ArrayList)ScanToPDFInstance.ImageArrayList).Count > 0)
			{
				// Names the document with the barcodes of the page that started the group.
				FlushBarcodeValues((string)fileList[this.usefulBarcode]);
			}
			else
			{
				carryOn = false;
			}

			if (ScanFromFile == true)
			{
				FlushFirstSourceImagePath(fileList);
			}

			return true;
		}

		/// <summary>
		/// Fixed mode takes the first ConcatenationCount pages, or fewer if the list is shorter; a
		/// count of 0 or less gives an empty group. In the other mode every page passes through
		/// AddPageToList, and when separators mark a start, a second separator ends the group, e.g.
		/// [S1, p1, p2, S2, p3] gives S1, p1, p2 with usefulBarcode 0.
		/// </summary>
		public bool GetGroupOfImages(object[] fileList, ref ArrayList imagesToSave)
		{
			//	1. Fixed amount of page
			//	2. Non fixed amount of page
			//		So check if a page is a separating page. If so split the file list
			if (this.documentSettings.FixedPages == true)
			{
				imagesToSave = new ArrayList();
				if (this.documentSettings.ConcatenationCount == 1)
				{
					// Add only the first page - this will be mutliplied by the batch mode
					AddPageToList (ref imagesToSave, (string)fileList[0]);
				}
				else if (this.documentSettings.ConcatenationCount > 1)
				{
					for (int i = 0; (i < this.documentSettings.ConcatenationCount) && (i < fileList.Length); i++)
					{
						AddPageToList (ref imagesToSave, (string)fileList[i]);
					}
				}
			}
			else
			{
				// Pass through the list to get the files to be saved
				imagesToSave = new ArrayList();
				int index = 0;
				foreach(object file in fileList)
				{
					if (this.documentSettings.IsSeparatorPage((string)file) == true)
					{
						if (this.documentSettings.SeparatorMarksStartOfDocument == true)
						{
							//If already something found, stop here
							if (imagesToSave.Count > 0)
							{
								break;
							}
							else
							{
								usefulBarcode = index;
								AddPageToList (ref imagesToSave, (string)file);
							}
						}
						else
						{
							AddPageToList (ref imagesToSave, (string)file);
						}
					}
					else
					{
						AddPageToList (ref imagesToSave, (string)file);
					}
					index++;
				}
			}

			return true;
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, the FixedPages and IncludeSeparatorPage checks
		/// gate only the barcoded-separator test; a blank or black separator is excluded whenever
		/// its option is on. Excluded pages are queued for deletion and false is returned.
		/// </summary>
		private bool AddPageToList (ref ArrayList imagesToSave, string filePath)
		{
			//	Still used as a criteria in the case of a nonfixed pages - to remove even when "IncludeBlankPage" option is checked
			if ((this.documentSettings.IsBlankPage(filePath) == true) && (this.documentSettings.IncludeBlankPage == false) 
				|| 
				((this.documentSettings.FixedPages == false)
				&& (this.documentSettings.IncludeSeparatorPage == false)
				&& (this.documentSettings.UseBarcodedPageAsSeparator == true) && (this.documentSettings.IsBarcodedSeparatorPage(filePath) == true)
				||
				(this.documentSettings.UseBlankPageAsSeparator == true) && (this.documentSettings.IsBlankPage(filePath) == true)
				||
				(this.documentSettings.UseBlackPageAsSeparator == true) && (this.documentSettings.IsBlackPage(filePath) == true)
				)
				)
			{
				// Don't include blank page in the file list
				this.deletionList.Add(filePath);
				return false;
			}
			else
			{
				imagesToSave.Add(filePath);
				return true;
			}

		}
		#endregion

		#region IScanToPDFPlugInAppendChoice

		/// <summary>
		/// Always supplies the document type's append choice; returning true tells the host to use
		/// it without showing its dialog.
		/// </summary>
		public bool ShowAppendChoiceDialog(IWin32Window owner, String savePDFFilePath, out DialogResult dialogResult, ref AppendChoice appendChoice, ref int insertAfterPageNumber)
		{
			appendChoice = this.documentSettings.AppendChoice;

			dialogResult = DialogResult.OK;
			// No show = true
			return !this.documentSettings.ShowAppendChoiceDialog;
		}

		#endregion

		#region IScanToPDFPlugInSettings Members

		/// <summary>
		/// Modal settings form, owned by owner when one is given; always returns true.
		/// </summary>
		public bool ShowPlugInSettingsDialog(IWin32Window owner)
		{
			PlugInSettingsForm settingsForm = new PlugInSettingsForm(this);
			if (owner != null)
			{
				settingsForm.ShowDialog(owner);
			}
			else
			{
				settingsForm.ShowDialog();
			}

			return true;
		}

		#endregion

		#region DocumentType
		
		/// <summary>
		/// An empty document type maps to Default.xml in the settings folder.
		/// </summary>
		private string GetCurrentXMLPathFromDocumentType(string documentType)
		{
			if (documentType == String.Empty)
			{
				documentType = "Default";
			}
			return (this.aboluteXmlFilesFolder + System.IO.Path.DirectorySeparatorChar + 
					documentType + ".xml");
		}

		/// <summary>
		/// Does nothing when the type maps to the file already in use; otherwise saves the previous
		/// file before loading the new one, so edits are not lost on a switch.
		/// </summary>
		private void DocumentTypeChanged(String documentType)
		{
			String newXMLFilePath = GetCurrentXMLPathFromDocumentType(documentType);

			if (this.currentXmlFilePath != newXMLFilePath)
			{
				// Changed, so save previous settings
				if (this.currentXmlFilePath != String.Empty)
				{
					this.documentSettings.SaveSettings(this.currentXmlFilePath);
				}

				//	Set the new location path 
				this.currentXmlFilePath = newXMLFilePath;

				//	and load the new settings
				this.documentSettings.LoadSettings(this.currentXmlFilePath);
			}
		}

		/// <summary>
		/// Replaces the active settings object with the edited one and writes it to the current
		/// document-type file.
		/// </summary>
		internal void SaveCurrentSettings(DocumentSettings editDocumentSettings)
		{
			this.documentSettings = editDocumentSettings;
			this.documentSettings.SaveSettings(this.currentXmlFilePath);
		}
		#endregion
	}
}
