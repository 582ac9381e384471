/*
 * Builds output file paths for saved documents from configured naming rules by handling events
 * raised by the host ScanToPDF instance. Load subscribes the handlers and registers a variable
 * pair and one function. GetOutputPath picks the primary or alternative rules and records the
 * counter, the suggested path and the fixed parent folder in fields. FormatOutputPath,
 * ShowAppendChoiceDialog, SaveFileDialogFileOk and DocumentSaved then read that shared state. They
 * therefore depend on GetOutputPath having run first for the same document. DocumentSaved writes
 * the counter back to the settings file only when the document was saved under the suggested path.
 */
using System;
using System.IO;
using Vallator.Win32;
using Vallator.Gui.OptionsDialog;
using System.Windows.Forms;
using System.ComponentModel;
using Vallator.Core.Localisation;
using Vallator.Parsers;

namespace ScanToPDF.Plugin.FileNamer
{
	public class PlugInMain : ScanToPDFPlugInWithSettingsBase <FileNamerSettings, FileNamerSettingsPage, PlugInMain>, IScanToPDFPlugInLicence, IScanToPDFPlugInSettings
	{
		#region Constants
		/// <summary>
		/// Names registered with the host in Load; EvaluateFunction matches
		/// STR_GetDoubleInputFileName case-insensitively.
		/// </summary>
		public static readonly string STR_Increment = "%increment%";
		public static readonly string STR_Version = "%version%";
		public static readonly string STR_GetDoubleInputFileName = "GetDoubleInputFileName";
		#endregion

		#region Variables
		/// <summary>
		/// Last valid path produced by the naming rules; DocumentSaved compares it with the saved
		/// path and then clears it.
		/// </summary>
		private string suggestedFilePath = "";
		/// <summary>
		/// Working copy of the counter, passed by ref to the namer, which may advance it; it
		/// reaches the settings only through DocumentSaved.
		/// </summary>
		private long storedIncrementValue;
		/// <summary>
		/// Rules in effect for the current document, either primary or alternative; later events
		/// reuse it.
		/// </summary>
		FileNamer currentFileNamer;
		/// <summary>
		/// Folder of the last valid generated path, or null after a failed generation;
		/// SaveFileDialogFileOk limits the dialog to it.
		/// </summary>
		private string fixedParentFolder = null;
		#endregion Variables

		#region Methods
		public PlugInMain()
			: base(System.Reflection.Assembly.GetExecutingAssembly(), "FileNamer", "File Namer", ScanToPDFModule.ScanToPDFModuleID.PlugInFileNamer, true)
		{
			SavePluginSettingsOnExit = true;
		}
		/// <summary>
		/// Settings are created and loaded before the profile reload and before any handler is
		/// attached, so every handler sees loaded settings.
		/// </summary>
		public override void Load(Object sender, PlugInLoadEventArgs plugInLoadEventArgs)
		{
			base.Load(sender, plugInLoadEventArgs);

			PlugInSettings = new FileNamerSettings(this);
			LoadPlugInSettings();
			ReloadDocumentProfile();
			plugInLoadEventArgs.ScanToPDFInstance.plugInParametersManagement += new EventHandler<ParametersManagementEventArgs>(ParametersManagement);
			plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers += new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
			plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources += new EventHandler<LanguageEventArgs>(LoadLanguageDependentResources);
			plugInLoadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged += new EventHandler<DocumentProfileEventArgs>(this.DocumentProfileChanged);
			plugInLoadEventArgs.ScanToPDFInstance.plugInNegotiateUIState += new EventHandler<UIEventArgs>(NegotiateUIState);

			plugInLoadEventArgs.ScanToPDFInstance.plugInEvaluateFunction += new EventHandler<EvaluateFunctionEventArgs>(EvaluateFunction);
			plugInLoadEventArgs.ScanToPDFInstance.plugInShowAppendChoiceDialog += new EventHandler<DocumentDialogEventArgs>(ShowAppendChoiceDialog);
			plugInLoadEventArgs.ScanToPDFInstance.plugInGetOutputPath += new EventHandler<OutputPathEventArgs>(GetOutputPath);
			plugInLoadEventArgs.ScanToPDFInstance.plugInSaveFileDialogFileOk += new CancelEventHandler(SaveFileDialogFileOk);
			plugInLoadEventArgs.ScanToPDFInstance.plugInFormatOutputPath += new EventHandler<OutputPathEventArgs>(FormatOutputPath);
			plugInLoadEventArgs.ScanToPDFInstance.plugInDocumentSaved += new EventHandler<DocumentJobEventArgs>(DocumentSaved);
			plugInLoadEventArgs.ScanToPDFInstance.VariableDefinitions.Add(STR_Increment, new VariableDefinition(STR_Increment));
			plugInLoadEventArgs.ScanToPDFInstance.VariableDefinitions.Add(STR_Version, new VariableDefinition(STR_Version));
			plugInLoadEventArgs.ScanToPDFInstance.FunctionDefinitions.Add(STR_GetDoubleInputFileName, new FunctionDefinition(STR_GetDoubleInputFileName, 0, 4));
		}
		/// <summary>
		/// Each removal builds a new delegate, which still matches the one added in Load because
		/// delegate equality compares target and method.
		/// </summary>
		public override void Unload(Object sender, PlugInUnloadEventArgs plugInUnloadEventArgs)
		{
			base.Unload(sender, plugInUnloadEventArgs);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInParametersManagement -= new EventHandler<ParametersManagementEventArgs>(ParametersManagement);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers -= new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources -= new EventHandler<LanguageEventArgs>(LoadLanguageDependentResources);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged -= new EventHandler<DocumentProfileEventArgs>(this.DocumentProfileChanged);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInNegotiateUIState -= new EventHandler<UIEventArgs>(NegotiateUIState);

			plugInUnloadEventArgs.ScanToPDFInstance.plugInEvaluateFunction -= new EventHandler<EvaluateFunctionEventArgs>(EvaluateFunction);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInShowAppendChoiceDialog -= new EventHandler<DocumentDialogEventArgs>(ShowAppendChoiceDialog);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInGetOutputPath -= new EventHandler<OutputPathEventArgs>(GetOutputPath);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInSaveFileDialogFileOk -= new CancelEventHandler(SaveFileDialogFileOk);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInFormatOutputPath -= new EventHandler<OutputPathEventArgs>(FormatOutputPath);
			plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentSaved -= new EventHandler<DocumentJobEventArgs>(DocumentSaved);
		}
		/// <summary>
		/// A new settings page is built only when the current one is not valid; otherwise the
		/// existing page is returned again.
		/// </summary>
		public PropertyPage[] PropertyPages
		{
			get
			{
				if (!SettingsPageValid)
				{
					PropertyPage = new FileNamerSettingsPage(this);
				}
				return new PropertyPage[] { PropertyPage };
			}
		}
		private void NegotiateUIState(Object sender, UIEventArgs e)
		{
			e.OverrideSaveOptions = true;
			e.OverrideSaveOptionsComment = e.ScanToPDFInstance.Localiser.ResourceString("FileNamer.OverrideSaveOptionsParameterComment.Text");
		}

		/// <summary>
		/// The counter is reseeded from settings on every request, so an unsaved earlier suggestion
		/// does not advance it. If the primary rules yield an invalid path and their error action
		/// is ErrorCase, the alternative rules run with errorCase true, and their own decision is
		/// ignored. An invalid final path is set to null.
		/// </summary>
		private void GetOutputPath(Object sender, OutputPathEventArgs e)
		{
			if (e.EventTriggerId == EventTriggerId.SaveDocument)
			{
				storedIncrementValue = PlugInSettings.IncrementValue;
			}
			else
			{
				storedIncrementValue = PlugInSettings.IncrementValue;
			}
			currentFileNamer = PlugInSettings.FileNamer;
			// Example: primary rules give an invalid path with ErrorCase set, so this returns
			// true; the alternative rules then receive the counter as the first attempt left it.
			Boolean useAlternative = GetOutputPathDecision(currentFileNamer, ref storedIncrementValue, e, false, false);
			if (useAlternative)
			{
				currentFileNamer = PlugInSettings.FileNamerAlt;
				GetOutputPathDecision(currentFileNamer, ref storedIncrementValue, e, true, false);
			}
			if (e.Document.OutputFilePathHasValidChars)
			{
				suggestedFilePath = e.Document.OutputFilePath;
			}
			else
			{
				e.Document.OutputFilePath = null;
			}
		}
		/// <summary>
		/// Falls back to the primary rules if GetOutputPath has not run. The path is regenerated
		/// only when DoPostReformat is set, passing true as the last argument and reusing the same
		/// counter.
		/// </summary>
		private void FormatOutputPath(Object sender, OutputPathEventArgs e)
		{
			if (currentFileNamer == null)
			{
				currentFileNamer = PlugInSettings.FileNamer;
			}
			if (currentFileNamer != null && currentFileNamer.DoPostReformat)
			{
				e.Document.OutputFilePath = currentFileNamer.GetSuggestionFilePath(e.DefaultSaveFolder, e.Document, ref storedIncrementValue, true);
				if (e.Document.OutputFilePathHasValidChars)
				{
					// We changed the suggested file path this way we dont have to reset the increment value
					suggestedFilePath = e.Document.OutputFilePath;
					// Folder creation failures are swallowed; the save then proceeds with the path
					// as it stands.
					if (currentFileNamer.AutoCreateFolder && !String.IsNullOrEmpty(e.Document.OutputFolder))
					{
						try
						{
							Directory.CreateDirectory(e.Document.OutputFolder);
						}
						catch { }
					}
				}
			}
		}
		/// <summary>
		/// Returns true only for an invalid path under ErrorCase. CancelSave cancels the save and
		/// marks it as handled. Any other action returns false and leaves the invalid path to the
		/// caller.
		/// </summary>
		private Boolean GetOutputPathDecision(FileNamer fNamer, ref long incrementValue, OutputPathEventArgs e, Boolean errorCase, Boolean previewing)
		{
			GetPath(e, errorCase, previewing, ref incrementValue);
			if (!e.Document.OutputFilePathHasValidChars) // If it's not valid
			{
				if (currentFileNamer.OnErrorProceedWith == ProceedWithAction.ErrorCase)
				{
					return true;
				}
				if (currentFileNamer.OnErrorProceedWith == ProceedWithAction.CancelSave)
				{
					e.Cancel = true;
					e.DialogResult = false;
					e.JobDoneByPlugIn = true;
				}
			}
			return false;
		}
		/// <summary>
		/// Clears fixedParentFolder first, so a failed generation leaves no folder restriction in
		/// place.
		/// </summary>
		private void GetPath(OutputPathEventArgs e, Boolean errorCase, Boolean previewing, ref long incrementValue)
		{
			fixedParentFolder = null;
			// Generate the file path
			try
			{
				// If the namer throws, the assignment does not happen and the previous
				// OutputFilePath is judged by the validity check below.
				e.Document.OutputFilePath = currentFileNamer.GetSuggestionFilePath(e.DefaultSaveFolder, e.Document, ref incrementValue, false);
			}
			catch { }

			if (!e.Document.OutputFilePathHasValidChars) // If it's not valid
			{
				// The error box appears only for a non-empty path, never while previewing, and
				// under the ErrorCase setting only on the alternative attempt. This reads the
				// primary rules' setting even when the alternative rules are current.
				if (!String.IsNullOrEmpty(e.Document.OutputFilePath) && ((PlugInSettings.FileNamer.OnErrorProceedWith != ProceedWithAction.ErrorCase) || ((PlugInSettings.FileNamer.OnErrorProceedWith == ProceedWithAction.ErrorCase) && errorCase)) && !previewing)
				{
					string msg = ScanToPDFInstance.Localiser.ResourceString("FileNamer.Error.EmptyOrInvalid", e.Document.OutputFilePath);
					if (!String.IsNullOrEmpty(msg))
					{
						ScanToPDFInstance.ScanToPDFUI.MessageBoxError(msg);
					}
				}
			}
			else // If it's valid
			{
				// A relative result is placed under the default folder. For example,
				// "Scan_001.pdf" with "C:\Docs" becomes "C:\Docs\Scan_001.pdf".
				if (!(e.Document.IsFullPath) && !String.IsNullOrEmpty(e.DefaultSaveFolder))
				{
					e.Document.OutputFilePath = Path.Combine(e.DefaultSaveFolder, e.Document.OutputFilePath);
				}

				// Auto create folder
				if (currentFileNamer.AutoCreateFolder && !previewing && !String.IsNullOrEmpty(e.Document.OutputFolder))
				{
					try
					{
						Directory.CreateDirectory(e.Document.OutputFolder);
					}
					catch { }
				}

				// When the rules hide the save dialog, the host saves directly to this path
				// without asking.
				e.JobDoneByPlugIn = !currentFileNamer.ShowFileSaveDialog;
				fixedParentFolder = e.Document.OutputFolder;
			}
		}

		/// <summary>
		/// Uses the rules chosen by the last GetOutputPath. The append dialog is suppressed when
		/// those rules say not to show it.
		/// </summary>
		private void ShowAppendChoiceDialog(Object sender, DocumentDialogEventArgs e)
		{
			e.Document.AppendChoice = currentFileNamer.AppendChoice;
			e.JobDoneByPlugIn = !currentFileNamer.ShowAppendChoiceDialog;
		}
		private void SaveFileDialogFileOk(Object sender, CancelEventArgs e)
		{
			// The prefix test is case-insensitive. With "C:\Scans", a choice of "c:\scans\x.pdf"
			// passes, while "D:\x.pdf" keeps the dialog open and shows an error.
			if (!String.IsNullOrEmpty(fixedParentFolder) && currentFileNamer.OnlySubFolders)
			{
				// Check if newFileName lies inside fixedParentFolder
				string newFileName = ((SaveFileDialog)sender).FileName.ToLower();
				if (!newFileName.StartsWith(fixedParentFolder.ToLower()))
				{
					e.Cancel = true;
					string msg = ScanToPDFInstance.Localiser.ResourceString("Error.SubFolder",fixedParentFolder);
					ScanToPDFInstance.ScanToPDFUI.MessageBoxError(msg);
				}
			}
		}

		private void DocumentSaved(Object sender, DocumentJobEventArgs e)
		{
			// Check if the increment value was changed and use it if necessary
			if (String.Compare(suggestedFilePath, e.Document.OutputFilePath, true) == 0)
			{
				// We must restore the unincremented increment value
				if (PlugInSettings.IncrementValue != storedIncrementValue)
				{
					PlugInSettings.IncrementValue = storedIncrementValue;
					// The settings file is written only when the value differs, which avoids a
					// write on every save.
					PlugInSettings.SaveToXMLFile(GetCurrentSettingsFilePath());
				}
			}
			// Cleared so that a later save without a fresh suggestion cannot match and persist a
			// stale counter.
			suggestedFilePath = string.Empty;
		}
		/// <summary>
		/// Reads parameters 1 to 4 and shows a modal dialog. The chosen file name is always
		/// returned, but HasValue is true only for OK. Other function names are left untouched.
		/// </summary>
		private void EvaluateFunction(Object sender, EvaluateFunctionEventArgs e)
		{
			if (String.Compare(e.FunctionName, STR_GetDoubleInputFileName, true) == 0)
			{
				string layoutFileName = ExpressionParser.GetStringFunctionParameter(e.FunctionParameters, 1);
				string layoutVaultName = ExpressionParser.GetStringFunctionParameter(e.FunctionParameters, 2);
				string lastFileNameVarName = ExpressionParser.GetStringFunctionParameter(e.FunctionParameters, 3);
				string layoutIndex = ExpressionParser.GetStringFunctionParameter(e.FunctionParameters, 4);
				FilenameDoubleInputSaveFileDialog fileDialog =
					new FilenameDoubleInputSaveFileDialog(this, layoutFileName, layoutVaultName, lastFileNameVarName, layoutIndex);
				DialogResult result = fileDialog.ShowDialog();
				e.Value = fileDialog.FileName;
				e.HasValue = result == DialogResult.OK;
			}
		}
		#endregion Methods
	}
}
