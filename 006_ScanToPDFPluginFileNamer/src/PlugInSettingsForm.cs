/*
 * Shows and edits the file-namer plug-in settings in a modal-style dialog with General, Separator,
 * Append, Barcode and Counter tabs. The constructor builds the controls, localises their captions,
 * takes the plug-in's DocumentSettings as editDocumentSettings and copies its values into the
 * controls. OK copies the control values back into that object and hands it to
 * PlugInMain.SaveCurrentSettings, while Cancel closes without writing anything. EnableGroups keeps
 * the page-count groups, the batch panel and the error file-namer group enabled in step with the
 * radio buttons, the save-mode combo and the error-settings checkbox.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Vallator.Core.Serialization;
using Vallator.Core.IO;
using Vallator.Core;
using Vallator.Core.Diagnostics;

using ScanToPDF;
using ScanToPDF.FileNamerMod.FileNamer;
using ScanToPDF.Plugin.FileNamer.Barcodes;
using ScanToPDF.Plugin.FileNamer.Document;
using ScanToPDF.Translators;
#endregion

namespace ScanToPDF.Plugin.FileNamer
{
	/// <summary>
	/// This form will be opened for editing the PlugIn settings.
	/// </summary>
	public class PlugInSettingsForm : System.Windows.Forms.Form
	{
		#region Private Members
		/// <summary>
		/// Host plug-in that supplies resource strings, the settings object, page-brightness
		/// measurement and the final save.
		/// </summary>
		internal PlugInMain plugInMain = null;
		/// <summary>
		/// Settings may not be changed (that is modal form is opend and by so may lead to inconsistent parameters between
		/// different threads).
		/// </summary>
		private bool settingsUpdatable = true;
		/// <summary>
		/// Settings object being edited; LoadSettings reads from it and SaveSettings writes every
		/// field back into it before it is handed to SaveCurrentSettings.
		/// </summary>
		internal DocumentSettings editDocumentSettings = null;
		private System.Windows.Forms.TabControl settingsTabControl;
		private System.Windows.Forms.TabPage generalTabPage;
		private System.Windows.Forms.TabPage barcodeTabPage;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;

		// filenamer settings
		private System.Windows.Forms.ComboBox barcodeReaderPageModeComboBox;
		private System.Windows.Forms.NumericUpDown granularityNumericUpDown;
		private System.Windows.Forms.NumericUpDown whiteLinesNumericUpDown;
		private System.Windows.Forms.NumericUpDown minLengthNumericUpDown;
		private System.Windows.Forms.CheckBox errorCheckCheckBox;
		private System.Windows.Forms.TextBox barcodePatternTextBox;
		private System.Windows.Forms.Label labelbarcodeReaderPageMode;
		private System.Windows.Forms.Label labelGranularity;
		private System.Windows.Forms.Label labelWhiteLines;
		private System.Windows.Forms.Label labelMinLength;
		private System.Windows.Forms.Label labelBarcodePattern;

		// barcode replace settings
		private System.Windows.Forms.TextBox barcodeReplaceFromTextBox;
		private System.Windows.Forms.Label labelBarcodeReplaceFrom;
		private System.Windows.Forms.Label labelBarcodeReplaceTo;
		private System.Windows.Forms.TextBox barcodeReplaceToTextBox;
		private System.Windows.Forms.TabPage separatorTabPage;
		private System.Windows.Forms.TextBox separatorValueTextBox;
		private System.Windows.Forms.Panel batchControlPanel;
		private System.Windows.Forms.RadioButton variablePagesRadioButton;
		private System.Windows.Forms.RadioButton fixedPagesRadioButton;
		private System.Windows.Forms.GroupBox variablePagesGroupBox;
		private System.Windows.Forms.CheckBox separatorMarksStartOfDocumentCheckBox;
		private System.Windows.Forms.CheckBox includeSeparatorPageCheckBox;
		private System.Windows.Forms.CheckBox includeBlankPageCheckBox;
		private System.Windows.Forms.GroupBox fixedPagesGroupBox;
		private System.Windows.Forms.NumericUpDown pageCountNumericUpDown;
		private System.Windows.Forms.TabControl separatorPageTabControl;
		private System.Windows.Forms.TabPage barcodedPageTabPage;
		private System.Windows.Forms.TabPage blankPageTabPage;
		private System.Windows.Forms.TabPage blackPageTabPage;
		private System.Windows.Forms.Label labelSeparatorValue;
		private System.Windows.Forms.Label labelSeparatorIs;
		private System.Windows.Forms.Label labelPageCount;
		/// <summary>
		/// Filled by LoadSettings in the fixed order Barcoded, Black, Blank; SaveSettings derives
		/// the flag value from each item's index, so that order must stay the same in both places.
		/// </summary>
		private System.Windows.Forms.CheckedListBox separatorTyperCheckedListBox;
		/// <summary>
		/// Edits the normal file-naming rule held in fileNamer; the control below edits
		/// fileNamerAlt.
		/// </summary>
		private FileNamerUserControl fileNamerUserControl;
		private FileNamerUserControl fileNamerErrorUserControl;
		private System.Windows.Forms.ComboBox barcodeTypeComboBox;
		private System.Windows.Forms.ComboBox barcodeDirectionComboBox;
		private System.Windows.Forms.NumericUpDown minBrightnessThresholdForBlankPageNumericUpDown;
		private System.Windows.Forms.NumericUpDown maxBrightnessThresholdForBlackPageNumericUpDown;
		private System.Windows.Forms.Label labelMaxBrightnessThresholdForBlankPage;
		private System.Windows.Forms.TabPage appendTabPage;
		private System.Windows.Forms.Label labelAppendChoice;
		private System.Windows.Forms.Label labelBarCodeDirection;
		private System.Windows.Forms.Label labelBarcodeZone;
		/// <summary>
		/// Internal rather than private, so other types in this assembly can read or set the zone
		/// text.
		/// </summary>
		internal System.Windows.Forms.TextBox barcodeZoneTextBox;
		private System.Windows.Forms.Label labelBarcodeTypes;
		private System.Windows.Forms.Label labelSaveMode;
		private System.Windows.Forms.Label labelMinBrightnessThresholdForBlankPage;
		private System.Windows.Forms.Button zoneSelectButton;
		/// <summary>
		/// Last zone-selection window opened from the Barcode tab; kept so Dispose can close it
		/// with this form.
		/// </summary>
		private ZoneSelectionForm zoneSelectionForm = null;
		private System.Windows.Forms.ComboBox appendChoiceComboBox;
		private System.Windows.Forms.CheckBox showAppendChoiceDialogCheckBox;
		private System.Windows.Forms.ComboBox saveModeComboBox;
		private System.Windows.Forms.TabPage counterTabPage;
		private System.Windows.Forms.NumericUpDown counterNumericUpDown;
		private System.Windows.Forms.Label labelCounter;
		private System.Windows.Forms.Button counterResetButton;
		/// <summary>
		/// A value of -1 means no counter reset was confirmed; CounterResetButtonClick sets a real
		/// value, and SaveSettings copies it only when it is not -1. The counter up-down keeps its
		/// default minimum of 0, so -1 cannot come from it.
		/// </summary>
		private long incrementValue = -1;
		private System.Windows.Forms.Button buttonCalibrateFromBlankPage;
		private System.Windows.Forms.Button buttonCalibrateFromBlackPage;
		private System.Windows.Forms.TextBox externalCounterPathTextBox;
		private System.Windows.Forms.Label externalCounterPathLabel;
		private System.Windows.Forms.CheckBox externalCounterCheckBox;
		private System.Windows.Forms.GroupBox fileNamerGroupBox;
		private System.Windows.Forms.GroupBox fileNamerErrorGroupBox;
		private System.Windows.Forms.CheckBox useErrorSettingsCheckBox;
		/// <summary>
		/// Separator used to pack a string array into one text box and to split it back again, e.g.
		/// {"A","B"} is shown as "A¬B".
		/// </summary>
		private readonly string mvSep = "¬";
		#endregion

		#region Constructing and Initializing
		/// <summary>
		/// Each setup stage sits in its own empty catch, so a failure in one stage does not stop
		/// the later ones from running.
		/// </summary>
		public PlugInSettingsForm(PlugInMain plugInMain)
		{
			//
			// Required for Windows Form Designer support
			//
			try
			{
				// Must run first, because every later step reads or writes the designer-created
				// controls.
				InitializeComponent();
			}
			catch{		}

			this.plugInMain = plugInMain;

			// Both user controls need the plug-in before LoadLanguageDependentStuff and
			// LoadSettings call into them.
			fileNamerUserControl.PlugInMain = plugInMain;
			fileNamerErrorUserControl.PlugInMain = plugInMain;

			try
			{
				LoadLanguageDependentStuff();							

			}
			catch{}
			
			try
			{
				// Must be assigned before LoadSettings, which reads every value from this object.
				editDocumentSettings = this.plugInMain.documentSettings;

				// The Barcode tab, the variable-pages option and the barcoded separator tab are
				// usable only when the barcode engine is present; the Separator tab depends on the
				// host's multiple-file-per-batch facility.
				barcodeTabPage.Enabled = this.editDocumentSettings.BarcodeEngineDllHere;
				separatorTabPage.Enabled = PlugInMain.ScanToPDFInstance.MultiplePDFFilePerBatchFacilityEnabled;
				variablePagesRadioButton.Enabled = this.editDocumentSettings.BarcodeEngineDllHere;
				barcodedPageTabPage.Enabled = this.editDocumentSettings.BarcodeEngineDllHere;
			
			}
			catch	{	}
			
			try
			{				
				// An exception part way through stops loading at that point, so the remaining
				// controls keep their designer defaults.
				LoadSettings ();
			}
			catch	{	}

			// Runs outside any try, after loading, so the enabled state matches the values that
			// were just loaded.
			EnableGroups();
		}

		/// <summary>
		/// Closes the zone-selection window opened from this dialog, if one is still open, when the
		/// form is disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			//Clean up any resources being used.
			if(disposing && zoneSelectionForm !=null)
			{
				if(!zoneSelectionForm.IsDisposed)
				{
					zoneSelectionForm.Dispose();
					zoneSelectionForm = null;
				}
			}
		}

		private void LoadSettings ()
		{
			// Read on every load; when false the OK button is disabled and SaveSettings writes
			// nothing.
			settingsUpdatable = PlugInMain.ScanToPDFInstance.SettingsUpdatable;
			
			// load current settings
			this.cmdOK.Enabled = settingsUpdatable;

			this.fileNamerUserControl.LoadFromFilenamer(this.editDocumentSettings.fileNamer);
			// Setting Checked here, and on the radio buttons below, fires their CheckedChanged
			// handlers, so EnableGroups already runs while loading is still in progress.
			this.useErrorSettingsCheckBox.Checked = this.editDocumentSettings.fileNamerAlt.Active;
			this.fileNamerErrorUserControl.LoadFromFilenamer(this.editDocumentSettings.fileNamerAlt);
      
			// The combo lists the translated display strings, and the stored enum value is turned
			// into its display text so it can be preselected.
			this.LoadComboList(this.appendChoiceComboBox, ScanToPDF.Translators.TranslatorSingletons.
				GetEnumHelper(typeof(ScanToPDF.AppendChoice)).DisplayStrings, 
				ScanToPDF.Translators.TranslatorSingletons.GetEnumHelper(typeof(ScanToPDF.AppendChoice))
				.GetDisplayTextFromInternalValue(this.editDocumentSettings.AppendChoice));
			
			this.showAppendChoiceDialogCheckBox.Checked = this.editDocumentSettings.ShowAppendChoiceDialog;

			// Unlike the append and save-mode combos, these lists show the raw enum names, and
			// SaveSettings parses them back with EnumHelper.GetInternalValueFromText.
			this.LoadComboList(this.barcodeReaderPageModeComboBox, System.Enum.GetNames(
				typeof(ScanToPDF.BarcodeReaderPageMode)), this.editDocumentSettings.BarcodeReaderPageMode.ToString());

			try
			{
				// Wrapped in its own try so that a failure with the barcode engine enums does not
				// stop the rest of the load.
				this.LoadComboList(this.barcodeTypeComboBox, System.Enum.GetNames(typeof(Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeType)), this.editDocumentSettings.BarCodeType.ToString());
				this.LoadComboList(this.barcodeDirectionComboBox, System.Enum.GetNames(typeof(Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeDirection)), this.editDocumentSettings.BarCodeDirection.ToString());
			}
			catch{}

			// NumericUpDown.Value throws when a value lies outside Minimum..Maximum (0..10 here,
			// 0..50 for min length), which ends the load as described in the constructor.
			this.granularityNumericUpDown.Value = this.editDocumentSettings.Granularity;
      this.whiteLinesNumericUpDown.Value = this.editDocumentSettings.WhiteLines;
			this.minLengthNumericUpDown.Value = this.editDocumentSettings.MinLength;
			this.errorCheckCheckBox.Checked = this.editDocumentSettings.ErrorCheck;
			this.barcodePatternTextBox.Text = this.editDocumentSettings.BarcodePattern ;
  
			// A null or empty array gives an empty text box; otherwise the entries are joined with
			// mvSep.
			this.barcodeReplaceFromTextBox.Text = this.GetStringFromArray(this.editDocumentSettings.BarcodeReplaceFroms);
			this.barcodeReplaceToTextBox.Text = this.GetStringFromArray(this.editDocumentSettings.BarcodeReplaceTos);

			// An empty rectangle leaves the zone text box blank; any other rectangle is shown as
			// its XML serialisation.
			if (this.editDocumentSettings.RecognitionRectangle != Rectangle.Empty) 
				this.barcodeZoneTextBox.Text = SerializationHelper.SerializeToXML(this.editDocumentSettings.RecognitionRectangle);
		
			// Filled before the radio buttons are set below, so the EnableGroups calls fired by
			// those buttons can read a loaded save mode.
			this.LoadComboList(this.saveModeComboBox, ScanToPDF.Translators.TranslatorSingletons.
				GetEnumHelper(typeof(ScanToPDF.SaveMode)).DisplayStrings, 
				ScanToPDF.Translators.TranslatorSingletons.GetEnumHelper(typeof(ScanToPDF.SaveMode))
				.GetDisplayTextFromInternalValue(this.editDocumentSettings.SaveMode));


			// Exactly one radio button ends up checked, so exactly one of the two page-count
			// groups is enabled.
			this.fixedPagesRadioButton.Checked = this.editDocumentSettings.FixedPages;
			this.variablePagesRadioButton.Checked = !this.fixedPagesRadioButton.Checked;

			this.separatorMarksStartOfDocumentCheckBox.Checked = this.editDocumentSettings.SeparatorMarksStartOfDocument;
			this.includeSeparatorPageCheckBox.Checked = this.editDocumentSettings.IncludeSeparatorPage;
			this.includeBlankPageCheckBox.Checked = this.editDocumentSettings.IncludeBlankPage;
			this.pageCountNumericUpDown.Value = this.editDocumentSettings.ConcatenationCount;
			
			// Replaces the three blank placeholder items added by the designer with one item per
			// separator type, each checked when its flag is set.
			this.separatorTyperCheckedListBox.BeginUpdate();  
			this.separatorTyperCheckedListBox.Items.Clear();  
			this.AddCheckedListItem(SeparatorType.Barcoded);  
			this.AddCheckedListItem(SeparatorType.Black);  
			this.AddCheckedListItem(SeparatorType.Blank);
			this.separatorTyperCheckedListBox.EndUpdate();  
			
			this.separatorValueTextBox.Text = this.editDocumentSettings.SeparatorValue;
			
			// Shows the stored counter; the value is written back only after a reset is confirmed
			// with the reset button.
			this.counterNumericUpDown.Value = this.editDocumentSettings.incrementValue;

			//convert from 100 to 10,000 (graph) to 1-99
			this.minBrightnessThresholdForBlankPageNumericUpDown.Value = (decimal)this.editDocumentSettings.MinBrightnessThresholdForBlankPage / 100;
			// Example: a stored value of 4500 is shown as 45.00. The up-down keeps its default
			// maximum of 100, so a stored value above 10000 throws here.
			this.maxBrightnessThresholdForBlackPageNumericUpDown.Value = (decimal)this.editDocumentSettings.MaxBrightnessThresholdForBlackPage / 100;
		}

		/// <summary>
		/// Splits the text at each mvSep, e.g. "A¬B" gives {"A","B"}. An empty text gives one empty
		/// entry, not an empty array.
		/// </summary>
		private string[] FillStringArray(string txt)
		{
			try
			{
				return txt.Split(mvSep.ToCharArray());
			}
			catch{}

			// Reached only when Split throws, such as on null text; the caller then stores null.
			return null;
		}

		/// <summary>
		/// Inverse of FillStringArray for display: null or zero-length input gives an empty string.
		/// </summary>
		private string GetStringFromArray(string[] strArray)
		{
			if(strArray == null)
				return string.Empty;

			if(strArray.GetLength(0) < 1)
				return string.Empty;

			return string.Join(mvSep, strArray);
		}

		/// <summary>
		/// Appends the type's name and checks it when editDocumentSettings.SeparatorType shares any
		/// bit with that type.
		/// </summary>
		private void AddCheckedListItem(SeparatorType sType)
		{
			int itemNr = this.separatorTyperCheckedListBox.Items.Add(sType.ToString());
			bool itemBool = ((this.editDocumentSettings.SeparatorType & sType) != 0);
			this.separatorTyperCheckedListBox.SetItemChecked(itemNr, itemBool);				

		}

		/// <summary>
		/// Writes the controls back into editDocumentSettings in roughly the same order
		/// LoadSettings read them, then saves once at the end; nothing is written when settings are
		/// not updatable.
		/// </summary>
		private void SaveSettings ()
		{
			if (this.settingsUpdatable)
			{
				this.fileNamerUserControl.SaveToFilenamer(this.editDocumentSettings.fileNamer);
				this.fileNamerErrorUserControl.SaveToFilenamer(this.editDocumentSettings.fileNamerAlt);
				this.editDocumentSettings.fileNamerAlt.Active = this.useErrorSettingsCheckBox.Checked;
      
				// Maps the selected display text back to the enum value; this relies on the combo
				// text being one of the translated strings loaded earlier.
				this.editDocumentSettings.AppendChoice = (AppendChoice)ScanToPDF.Translators.TranslatorSingletons.
					GetEnumHelper(typeof(ScanToPDF.AppendChoice)).GetInternalValueFromDisplayText(this.appendChoiceComboBox.Text);
  
				this.editDocumentSettings.ShowAppendChoiceDialog = this.showAppendChoiceDialogCheckBox.Checked;
      
				this.editDocumentSettings.BarcodeReaderPageMode = (BarcodeReaderPageMode)EnumHelper.GetInternalValueFromText(
					typeof(BarcodeReaderPageMode), this.barcodeReaderPageModeComboBox.Text);

				// A parse failure here is swallowed, leaving the previous barcode type and
				// direction while the rest is still saved.
				try
				{
					editDocumentSettings.BarCodeType = (Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeType)EnumHelper.GetInternalValueFromText(
						typeof(Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeType), this.barcodeTypeComboBox.Text);
					editDocumentSettings.BarCodeDirection = (Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeDirection)EnumHelper.GetInternalValueFromText(
						typeof(Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeDirection), this.barcodeDirectionComboBox.Text);
				}
				catch{}

				this.editDocumentSettings.Granularity = (int) this.granularityNumericUpDown.Value;
        this.editDocumentSettings.WhiteLines = (int) this.whiteLinesNumericUpDown.Value;
				this.editDocumentSettings.MinLength = (int) this.minLengthNumericUpDown.Value;
				this.editDocumentSettings.ErrorCheck = this.errorCheckCheckBox.Checked;
				this.editDocumentSettings.BarcodePattern = this.barcodePatternTextBox.Text;

				// Empty text boxes are stored as an array holding one empty string, not as null.
				this.editDocumentSettings.BarcodeReplaceFroms = this.FillStringArray(this.barcodeReplaceFromTextBox.Text);
				this.editDocumentSettings.BarcodeReplaceTos = this.FillStringArray(this.barcodeReplaceToTextBox.Text);

				// The text box holds XML; a blank box is turned back into a rectangle by the
				// serialization helper.
				this.editDocumentSettings.RecognitionRectangle = 
					SerializationHelper.DeSerializeFromXML(this.barcodeZoneTextBox.Text);
				
				this.editDocumentSettings.SaveMode = (SaveMode)ScanToPDF.Translators.TranslatorSingletons.
					GetEnumHelper(typeof(ScanToPDF.SaveMode)).GetInternalValueFromDisplayText(this.saveModeComboBox.Text);

				this.editDocumentSettings.FixedPages = this.fixedPagesRadioButton.Checked;
  
				this.editDocumentSettings.SeparatorMarksStartOfDocument = this.separatorMarksStartOfDocumentCheckBox.Checked;
				this.editDocumentSettings.IncludeSeparatorPage = this.includeSeparatorPageCheckBox.Checked;
				this.editDocumentSettings.IncludeBlankPage = this.includeBlankPageCheckBox.Checked;
				this.editDocumentSettings.ConcatenationCount = (int) this.pageCountNumericUpDown.Value;
				
				// Builds the separator-type flags from the checked items by their position in the
				// list.
				int sTypes = 0;
				for (int i = 0; i < this.separatorTyperCheckedListBox.Items.Count; i++) 
				{
					if (this.separatorTyperCheckedListBox.GetItemChecked(i))
					{
						// Item i adds 2 to the power i+1, so item 0 adds 2, item 1 adds 4 and item
						// 2 adds 8; with the first and third items checked the result is 10.
						sTypes = sTypes +  (int)Math.Pow(2, i+1);
					}
				}
  
				this.editDocumentSettings.SeparatorType = (SeparatorType)sTypes;				
				this.editDocumentSettings.SeparatorValue = this.separatorValueTextBox.Text;

				//convert back to graph values
				this.editDocumentSettings.MinBrightnessThresholdForBlankPage = (int)(this.minBrightnessThresholdForBlankPageNumericUpDown.Value * 100);
				// Example: 45.67 becomes 4567, and any digits beyond two decimals are cut off by
				// the int cast.
				this.editDocumentSettings.MaxBrightnessThresholdForBlackPage = (int)(this.maxBrightnessThresholdForBlackPageNumericUpDown.Value * 100);

				// Only a reset confirmed in this dialog session overwrites the stored counter.
				if (this.incrementValue != -1 ) 
					this.editDocumentSettings.incrementValue = this.incrementValue;
		
				// Called once, after every field has been written.
				this.plugInMain.SaveCurrentSettings(this.editDocumentSettings);

			}
		}

		/// <summary>
		/// Loads all strings displayed by this form derived from the chosen language file.
		/// </summary>
		private void LoadLanguageDependentStuff ()
		{	
			// Keys prefixed "Settings." come from the plug-in's own resources, while the shared
			// "Standard." and "Dialog.Preferences." keys come from the host application.
			this.Text = this.plugInMain.GetResourceString("Settings.Caption");

			this.cmdOK.Text = PlugInMain.ScanToPDFInstance.ResourceString("Standard.CmdOKText");
			this.cmdCancel.Text = PlugInMain.ScanToPDFInstance.ResourceString("Standard.CmdCancelText");

			this.generalTabPage.Text = this.plugInMain.GetResourceString("Settings.GeneralTabPage.Text");
			this.appendTabPage.Text = this.plugInMain.GetResourceString("Settings.AppendTabPage.Text");
			this.barcodeTabPage.Text = this.plugInMain.GetResourceString("Settings.BarcodeTabPage.Text");
			this.separatorTabPage.Text = this.plugInMain.GetResourceString("Settings.SeparatorTabPage.Text");
			this.counterTabPage.Text = this.plugInMain.GetResourceString("Settings.CounterTabPage.Text");

			this.labelAppendChoice.Text = PlugInMain.ScanToPDFInstance.ResourceString
				("Dialog.Preferences.OptionsTab.LabelAppendChoice.Text");

			this.showAppendChoiceDialogCheckBox.Text = PlugInMain.ScanToPDFInstance.ResourceString
				("Dialog.Preferences.OptionsTab.ShowAppendChoiceDialog.Text");

			this.useErrorSettingsCheckBox.Text = this.plugInMain.GetResourceString("Settings.UseFileNamerError.Text");

			// Each user control localises its own captions, so this needs their PlugInMain already
			// set by the constructor.
			this.fileNamerUserControl.LoadLanguageDependentStuff();
			this.fileNamerErrorUserControl.LoadLanguageDependentStuff();

			this.labelbarcodeReaderPageMode.Text = this.plugInMain.GetResourceString("Settings.BarcodeReaderPageMode.Text");
			this.labelBarcodeTypes.Text = this.plugInMain.GetResourceString("Settings.BarcodeTypes.Text");
			this.labelBarCodeDirection.Text = this.plugInMain.GetResourceString("Settings.BarCodeDirection.Text");

			this.labelGranularity.Text = this.plugInMain.GetResourceString("Settings.Granularity.Text");
      this.labelWhiteLines.Text = this.plugInMain.GetResourceString("Settings.WhiteLines.Text"); 
			this.labelMinLength.Text = this.plugInMain.GetResourceString("Settings.MinLength.Text");	
			this.errorCheckCheckBox.Text = this.plugInMain.GetResourceString("Settings.ErrorCheck.Text");
			this.labelBarcodePattern.Text = this.plugInMain.GetResourceString("Settings.BarcodePattern.Text");
			this.labelBarcodeReplaceFrom.Text = this.plugInMain.GetResourceString("Settings.BarcodeReplaceFrom.Text");
			this.labelBarcodeReplaceTo.Text = this.plugInMain.GetResourceString("Settings.BarcodeReplaceTo.Text");

			this.labelBarcodeZone.Text = this.plugInMain.GetResourceString("Settings.BarcodeZone.Text");
			this.zoneSelectButton.Text = this.plugInMain.GetResourceString("Settings.ZoneSelectButton.Text");

			this.labelSaveMode.Text = PlugInMain.ScanToPDFInstance.ResourceString
				("Dialog.Preferences.OptionsTab.LabelSaveMode.Text");

			this.fixedPagesRadioButton.Text = this.plugInMain.GetResourceString("Settings.FixedPages.Text");
			this.labelPageCount.Text = this.plugInMain.GetResourceString("Settings.PageCount.Text");
			this.variablePagesRadioButton.Text = this.plugInMain.GetResourceString("Settings.VariablePages.Text");			
			this.separatorMarksStartOfDocumentCheckBox.Text = this.plugInMain.GetResourceString("Settings.SeparatorMarksStartOfDocument.Text");
			this.includeSeparatorPageCheckBox.Text = this.plugInMain.GetResourceString("Settings.IncludeSeparatorPage.Text");
			this.includeBlankPageCheckBox.Text = this.plugInMain.GetResourceString("Settings.IncludeBlankPage.Text");
			this.labelSeparatorIs.Text = this.plugInMain.GetResourceString("Settings.SeparatorIs.Text");
			this.labelSeparatorValue.Text = this.plugInMain.GetResourceString("Settings.SeparatorValue.Text");

			this.blackPageTabPage.Text = this.plugInMain.GetResourceString("Settings.BlackPageTabPage.Text");
			this.blankPageTabPage.Text = this.plugInMain.GetResourceString("Settings.BlankPageTabPage.Text");
			this.barcodedPageTabPage.Text = this.plugInMain.GetResourceString("Settings.BarcodedPageTabPage.Text");

			// Both calibrate buttons use the same caption key.
			this.buttonCalibrateFromBlackPage.Text = this.plugInMain.GetResourceString("Settings.CalibrateFromPage.Text");
			this.buttonCalibrateFromBlankPage.Text = this.plugInMain.GetResourceString("Settings.CalibrateFromPage.Text");
			this.labelMinBrightnessThresholdForBlankPage.Text = this.plugInMain.GetResourceString("Settings.MinBrightnessThresholdForBlankPage.Text");
			// This label sits on the black-page tab and is given the black-page threshold text.
			this.labelMaxBrightnessThresholdForBlankPage.Text = this.plugInMain.GetResourceString("Settings.MaxBrightnessThresholdForBlackPage.Text");

			this.externalCounterCheckBox.Text = this.plugInMain.GetResourceString("Settings.CounterExternal.Caption");
			this.externalCounterPathLabel.Text = this.plugInMain.GetResourceString("Settings.ExternalCounterPath.Caption");

			this.labelCounter.Text = this.plugInMain.GetResourceString("Settings.CounterReset.Caption");
			this.counterResetButton.Text = this.plugInMain.GetResourceString("Settings.CounterResetButton.Caption");
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.counterTabPage = new System.Windows.Forms.TabPage();
			this.labelGranularity = new System.Windows.Forms.Label();
			this.settingsTabControl = new System.Windows.Forms.TabControl();
			this.labelBarCodeDirection = new System.Windows.Forms.Label();
			this.buttonCalibrateFromBlankPage = new System.Windows.Forms.Button();
			this.labelMinBrightnessThresholdForBlankPage = new System.Windows.Forms.Label();
			this.variablePagesGroupBox = new System.Windows.Forms.GroupBox();
			this.separatorPageTabControl = new System.Windows.Forms.TabControl();
			this.labelAppendChoice = new System.Windows.Forms.Label();
			this.useErrorSettingsCheckBox = new System.Windows.Forms.CheckBox();
			this.labelWhiteLines = new System.Windows.Forms.Label();
			this.externalCounterCheckBox = new System.Windows.Forms.CheckBox();
			this.whiteLinesNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.counterResetButton = new System.Windows.Forms.Button();
			this.fileNamerUserControl = new ScanToPDF.Plugin.FileNamer.FileNamerUserControl();
			this.fileNamerGroupBox = new System.Windows.Forms.GroupBox();
			this.barcodeDirectionComboBox = new System.Windows.Forms.ComboBox();
			this.barcodeTabPage = new System.Windows.Forms.TabPage();
			this.labelBarcodeTypes = new System.Windows.Forms.Label();
			this.minLengthNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.labelMinLength = new System.Windows.Forms.Label();
			this.counterNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.pageCountNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.cmdOK = new System.Windows.Forms.Button();
			this.errorCheckCheckBox = new System.Windows.Forms.CheckBox();
			this.labelBarcodeReplaceFrom = new System.Windows.Forms.Label();
			this.fixedPagesGroupBox = new System.Windows.Forms.GroupBox();
			this.fileNamerErrorUserControl = new ScanToPDF.Plugin.FileNamer.FileNamerUserControl();
			this.labelBarcodeReplaceTo = new System.Windows.Forms.Label();
			this.saveModeComboBox = new System.Windows.Forms.ComboBox();
			this.fileNamerErrorGroupBox = new System.Windows.Forms.GroupBox();
			this.labelSeparatorIs = new System.Windows.Forms.Label();
			this.barcodeReplaceFromTextBox = new System.Windows.Forms.TextBox();
			this.variablePagesRadioButton = new System.Windows.Forms.RadioButton();
			this.barcodeReplaceToTextBox = new System.Windows.Forms.TextBox();
			this.labelMaxBrightnessThresholdForBlankPage = new System.Windows.Forms.Label();
			this.zoneSelectButton = new System.Windows.Forms.Button();
			this.externalCounterPathTextBox = new System.Windows.Forms.TextBox();
			this.maxBrightnessThresholdForBlackPageNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.appendTabPage = new System.Windows.Forms.TabPage();
			this.includeSeparatorPageCheckBox = new System.Windows.Forms.CheckBox();
			this.separatorValueTextBox = new System.Windows.Forms.TextBox();
			this.labelBarcodePattern = new System.Windows.Forms.Label();
			this.labelPageCount = new System.Windows.Forms.Label();
			this.labelSaveMode = new System.Windows.Forms.Label();
			this.blackPageTabPage = new System.Windows.Forms.TabPage();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.fixedPagesRadioButton = new System.Windows.Forms.RadioButton();
			this.generalTabPage = new System.Windows.Forms.TabPage();
			this.buttonCalibrateFromBlackPage = new System.Windows.Forms.Button();
			this.labelCounter = new System.Windows.Forms.Label();
			this.granularityNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.blankPageTabPage = new System.Windows.Forms.TabPage();
			this.showAppendChoiceDialogCheckBox = new System.Windows.Forms.CheckBox();
			this.appendChoiceComboBox = new System.Windows.Forms.ComboBox();
			this.minBrightnessThresholdForBlankPageNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.externalCounterPathLabel = new System.Windows.Forms.Label();
			this.separatorMarksStartOfDocumentCheckBox = new System.Windows.Forms.CheckBox();
			this.separatorTyperCheckedListBox = new System.Windows.Forms.CheckedListBox();
			this.barcodeZoneTextBox = new System.Windows.Forms.TextBox();
			this.barcodePatternTextBox = new System.Windows.Forms.TextBox();
			this.barcodeReaderPageModeComboBox = new System.Windows.Forms.ComboBox();
			this.barcodedPageTabPage = new System.Windows.Forms.TabPage();
			this.separatorTabPage = new System.Windows.Forms.TabPage();
			this.labelSeparatorValue = new System.Windows.Forms.Label();
			this.batchControlPanel = new System.Windows.Forms.Panel();
			this.labelBarcodeZone = new System.Windows.Forms.Label();
			this.labelbarcodeReaderPageMode = new System.Windows.Forms.Label();
			this.barcodeTypeComboBox = new System.Windows.Forms.ComboBox();
			this.includeBlankPageCheckBox = new System.Windows.Forms.CheckBox();
			this.counterTabPage.SuspendLayout();
			this.settingsTabControl.SuspendLayout();
			this.variablePagesGroupBox.SuspendLayout();
			this.separatorPageTabControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.whiteLinesNumericUpDown)).BeginInit();
			this.fileNamerGroupBox.SuspendLayout();
			this.barcodeTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.minLengthNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.counterNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pageCountNumericUpDown)).BeginInit();
			this.fixedPagesGroupBox.SuspendLayout();
			this.fileNamerErrorGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxBrightnessThresholdForBlackPageNumericUpDown)).BeginInit();
			this.appendTabPage.SuspendLayout();
			this.blackPageTabPage.SuspendLayout();
			this.generalTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.granularityNumericUpDown)).BeginInit();
			this.blankPageTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.minBrightnessThresholdForBlankPageNumericUpDown)).BeginInit();
			this.barcodedPageTabPage.SuspendLayout();
			this.separatorTabPage.SuspendLayout();
			this.batchControlPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// counterTabPage
			// 
			this.counterTabPage.Controls.Add(this.externalCounterCheckBox);
			this.counterTabPage.Controls.Add(this.externalCounterPathTextBox);
			this.counterTabPage.Controls.Add(this.externalCounterPathLabel);
			this.counterTabPage.Controls.Add(this.counterResetButton);
			this.counterTabPage.Controls.Add(this.counterNumericUpDown);
			this.counterTabPage.Controls.Add(this.labelCounter);
			this.counterTabPage.Location = new System.Drawing.Point(4, 24);
			this.counterTabPage.Name = "counterTabPage";
			this.counterTabPage.Size = new System.Drawing.Size(552, 398);
			this.counterTabPage.TabIndex = 4;
			// 
			// labelGranularity
			// 
			this.labelGranularity.Location = new System.Drawing.Point(6, 152);
			this.labelGranularity.Name = "labelGranularity";
			this.labelGranularity.Size = new System.Drawing.Size(178, 14);
			this.labelGranularity.TabIndex = 2;
			this.labelGranularity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// settingsTabControl
			// 
			this.settingsTabControl.Controls.Add(this.generalTabPage);
			this.settingsTabControl.Controls.Add(this.separatorTabPage);
			this.settingsTabControl.Controls.Add(this.appendTabPage);
			this.settingsTabControl.Controls.Add(this.barcodeTabPage);
			this.settingsTabControl.Controls.Add(this.counterTabPage);
			this.settingsTabControl.Location = new System.Drawing.Point(0, 6);
			this.settingsTabControl.Name = "settingsTabControl";
			this.settingsTabControl.SelectedIndex = 0;
			this.settingsTabControl.Size = new System.Drawing.Size(560, 426);
			this.settingsTabControl.TabIndex = 9;
			// 
			// labelBarCodeDirection
			// 
			this.labelBarCodeDirection.Location = new System.Drawing.Point(6, 80);
			this.labelBarCodeDirection.Name = "labelBarCodeDirection";
			this.labelBarCodeDirection.Size = new System.Drawing.Size(178, 24);
			this.labelBarCodeDirection.TabIndex = 2;
			this.labelBarCodeDirection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonCalibrateFromBlankPage
			// 
			this.buttonCalibrateFromBlankPage.Location = new System.Drawing.Point(320, 4);
			this.buttonCalibrateFromBlankPage.Name = "buttonCalibrateFromBlankPage";
			this.buttonCalibrateFromBlankPage.Size = new System.Drawing.Size(176, 36);
			this.buttonCalibrateFromBlankPage.TabIndex = 47;
			this.buttonCalibrateFromBlankPage.Click += new System.EventHandler(this.ButtonCalibrateFromImageClick);
			// 
			// labelMinBrightnessThresholdForBlankPage
			// 
			this.labelMinBrightnessThresholdForBlankPage.Location = new System.Drawing.Point(6, 7);
			this.labelMinBrightnessThresholdForBlankPage.Name = "labelMinBrightnessThresholdForBlankPage";
			this.labelMinBrightnessThresholdForBlankPage.Size = new System.Drawing.Size(250, 25);
			this.labelMinBrightnessThresholdForBlankPage.TabIndex = 42;
			// 
			// variablePagesGroupBox
			// 
			this.variablePagesGroupBox.Controls.Add(this.includeBlankPageCheckBox);
			this.variablePagesGroupBox.Controls.Add(this.labelSeparatorIs);
			this.variablePagesGroupBox.Controls.Add(this.separatorMarksStartOfDocumentCheckBox);
			this.variablePagesGroupBox.Controls.Add(this.includeSeparatorPageCheckBox);
			this.variablePagesGroupBox.Controls.Add(this.separatorPageTabControl);
			this.variablePagesGroupBox.Controls.Add(this.separatorTyperCheckedListBox);
			this.variablePagesGroupBox.Location = new System.Drawing.Point(6, 128);
			this.variablePagesGroupBox.Name = "variablePagesGroupBox";
			this.variablePagesGroupBox.Size = new System.Drawing.Size(538, 235);
			this.variablePagesGroupBox.TabIndex = 34;
			this.variablePagesGroupBox.TabStop = false;
			// 
			// separatorPageTabControl
			// 
			this.separatorPageTabControl.Controls.Add(this.barcodedPageTabPage);
			this.separatorPageTabControl.Controls.Add(this.blankPageTabPage);
			this.separatorPageTabControl.Controls.Add(this.blackPageTabPage);
			this.separatorPageTabControl.Location = new System.Drawing.Point(16, 152);
			this.separatorPageTabControl.Name = "separatorPageTabControl";
			this.separatorPageTabControl.SelectedIndex = 0;
			this.separatorPageTabControl.Size = new System.Drawing.Size(512, 72);
			this.separatorPageTabControl.TabIndex = 36;
			// 
			// labelAppendChoice
			// 
			this.labelAppendChoice.Location = new System.Drawing.Point(6, 9);
			this.labelAppendChoice.Name = "labelAppendChoice";
			this.labelAppendChoice.Size = new System.Drawing.Size(154, 31);
			this.labelAppendChoice.TabIndex = 17;
			this.labelAppendChoice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// useErrorSettingsCheckBox
			// 
			this.useErrorSettingsCheckBox.Location = new System.Drawing.Point(6, 184);
			this.useErrorSettingsCheckBox.Name = "useErrorSettingsCheckBox";
			this.useErrorSettingsCheckBox.Size = new System.Drawing.Size(530, 32);
			this.useErrorSettingsCheckBox.TabIndex = 3;
			this.useErrorSettingsCheckBox.CheckedChanged += new System.EventHandler(this.UseErrorSettingsCheckBoxCheckedChanged);
			// 
			// labelWhiteLines
			// 
			this.labelWhiteLines.Location = new System.Drawing.Point(6, 176);
			this.labelWhiteLines.Name = "labelWhiteLines";
			this.labelWhiteLines.Size = new System.Drawing.Size(178, 16);
			this.labelWhiteLines.TabIndex = 2;
			this.labelWhiteLines.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// externalCounterCheckBox
			// 
			this.externalCounterCheckBox.Enabled = false;
			this.externalCounterCheckBox.Location = new System.Drawing.Point(6, 63);
			this.externalCounterCheckBox.Name = "externalCounterCheckBox";
			this.externalCounterCheckBox.Size = new System.Drawing.Size(371, 17);
			this.externalCounterCheckBox.TabIndex = 5;
			this.externalCounterCheckBox.Visible = false;
			// 
			// whiteLinesNumericUpDown
			// 
			this.whiteLinesNumericUpDown.Location = new System.Drawing.Point(208, 176);
			this.whiteLinesNumericUpDown.Maximum = new System.Decimal(new int[] {
            10,
            0,
            0,
            0});
			this.whiteLinesNumericUpDown.Name = "whiteLinesNumericUpDown";
			this.whiteLinesNumericUpDown.Size = new System.Drawing.Size(34, 23);
			this.whiteLinesNumericUpDown.TabIndex = 5;
			// 
			// counterResetButton
			// 
			this.counterResetButton.Location = new System.Drawing.Point(200, 20);
			this.counterResetButton.Name = "counterResetButton";
			this.counterResetButton.Size = new System.Drawing.Size(168, 28);
			this.counterResetButton.TabIndex = 2;
			this.counterResetButton.Click += new System.EventHandler(this.CounterResetButtonClick);
			// 
			// fileNamerUserControl
			// 
			this.fileNamerUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileNamerUserControl.Location = new System.Drawing.Point(3, 19);
			this.fileNamerUserControl.Name = "fileNamerUserControl";
			this.fileNamerUserControl.Size = new System.Drawing.Size(536, 143);
			this.fileNamerUserControl.TabIndex = 1;
			// 
			// fileNamerGroupBox
			// 
			this.fileNamerGroupBox.Controls.Add(this.fileNamerUserControl);
			this.fileNamerGroupBox.Location = new System.Drawing.Point(0, 11);
			this.fileNamerGroupBox.Name = "fileNamerGroupBox";
			this.fileNamerGroupBox.Size = new System.Drawing.Size(542, 165);
			this.fileNamerGroupBox.TabIndex = 1;
			this.fileNamerGroupBox.TabStop = false;
			// 
			// barcodeDirectionComboBox
			// 
			this.barcodeDirectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.barcodeDirectionComboBox.Location = new System.Drawing.Point(208, 88);
			this.barcodeDirectionComboBox.Name = "barcodeDirectionComboBox";
			this.barcodeDirectionComboBox.Size = new System.Drawing.Size(156, 23);
			this.barcodeDirectionComboBox.TabIndex = 3;
			// 
			// barcodeTabPage
			// 
			this.barcodeTabPage.Controls.Add(this.barcodeReplaceToTextBox);
			this.barcodeTabPage.Controls.Add(this.labelBarcodeReplaceTo);
			this.barcodeTabPage.Controls.Add(this.barcodeReplaceFromTextBox);
			this.barcodeTabPage.Controls.Add(this.labelBarcodeReplaceFrom);
			this.barcodeTabPage.Controls.Add(this.zoneSelectButton);
			this.barcodeTabPage.Controls.Add(this.barcodePatternTextBox);
			this.barcodeTabPage.Controls.Add(this.labelBarcodePattern);
			this.barcodeTabPage.Controls.Add(this.barcodeReaderPageModeComboBox);
			this.barcodeTabPage.Controls.Add(this.labelbarcodeReaderPageMode);
			this.barcodeTabPage.Controls.Add(this.granularityNumericUpDown);
			this.barcodeTabPage.Controls.Add(this.errorCheckCheckBox);
			this.barcodeTabPage.Controls.Add(this.barcodeDirectionComboBox);
			this.barcodeTabPage.Controls.Add(this.labelBarCodeDirection);
			this.barcodeTabPage.Controls.Add(this.barcodeTypeComboBox);
			this.barcodeTabPage.Controls.Add(this.labelBarcodeTypes);
			this.barcodeTabPage.Controls.Add(this.labelGranularity);
			this.barcodeTabPage.Controls.Add(this.labelWhiteLines);
			this.barcodeTabPage.Controls.Add(this.labelMinLength);
			this.barcodeTabPage.Controls.Add(this.whiteLinesNumericUpDown);
			this.barcodeTabPage.Controls.Add(this.minLengthNumericUpDown);
			this.barcodeTabPage.Controls.Add(this.labelBarcodeZone);
			this.barcodeTabPage.Controls.Add(this.barcodeZoneTextBox);
			this.barcodeTabPage.Location = new System.Drawing.Point(4, 24);
			this.barcodeTabPage.Name = "barcodeTabPage";
			this.barcodeTabPage.Size = new System.Drawing.Size(552, 398);
			this.barcodeTabPage.TabIndex = 1;
			this.barcodeTabPage.Click += new System.EventHandler(this.BarcodeTabPageClick);
			// 
			// labelBarcodeTypes
			// 
			this.labelBarcodeTypes.Location = new System.Drawing.Point(6, 48);
			this.labelBarcodeTypes.Name = "labelBarcodeTypes";
			this.labelBarcodeTypes.Size = new System.Drawing.Size(178, 24);
			this.labelBarcodeTypes.TabIndex = 0;
			this.labelBarcodeTypes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// minLengthNumericUpDown
			// 
			this.minLengthNumericUpDown.Location = new System.Drawing.Point(208, 200);
			this.minLengthNumericUpDown.Maximum = new System.Decimal(new int[] {
            50,
            0,
            0,
            0});
			this.minLengthNumericUpDown.Name = "minLengthNumericUpDown";
			this.minLengthNumericUpDown.Size = new System.Drawing.Size(34, 23);
			this.minLengthNumericUpDown.TabIndex = 6;
			// 
			// labelMinLength
			// 
			this.labelMinLength.Location = new System.Drawing.Point(6, 200);
			this.labelMinLength.Name = "labelMinLength";
			this.labelMinLength.Size = new System.Drawing.Size(186, 14);
			this.labelMinLength.TabIndex = 2;
			this.labelMinLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// counterNumericUpDown
			// 
			this.counterNumericUpDown.Location = new System.Drawing.Point(120, 20);
			this.counterNumericUpDown.Maximum = new System.Decimal(new int[] {
            -727379968,
            232,
            0,
            0});
			this.counterNumericUpDown.Name = "counterNumericUpDown";
			this.counterNumericUpDown.Size = new System.Drawing.Size(72, 23);
			this.counterNumericUpDown.TabIndex = 1;
			// 
			// pageCountNumericUpDown
			// 
			this.pageCountNumericUpDown.Location = new System.Drawing.Point(184, 9);
			this.pageCountNumericUpDown.Name = "pageCountNumericUpDown";
			this.pageCountNumericUpDown.Size = new System.Drawing.Size(64, 23);
			this.pageCountNumericUpDown.TabIndex = 3;
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdOK.Location = new System.Drawing.Point(384, 440);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(96, 24);
			this.cmdOK.TabIndex = 2;
			this.cmdOK.Click += new System.EventHandler(this.CmdOKClick);
			// 
			// errorCheckCheckBox
			// 
			this.errorCheckCheckBox.Location = new System.Drawing.Point(208, 232);
			this.errorCheckCheckBox.Name = "errorCheckCheckBox";
			this.errorCheckCheckBox.Size = new System.Drawing.Size(336, 25);
			this.errorCheckCheckBox.TabIndex = 7;
			// 
			// labelBarcodeReplaceFrom
			// 
			this.labelBarcodeReplaceFrom.Location = new System.Drawing.Point(6, 303);
			this.labelBarcodeReplaceFrom.Name = "labelBarcodeReplaceFrom";
			this.labelBarcodeReplaceFrom.Size = new System.Drawing.Size(194, 24);
			this.labelBarcodeReplaceFrom.TabIndex = 10;
			this.labelBarcodeReplaceFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fixedPagesGroupBox
			// 
			this.fixedPagesGroupBox.Controls.Add(this.labelPageCount);
			this.fixedPagesGroupBox.Controls.Add(this.pageCountNumericUpDown);
			this.fixedPagesGroupBox.Location = new System.Drawing.Point(6, 40);
			this.fixedPagesGroupBox.Name = "fixedPagesGroupBox";
			this.fixedPagesGroupBox.Size = new System.Drawing.Size(361, 48);
			this.fixedPagesGroupBox.TabIndex = 33;
			this.fixedPagesGroupBox.TabStop = false;
			// 
			// fileNamerErrorUserControl
			// 
			this.fileNamerErrorUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileNamerErrorUserControl.Location = new System.Drawing.Point(3, 19);
			this.fileNamerErrorUserControl.Name = "fileNamerErrorUserControl";
			this.fileNamerErrorUserControl.Size = new System.Drawing.Size(536, 143);
			this.fileNamerErrorUserControl.TabIndex = 1;
			// 
			// labelBarcodeReplaceTo
			// 
			this.labelBarcodeReplaceTo.Location = new System.Drawing.Point(6, 334);
			this.labelBarcodeReplaceTo.Name = "labelBarcodeReplaceTo";
			this.labelBarcodeReplaceTo.Size = new System.Drawing.Size(194, 24);
			this.labelBarcodeReplaceTo.TabIndex = 12;
			this.labelBarcodeReplaceTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// saveModeComboBox
			// 
			this.saveModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.saveModeComboBox.Location = new System.Drawing.Point(304, 4);
			this.saveModeComboBox.Name = "saveModeComboBox";
			this.saveModeComboBox.Size = new System.Drawing.Size(217, 23);
			this.saveModeComboBox.TabIndex = 1;
			this.saveModeComboBox.SelectionChangeCommitted += new System.EventHandler(this.SaveModeComboBoxSelectionChangeCommitted);
			// 
			// fileNamerErrorGroupBox
			// 
			this.fileNamerErrorGroupBox.Controls.Add(this.fileNamerErrorUserControl);
			this.fileNamerErrorGroupBox.Location = new System.Drawing.Point(2, 224);
			this.fileNamerErrorGroupBox.Name = "fileNamerErrorGroupBox";
			this.fileNamerErrorGroupBox.Size = new System.Drawing.Size(542, 165);
			this.fileNamerErrorGroupBox.TabIndex = 2;
			this.fileNamerErrorGroupBox.TabStop = false;
			// 
			// labelSeparatorIs
			// 
			this.labelSeparatorIs.Location = new System.Drawing.Point(6, 9);
			this.labelSeparatorIs.Name = "labelSeparatorIs";
			this.labelSeparatorIs.Size = new System.Drawing.Size(161, 31);
			this.labelSeparatorIs.TabIndex = 37;
			// 
			// barcodeReplaceFromTextBox
			// 
			this.barcodeReplaceFromTextBox.Location = new System.Drawing.Point(208, 301);
			this.barcodeReplaceFromTextBox.Name = "barcodeReplaceFromTextBox";
			this.barcodeReplaceFromTextBox.Size = new System.Drawing.Size(336, 23);
			this.barcodeReplaceFromTextBox.TabIndex = 11;
			this.barcodeReplaceFromTextBox.Text = "";
			this.barcodeReplaceFromTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.BarcodePatternTextBoxValidating);
			// 
			// variablePagesRadioButton
			// 
			this.variablePagesRadioButton.Location = new System.Drawing.Point(6, 96);
			this.variablePagesRadioButton.Name = "variablePagesRadioButton";
			this.variablePagesRadioButton.Size = new System.Drawing.Size(355, 24);
			this.variablePagesRadioButton.TabIndex = 4;
			this.variablePagesRadioButton.CheckedChanged += new System.EventHandler(this.VariablePagesRadioButtonCheckedChanged);
			// 
			// barcodeReplaceToTextBox
			// 
			this.barcodeReplaceToTextBox.Location = new System.Drawing.Point(208, 330);
			this.barcodeReplaceToTextBox.Name = "barcodeReplaceToTextBox";
			this.barcodeReplaceToTextBox.Size = new System.Drawing.Size(336, 23);
			this.barcodeReplaceToTextBox.TabIndex = 13;
			this.barcodeReplaceToTextBox.Text = "";
			this.barcodeReplaceToTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.BarcodePatternTextBoxValidating);
			// 
			// labelMaxBrightnessThresholdForBlankPage
			// 
			this.labelMaxBrightnessThresholdForBlankPage.Location = new System.Drawing.Point(6, 7);
			this.labelMaxBrightnessThresholdForBlankPage.Name = "labelMaxBrightnessThresholdForBlankPage";
			this.labelMaxBrightnessThresholdForBlankPage.Size = new System.Drawing.Size(250, 25);
			this.labelMaxBrightnessThresholdForBlankPage.TabIndex = 38;
			// 
			// zoneSelectButton
			// 
			this.zoneSelectButton.Location = new System.Drawing.Point(400, 360);
			this.zoneSelectButton.Name = "zoneSelectButton";
			this.zoneSelectButton.Size = new System.Drawing.Size(144, 24);
			this.zoneSelectButton.TabIndex = 9;
			this.zoneSelectButton.Click += new System.EventHandler(this.ZoneSelectButtonClick);
			// 
			// externalCounterPathTextBox
			// 
			this.externalCounterPathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.externalCounterPathTextBox.Enabled = false;
			this.externalCounterPathTextBox.Location = new System.Drawing.Point(150, 91);
			this.externalCounterPathTextBox.Name = "externalCounterPathTextBox";
			this.externalCounterPathTextBox.Size = new System.Drawing.Size(398, 23);
			this.externalCounterPathTextBox.TabIndex = 4;
			this.externalCounterPathTextBox.Text = "";
			this.externalCounterPathTextBox.Visible = false;
			// 
			// maxBrightnessThresholdForBlackPageNumericUpDown
			// 
			this.maxBrightnessThresholdForBlackPageNumericUpDown.DecimalPlaces = 2;
			this.maxBrightnessThresholdForBlackPageNumericUpDown.Location = new System.Drawing.Point(264, 5);
			this.maxBrightnessThresholdForBlackPageNumericUpDown.Name = "maxBrightnessThresholdForBlackPageNumericUpDown";
			this.maxBrightnessThresholdForBlackPageNumericUpDown.Size = new System.Drawing.Size(51, 23);
			this.maxBrightnessThresholdForBlackPageNumericUpDown.TabIndex = 39;
			// 
			// appendTabPage
			// 
			this.appendTabPage.Controls.Add(this.showAppendChoiceDialogCheckBox);
			this.appendTabPage.Controls.Add(this.labelAppendChoice);
			this.appendTabPage.Controls.Add(this.appendChoiceComboBox);
			this.appendTabPage.Location = new System.Drawing.Point(4, 24);
			this.appendTabPage.Name = "appendTabPage";
			this.appendTabPage.Size = new System.Drawing.Size(552, 398);
			this.appendTabPage.TabIndex = 3;
			// 
			// includeSeparatorPageCheckBox
			// 
			this.includeSeparatorPageCheckBox.Location = new System.Drawing.Point(312, 88);
			this.includeSeparatorPageCheckBox.Name = "includeSeparatorPageCheckBox";
			this.includeSeparatorPageCheckBox.Size = new System.Drawing.Size(208, 32);
			this.includeSeparatorPageCheckBox.TabIndex = 9;
			// 
			// separatorValueTextBox
			// 
			this.separatorValueTextBox.Location = new System.Drawing.Point(304, 7);
			this.separatorValueTextBox.Name = "separatorValueTextBox";
			this.separatorValueTextBox.Size = new System.Drawing.Size(189, 23);
			this.separatorValueTextBox.TabIndex = 27;
			this.separatorValueTextBox.Text = "";
			// 
			// labelBarcodePattern
			// 
			this.labelBarcodePattern.Location = new System.Drawing.Point(6, 272);
			this.labelBarcodePattern.Name = "labelBarcodePattern";
			this.labelBarcodePattern.Size = new System.Drawing.Size(194, 24);
			this.labelBarcodePattern.TabIndex = 8;
			this.labelBarcodePattern.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelPageCount
			// 
			this.labelPageCount.Location = new System.Drawing.Point(6, 9);
			this.labelPageCount.Name = "labelPageCount";
			this.labelPageCount.Size = new System.Drawing.Size(170, 31);
			this.labelPageCount.TabIndex = 26;
			// 
			// labelSaveMode
			// 
			this.labelSaveMode.Location = new System.Drawing.Point(6, 4);
			this.labelSaveMode.Name = "labelSaveMode";
			this.labelSaveMode.Size = new System.Drawing.Size(282, 28);
			this.labelSaveMode.TabIndex = 18;
			// 
			// blackPageTabPage
			// 
			this.blackPageTabPage.Controls.Add(this.buttonCalibrateFromBlankPage);
			this.blackPageTabPage.Controls.Add(this.maxBrightnessThresholdForBlackPageNumericUpDown);
			this.blackPageTabPage.Controls.Add(this.labelMaxBrightnessThresholdForBlankPage);
			this.blackPageTabPage.Location = new System.Drawing.Point(4, 24);
			this.blackPageTabPage.Name = "blackPageTabPage";
			this.blackPageTabPage.Size = new System.Drawing.Size(504, 44);
			this.blackPageTabPage.TabIndex = 2;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(488, 440);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(88, 24);
			this.cmdCancel.TabIndex = 3;
			this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
			// 
			// fixedPagesRadioButton
			// 
			this.fixedPagesRadioButton.Location = new System.Drawing.Point(6, 4);
			this.fixedPagesRadioButton.Name = "fixedPagesRadioButton";
			this.fixedPagesRadioButton.Size = new System.Drawing.Size(361, 28);
			this.fixedPagesRadioButton.TabIndex = 2;
			this.fixedPagesRadioButton.CheckedChanged += new System.EventHandler(this.FixedPagesRadioButtonCheckedChanged);
			// 
			// generalTabPage
			// 
			this.generalTabPage.Controls.Add(this.useErrorSettingsCheckBox);
			this.generalTabPage.Controls.Add(this.fileNamerErrorGroupBox);
			this.generalTabPage.Controls.Add(this.fileNamerGroupBox);
			this.generalTabPage.Location = new System.Drawing.Point(4, 24);
			this.generalTabPage.Name = "generalTabPage";
			this.generalTabPage.Size = new System.Drawing.Size(552, 398);
			this.generalTabPage.TabIndex = 0;
			// 
			// buttonCalibrateFromBlackPage
			// 
			this.buttonCalibrateFromBlackPage.Location = new System.Drawing.Point(320, 4);
			this.buttonCalibrateFromBlackPage.Name = "buttonCalibrateFromBlackPage";
			this.buttonCalibrateFromBlackPage.Size = new System.Drawing.Size(176, 36);
			this.buttonCalibrateFromBlackPage.TabIndex = 46;
			this.buttonCalibrateFromBlackPage.Click += new System.EventHandler(this.ButtonCalibrateFromImageClick);
			// 
			// labelCounter
			// 
			this.labelCounter.Location = new System.Drawing.Point(6, 20);
			this.labelCounter.Name = "labelCounter";
			this.labelCounter.Size = new System.Drawing.Size(107, 21);
			this.labelCounter.TabIndex = 0;
			this.labelCounter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// granularityNumericUpDown
			// 
			this.granularityNumericUpDown.Location = new System.Drawing.Point(208, 152);
			this.granularityNumericUpDown.Maximum = new System.Decimal(new int[] {
            10,
            0,
            0,
            0});
			this.granularityNumericUpDown.Name = "granularityNumericUpDown";
			this.granularityNumericUpDown.Size = new System.Drawing.Size(34, 23);
			this.granularityNumericUpDown.TabIndex = 4;
			// 
			// blankPageTabPage
			// 
			this.blankPageTabPage.Controls.Add(this.buttonCalibrateFromBlackPage);
			this.blankPageTabPage.Controls.Add(this.minBrightnessThresholdForBlankPageNumericUpDown);
			this.blankPageTabPage.Controls.Add(this.labelMinBrightnessThresholdForBlankPage);
			this.blankPageTabPage.Location = new System.Drawing.Point(4, 24);
			this.blankPageTabPage.Name = "blankPageTabPage";
			this.blankPageTabPage.Size = new System.Drawing.Size(504, 44);
			this.blankPageTabPage.TabIndex = 1;
			// 
			// showAppendChoiceDialogCheckBox
			// 
			this.showAppendChoiceDialogCheckBox.Location = new System.Drawing.Point(176, 56);
			this.showAppendChoiceDialogCheckBox.Name = "showAppendChoiceDialogCheckBox";
			this.showAppendChoiceDialogCheckBox.Size = new System.Drawing.Size(304, 32);
			this.showAppendChoiceDialogCheckBox.TabIndex = 18;
			// 
			// appendChoiceComboBox
			// 
			this.appendChoiceComboBox.Location = new System.Drawing.Point(168, 9);
			this.appendChoiceComboBox.Name = "appendChoiceComboBox";
			this.appendChoiceComboBox.Size = new System.Drawing.Size(312, 23);
			this.appendChoiceComboBox.TabIndex = 16;
			// 
			// minBrightnessThresholdForBlankPageNumericUpDown
			// 
			this.minBrightnessThresholdForBlankPageNumericUpDown.DecimalPlaces = 2;
			this.minBrightnessThresholdForBlankPageNumericUpDown.Location = new System.Drawing.Point(264, 5);
			this.minBrightnessThresholdForBlankPageNumericUpDown.Name = "minBrightnessThresholdForBlankPageNumericUpDown";
			this.minBrightnessThresholdForBlankPageNumericUpDown.Size = new System.Drawing.Size(51, 23);
			this.minBrightnessThresholdForBlankPageNumericUpDown.TabIndex = 43;
			// 
			// externalCounterPathLabel
			// 
			this.externalCounterPathLabel.Enabled = false;
			this.externalCounterPathLabel.Location = new System.Drawing.Point(6, 91);
			this.externalCounterPathLabel.Name = "externalCounterPathLabel";
			this.externalCounterPathLabel.Size = new System.Drawing.Size(138, 17);
			this.externalCounterPathLabel.TabIndex = 3;
			this.externalCounterPathLabel.Visible = false;
			// 
			// separatorMarksStartOfDocumentCheckBox
			// 
			this.separatorMarksStartOfDocumentCheckBox.Location = new System.Drawing.Point(6, 88);
			this.separatorMarksStartOfDocumentCheckBox.Name = "separatorMarksStartOfDocumentCheckBox";
			this.separatorMarksStartOfDocumentCheckBox.Size = new System.Drawing.Size(208, 32);
			this.separatorMarksStartOfDocumentCheckBox.TabIndex = 8;
			// 
			// separatorTyperCheckedListBox
			// 
			this.separatorTyperCheckedListBox.CheckOnClick = true;
			this.separatorTyperCheckedListBox.Items.AddRange(new object[] {
            " ",
            " ",
            " "});
			this.separatorTyperCheckedListBox.Location = new System.Drawing.Point(172, 7);
			this.separatorTyperCheckedListBox.Name = "separatorTyperCheckedListBox";
			this.separatorTyperCheckedListBox.Size = new System.Drawing.Size(244, 76);
			this.separatorTyperCheckedListBox.TabIndex = 35;
			// 
			// barcodeZoneTextBox
			// 
			this.barcodeZoneTextBox.Location = new System.Drawing.Point(208, 359);
			this.barcodeZoneTextBox.Name = "barcodeZoneTextBox";
			this.barcodeZoneTextBox.Size = new System.Drawing.Size(184, 23);
			this.barcodeZoneTextBox.TabIndex = 8;
			this.barcodeZoneTextBox.Text = "";
			this.barcodeZoneTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.BarcodePatternTextBoxValidating);
			// 
			// barcodePatternTextBox
			// 
			this.barcodePatternTextBox.Location = new System.Drawing.Point(208, 272);
			this.barcodePatternTextBox.Name = "barcodePatternTextBox";
			this.barcodePatternTextBox.Size = new System.Drawing.Size(336, 23);
			this.barcodePatternTextBox.TabIndex = 8;
			this.barcodePatternTextBox.Text = "";
			this.barcodePatternTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.BarcodePatternTextBoxValidating);
			// 
			// barcodeReaderPageModeComboBox
			// 
			this.barcodeReaderPageModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.barcodeReaderPageModeComboBox.Location = new System.Drawing.Point(208, 8);
			this.barcodeReaderPageModeComboBox.Name = "barcodeReaderPageModeComboBox";
			this.barcodeReaderPageModeComboBox.Size = new System.Drawing.Size(156, 23);
			this.barcodeReaderPageModeComboBox.TabIndex = 1;
			// 
			// barcodedPageTabPage
			// 
			this.barcodedPageTabPage.Controls.Add(this.separatorValueTextBox);
			this.barcodedPageTabPage.Controls.Add(this.labelSeparatorValue);
			this.barcodedPageTabPage.Location = new System.Drawing.Point(4, 24);
			this.barcodedPageTabPage.Name = "barcodedPageTabPage";
			this.barcodedPageTabPage.Size = new System.Drawing.Size(504, 44);
			this.barcodedPageTabPage.TabIndex = 3;
			// 
			// separatorTabPage
			// 
			this.separatorTabPage.Controls.Add(this.batchControlPanel);
			this.separatorTabPage.Controls.Add(this.labelSaveMode);
			this.separatorTabPage.Controls.Add(this.saveModeComboBox);
			this.separatorTabPage.Location = new System.Drawing.Point(4, 24);
			this.separatorTabPage.Name = "separatorTabPage";
			this.separatorTabPage.Size = new System.Drawing.Size(552, 398);
			this.separatorTabPage.TabIndex = 2;
			// 
			// labelSeparatorValue
			// 
			this.labelSeparatorValue.Location = new System.Drawing.Point(6, 7);
			this.labelSeparatorValue.Name = "labelSeparatorValue";
			this.labelSeparatorValue.Size = new System.Drawing.Size(290, 25);
			this.labelSeparatorValue.TabIndex = 28;
			// 
			// batchControlPanel
			// 
			this.batchControlPanel.Controls.Add(this.fixedPagesGroupBox);
			this.batchControlPanel.Controls.Add(this.variablePagesRadioButton);
			this.batchControlPanel.Controls.Add(this.fixedPagesRadioButton);
			this.batchControlPanel.Controls.Add(this.variablePagesGroupBox);
			this.batchControlPanel.Location = new System.Drawing.Point(0, 32);
			this.batchControlPanel.Name = "batchControlPanel";
			this.batchControlPanel.Size = new System.Drawing.Size(544, 367);
			this.batchControlPanel.TabIndex = 19;
			// 
			// labelBarcodeZone
			// 
			this.labelBarcodeZone.Location = new System.Drawing.Point(6, 365);
			this.labelBarcodeZone.Name = "labelBarcodeZone";
			this.labelBarcodeZone.Size = new System.Drawing.Size(194, 24);
			this.labelBarcodeZone.TabIndex = 8;
			this.labelBarcodeZone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelbarcodeReaderPageMode
			// 
			this.labelbarcodeReaderPageMode.Location = new System.Drawing.Point(6, 8);
			this.labelbarcodeReaderPageMode.Name = "labelbarcodeReaderPageMode";
			this.labelbarcodeReaderPageMode.Size = new System.Drawing.Size(178, 24);
			this.labelbarcodeReaderPageMode.TabIndex = 6;
			this.labelbarcodeReaderPageMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// barcodeTypeComboBox
			// 
			this.barcodeTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.barcodeTypeComboBox.Location = new System.Drawing.Point(208, 48);
			this.barcodeTypeComboBox.Name = "barcodeTypeComboBox";
			this.barcodeTypeComboBox.Size = new System.Drawing.Size(156, 23);
			this.barcodeTypeComboBox.TabIndex = 2;
			// 
			// includeBlankPageCheckBox
			// 
			this.includeBlankPageCheckBox.Location = new System.Drawing.Point(6, 120);
			this.includeBlankPageCheckBox.Name = "includeBlankPageCheckBox";
			this.includeBlankPageCheckBox.Size = new System.Drawing.Size(208, 32);
			this.includeBlankPageCheckBox.TabIndex = 47;
			// 
			// PlugInSettingsForm
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 16);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(594, 470);
			this.Controls.Add(this.settingsTabControl);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PlugInSettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.counterTabPage.ResumeLayout(false);
			this.settingsTabControl.ResumeLayout(false);
			this.variablePagesGroupBox.ResumeLayout(false);
			this.separatorPageTabControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.whiteLinesNumericUpDown)).EndInit();
			this.fileNamerGroupBox.ResumeLayout(false);
			this.barcodeTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.minLengthNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.counterNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pageCountNumericUpDown)).EndInit();
			this.fixedPagesGroupBox.ResumeLayout(false);
			this.fileNamerErrorGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.maxBrightnessThresholdForBlackPageNumericUpDown)).EndInit();
			this.appendTabPage.ResumeLayout(false);
			this.blackPageTabPage.ResumeLayout(false);
			this.generalTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.granularityNumericUpDown)).EndInit();
			this.blankPageTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.minBrightnessThresholdForBlankPageNumericUpDown)).EndInit();
			this.barcodedPageTabPage.ResumeLayout(false);
			this.separatorTabPage.ResumeLayout(false);
			this.batchControlPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handling
		/// <summary>
		/// OK-Button pressed, so save settings and close dialog.
		/// </summary>
		private void CmdOKClick (object sender, System.EventArgs e)
		{
			// Saves first so that the close happens after editDocumentSettings has been written
			// and passed to SaveCurrentSettings.
			this.SaveSettings();	
			this.Close();
		}
		
		/// <summary>
		/// Cancel-Button pressed, so close dialog.
		/// </summary>
		private void CmdCancelClick (object sender, System.EventArgs e)
		{
			// Closes without touching editDocumentSettings, so any edits made in the controls are
			// discarded.
			this.Close();
		}

		/// <summary>
		/// Fires only when the user commits a new choice, not when LoadSettings sets the text, so
		/// the batch panel is updated as soon as the save mode changes.
		/// </summary>
		private void SaveModeComboBoxSelectionChangeCommitted(object sender, System.EventArgs e)
		{
			this.EnableGroups();
		}
		#endregion
		/// <summary>
		/// Shows a combobox with the given datasource.
		/// </summary>
		/// <param name="comboBox">e.g. fileComboBox</param>
		/// <param name="dataNames">e.g. inital filter of FileFilterProvider</param>
		/// <param name="defaultValue">e.g. this.editDocumentSettings.FileFilterIndex</param>
		private void LoadComboList(System.Windows.Forms.ComboBox comboBox, object[] dataNames, object defaultValue)
		{
			// BeginUpdate and EndUpdate wrap the refill so the list is redrawn once.
			comboBox.BeginUpdate();	
			comboBox.Items.Clear(); // just for safety
			if (dataNames != null) 
			{
				comboBox.Items.AddRange(dataNames);
			}
			if (defaultValue != null) 
			{
				// Selection works by matching defaultValue against the added items, so it must be
				// the same string as one of dataNames.
				comboBox.SelectedItem = defaultValue;
			}
			comboBox.EndUpdate();
		}

		/// <summary>
		/// True only when the mode is SinglePdfFileConcat, the host allows several PDF files per
		/// batch and the barcode engine is present.
		/// </summary>
		private bool CheckSaveModeIsOKForPageSave(ScanToPDF.SaveMode saveMode)
		{
			return saveMode == SaveMode.SinglePdfFileConcat 
				&& PlugInMain.ScanToPDFInstance.MultiplePDFFilePerBatchFacilityEnabled 
				&& this.editDocumentSettings.BarcodeEngineDllHere;
		}
		
		private void FixedPagesRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			EnableGroups();	
		}

		private void VariablePagesRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			EnableGroups();
		}

		/// <summary>
		/// Shared by the radio-button, save-mode and error-settings handlers and by the
		/// constructor, so it only reads state and is safe to call at any time.
		/// </summary>
		private void EnableGroups()
		{	
			this.variablePagesGroupBox.Enabled = variablePagesRadioButton.Checked;
			this.fixedPagesGroupBox.Enabled = fixedPagesRadioButton.Checked; 

			// Falls back to the stored save mode when the combo text cannot be translated; the
			// exception message is shown and the stored value is used instead.
			ScanToPDF.SaveMode saveMode = this.editDocumentSettings.SaveMode;

			try
			{
				string strSaveMode = this.saveModeComboBox.Text;
				object internalSaveMode = ScanToPDF.Translators.TranslatorSingletons.GetEnumHelper(
					typeof(ScanToPDF.SaveMode)).GetInternalValueFromDisplayText(strSaveMode);
				saveMode = (SaveMode)internalSaveMode;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// The fixed or variable page controls apply only to concatenated single-PDF saving, so
			// the whole panel is disabled for every other mode.
			this.batchControlPanel.Enabled = saveMode == SaveMode.SinglePdfFileConcat;
			// The alternative file-namer group can be edited only while its checkbox is ticked;
			// SaveSettings stores that tick as fileNamerAlt.Active.
			this.fileNamerErrorGroupBox.Enabled = this.useErrorSettingsCheckBox.Checked;
		}

		#region Private members
		private void ZoneSelectButtonClick(object sender, System.EventArgs e)
		{
			// Opens the window with the stored rectangle and template path, not the current zone
			// text, and keeps it in the field so Dispose can close it.
			zoneSelectionForm =new ZoneSelectionForm(this,
				editDocumentSettings.RecognitionRectangle,
				editDocumentSettings.RecognitionZoneTemplatePath);
			// Shown modeless, so this dialog stays usable while a zone is selected.
			zoneSelectionForm.Show();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Handles Validating for the pattern, both replace boxes and the zone box, and checks each
		/// text by compiling it as a regular expression.
		/// </summary>
		private void BarcodePatternTextBoxValidating(object sender, CancelEventArgs e)
		{
			string regExp = ((TextBox)sender).Text;
			
			try
			{
				// The Regex constructor throws on invalid syntax; the result is not kept.
				new Regex(regExp);
			}
			catch
			{
				// The error message is shown with the offending text inserted, but e.Cancel is
				// left unset, so focus still moves on.
				string message = plugInMain.GetResourceString("Settings.BarcodePattern.Error");
				message = String.Format(message, regExp);
				PlugInMain.ScanToPDFInstance.MessageBoxError(message);
			}
		}

		/// <summary>
		/// Asks for confirmation before a counter reset; the reset is only recorded in
		/// incrementValue and takes effect when OK saves.
		/// </summary>
		private void CounterResetButtonClick(object sender, System.EventArgs e)
		{
			string message = plugInMain.GetResourceString("Settings.IncrementReset.ResetQuestion");
			message = String.Format(message, this.counterNumericUpDown.Value, editDocumentSettings.incrementValue);

			string caption = plugInMain.GetResourceString("Settings.IncrementReset.Text");

			// Defaults to the second button, No, so pressing Enter does not reset the counter.
			DialogResult result = MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

			if(result == DialogResult.Yes)
			{
				this.incrementValue = (long)this.counterNumericUpDown.Value;
			}
		}

		/// <summary>
		/// Re-runs EnableGroups so the alternative file-namer group follows the checkbox at once.
		/// </summary>
		private void UseErrorSettingsCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			this.EnableGroups();
		}

		/// <summary>
		/// Sets a brightness threshold from the average brightness of a chosen image file; the same
		/// handler serves both calibrate buttons.
		/// </summary>
		private void ButtonCalibrateFromImageClick(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog =new OpenFileDialog();

			openFileDialog.Filter = "Image files (*.tif)|*.tif|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1 ;
			openFileDialog.RestoreDirectory = true ;
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				float averageBrightness = 0f;

				try
				{
					// If the image cannot be loaded or measured, averageBrightness stays 0 and the
					// threshold is set to 0.
					Bitmap bitmap =new Bitmap( openFileDialog.FileName);
					averageBrightness = this.plugInMain.GetAveragePageBrightness(bitmap);
				}
				catch{}

				// The button named buttonCalibrateFromBlackPage is placed on the blank-page tab by
				// InitializeComponent, and this branch sets the blank-page threshold; the other
				// button sets the black-page one.
				if(((Button)sender).Name == "buttonCalibrateFromBlackPage")
				{
					// Example: a measured brightness of 0.45 sets the up-down to 45.00, and a
					// result above its maximum of 100 throws.
					this.minBrightnessThresholdForBlankPageNumericUpDown.Value = (decimal)averageBrightness * 100;
				}
				else
				{
					this.maxBrightnessThresholdForBlackPageNumericUpDown.Value = (decimal)averageBrightness * 100;
				}
			}
		}
		#endregion

		/// <summary>
		/// Handles Click on the Barcode tab page and does nothing.
		/// </summary>
		private void BarcodeTabPageClick(object sender, System.EventArgs e)
		{
		
		}
	}
}
