/*
 * Shows a two-tab options page for the plugin's batch separation settings, reading them from and
 * writing them to the settings object held by PlugInMain. OnInit localises every control text and
 * then fills the controls through LoadData. OnApply copies control values back through FlushData
 * only after that load succeeded, then asks PlugInMain to save and refresh visualisation. Save
 * modes and separator types are shown through two dictionaries whose display texts change with the
 * language, and separator types move between the checked list and the settings as a bitmask.
 * EnableGroups runs on init and on every save mode, page mode or visualisation change, and enables
 * only the controls that apply to the current choices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Vallator.Gui.Intellisense;

namespace ScanToPDF.Plugin.BatchSeparation
{
	public class BatchSeparationSettingsPage : Vallator.Gui.OptionsDialog.PropertyPage, ScanToPDF.Plugin.IScanToPDFPropertyPage, Vallator.Core.Localisation.ILocalisable
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel batchControlPanel;
		private System.Windows.Forms.Panel fixedPagesPanel;
		private System.Windows.Forms.Label labelPageCount;
		private System.Windows.Forms.NumericUpDown pageCountNumericUpDown;
		private System.Windows.Forms.RadioButton variablePagesRadioButton;
		private System.Windows.Forms.RadioButton fixedPagesRadioButton;
		private System.Windows.Forms.Panel variablePagesPanel;
		private System.Windows.Forms.Label labelSeparatorIs;
		private System.Windows.Forms.CheckBox separatorMarksStartOfDocumentCheckBox;
		private System.Windows.Forms.CheckBox includeSeparatorPageCheckBox;
		private System.Windows.Forms.CheckedListBox separatorTypeCheckedListBox;
		private System.Windows.Forms.Label labelSaveMode;
		private System.Windows.Forms.ComboBox saveModeComboBox;
		/// <summary>
		/// Owning plugin; it supplies the ScanToPDF instance, its localiser and variable list, and
		/// it receives the edited settings when the page is applied.
		/// </summary>
		private PlugInMain plugInMain;
		/// <summary>
		/// Taken from plugInMain.PlugInSettings in the constructor; LoadData reads it, FlushData
		/// and cmdResetToDefaults_Click write into it, and OnApply passes it to SaveEditSettings.
		/// </summary>
		private BatchSeparationSettings editedSettings;
		/// <summary>
		/// Maps each SaveMode to its display text; keys are fixed in the constructor and values are
		/// replaced per language, so the combo can show localised text while its selected value
		/// stays the enum key.
		/// </summary>
		private System.Collections.Generic.IDictionary<SaveMode, string> saveModeKeyValueDictionary;
		/// <summary>
		/// Same pairing for SeparatorType and the checked list of separator types.
		/// </summary>
		private System.Collections.Generic.IDictionary<SeparatorType, string> separatorTypeValueDictionary;
		private System.Windows.Forms.GroupBox barcodeGroupBox;
		private System.Windows.Forms.GroupBox expressionGroupBox;
		private IntelliTextBox expressionTextBox;
		private Label expressionLabel;
		private IntelliTextBox separatorValueTextBox;
		private Label labelSeparatorValue;
		private GroupBox blankPageGroupBox;
		private Button buttonCalibrateFromBlackPage;
		private NumericUpDown minBrightnessThresholdForBlankPageNumericUpDown;
		private Label labelMinBrightnessThresholdForBlankPage;
		private CheckBox includeBlankPageCheckBox;
		private GroupBox blackPageGroupBox;
		private Button buttonCalibrateFromBlankPage;
		private NumericUpDown maxBrightnessThresholdForBlackPageNumericUpDown;
		private Label labelMaxBrightnessThresholdForBlankPage;
		private CheckBox displayErrorOnEmptyDocumentCheckBox;
		private CheckBox varPromotionCheckBox;
		/// <summary>
		/// Its state alone decides whether visualisationGroupBox is enabled, through EnableGroups.
		/// </summary>
		private System.Windows.Forms.CheckBox batchSeparationVisualisationCheckBox;
		private System.Windows.Forms.TabControl settingsTabControl;
		private System.Windows.Forms.TabPage separationTabPage;
		private System.Windows.Forms.TabPage visualisationTabPage;
		private System.Windows.Forms.Button getBracketsColorButton;
		private System.Windows.Forms.Label bracketsColorEntryLabel;
		private System.Windows.Forms.Label bracketsColorLabel;
		private Vallator.Gui.Intellisense.IntelliTextBox documentHeaderTextBox;
		private System.Windows.Forms.Label labelDocumentHeader;
		private System.Windows.Forms.Button cmdResetToDefaults;
		private Vallator.Gui.Intellisense.IntelliTextBox pageCaptionTextBox;
		private System.Windows.Forms.Label labelPageCaption;
		private System.Windows.Forms.Button getDocHeaderColorButton;
		private System.Windows.Forms.Label docHeaderColorEntryLabel;
		private System.Windows.Forms.Label docHeaderColorLabel;
		private System.Windows.Forms.Button getPageCaptionColorButton;
		private System.Windows.Forms.Label pageCaptionColorEntryLabel;
		private System.Windows.Forms.Label pageCaptionColorLabel;
		private System.Windows.Forms.GroupBox visualisationGroupBox;
		private System.Windows.Forms.GroupBox statusBarGroupBox;
		private IntelliTextBox statusBarMessageTextBox;
		private System.Windows.Forms.Label statusBarMessageLabel;
		private System.Windows.Forms.Label docFooterColorLabel;
		private Vallator.Gui.Intellisense.IntelliTextBox documentFooterTextBox;
		private System.Windows.Forms.Label labelDocumentFooter;
		private System.Windows.Forms.Label docFooterColorEntryLabel;
		private System.Windows.Forms.Button getDocFooterColorButton;
        private GroupBox documentFooterGroupBox;
        private GroupBox documentHeaderGroupBox;
        private GroupBox pageCaptionGroupBox;
        private GroupBox bracketsGroupBox;
        private System.Windows.Forms.CheckBox previewOutputFileNameCheckBox;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit Dispose call and only if it exists; base
			// disposal runs in both cases.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Builds the Separation tab (save mode, fixed and variable page panels, separator groups)
		/// and the Visualisation tab (colour and expression groups), and wires events. No
		/// user-visible text is set here; LoadLanguageDependentResources fills it later. Both
		/// calibrate buttons share ButtonCalibrateFromImageClick and all four colour buttons share
		/// getColorButton_Click, which tell buttons apart by Name, so renaming a control changes
		/// which value it updates. The NumericUpDown controls keep the framework default range of 0
		/// to 100.
		/// </summary>
		private void InitializeComponent()
		{
            this.batchControlPanel = new System.Windows.Forms.Panel();
            this.fixedPagesPanel = new System.Windows.Forms.Panel();
            this.labelPageCount = new System.Windows.Forms.Label();
            this.pageCountNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.variablePagesRadioButton = new System.Windows.Forms.RadioButton();
            this.fixedPagesRadioButton = new System.Windows.Forms.RadioButton();
            this.variablePagesPanel = new System.Windows.Forms.Panel();
            this.blankPageGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonCalibrateFromBlackPage = new System.Windows.Forms.Button();
            this.minBrightnessThresholdForBlankPageNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.labelMinBrightnessThresholdForBlankPage = new System.Windows.Forms.Label();
            this.includeBlankPageCheckBox = new System.Windows.Forms.CheckBox();
            this.blackPageGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonCalibrateFromBlankPage = new System.Windows.Forms.Button();
            this.maxBrightnessThresholdForBlackPageNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.labelMaxBrightnessThresholdForBlankPage = new System.Windows.Forms.Label();
            this.labelSeparatorIs = new System.Windows.Forms.Label();
            this.barcodeGroupBox = new System.Windows.Forms.GroupBox();
            this.separatorValueTextBox = new Vallator.Gui.Intellisense.IntelliTextBox();
            this.labelSeparatorValue = new System.Windows.Forms.Label();
            this.expressionGroupBox = new System.Windows.Forms.GroupBox();
            this.expressionTextBox = new Vallator.Gui.Intellisense.IntelliTextBox();
            this.expressionLabel = new System.Windows.Forms.Label();
            this.varPromotionCheckBox = new System.Windows.Forms.CheckBox();
            this.displayErrorOnEmptyDocumentCheckBox = new System.Windows.Forms.CheckBox();
            this.separatorMarksStartOfDocumentCheckBox = new System.Windows.Forms.CheckBox();
            this.includeSeparatorPageCheckBox = new System.Windows.Forms.CheckBox();
            this.separatorTypeCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.labelSaveMode = new System.Windows.Forms.Label();
            this.saveModeComboBox = new System.Windows.Forms.ComboBox();
            this.batchSeparationVisualisationCheckBox = new System.Windows.Forms.CheckBox();
            this.settingsTabControl = new System.Windows.Forms.TabControl();
            this.separationTabPage = new System.Windows.Forms.TabPage();
            this.visualisationTabPage = new System.Windows.Forms.TabPage();
            this.visualisationGroupBox = new System.Windows.Forms.GroupBox();
            this.previewOutputFileNameCheckBox = new System.Windows.Forms.CheckBox();
            this.statusBarGroupBox = new System.Windows.Forms.GroupBox();
            this.statusBarMessageTextBox = new Vallator.Gui.Intellisense.IntelliTextBox();
            this.statusBarMessageLabel = new System.Windows.Forms.Label();
            this.bracketsColorLabel = new System.Windows.Forms.Label();
            this.getBracketsColorButton = new System.Windows.Forms.Button();
            this.bracketsColorEntryLabel = new System.Windows.Forms.Label();
            this.bracketsGroupBox = new System.Windows.Forms.GroupBox();
            this.pageCaptionGroupBox = new System.Windows.Forms.GroupBox();
            this.pageCaptionTextBox = new Vallator.Gui.Intellisense.IntelliTextBox();
            this.pageCaptionColorEntryLabel = new System.Windows.Forms.Label();
            this.getPageCaptionColorButton = new System.Windows.Forms.Button();
            this.pageCaptionColorLabel = new System.Windows.Forms.Label();
            this.labelPageCaption = new System.Windows.Forms.Label();
            this.documentFooterGroupBox = new System.Windows.Forms.GroupBox();
            this.documentFooterTextBox = new Vallator.Gui.Intellisense.IntelliTextBox();
            this.getDocFooterColorButton = new System.Windows.Forms.Button();
            this.docFooterColorEntryLabel = new System.Windows.Forms.Label();
            this.labelDocumentFooter = new System.Windows.Forms.Label();
            this.docFooterColorLabel = new System.Windows.Forms.Label();
            this.documentHeaderGroupBox = new System.Windows.Forms.GroupBox();
            this.labelDocumentHeader = new System.Windows.Forms.Label();
            this.documentHeaderTextBox = new Vallator.Gui.Intellisense.IntelliTextBox();
            this.getDocHeaderColorButton = new System.Windows.Forms.Button();
            this.docHeaderColorEntryLabel = new System.Windows.Forms.Label();
            this.docHeaderColorLabel = new System.Windows.Forms.Label();
            this.cmdResetToDefaults = new System.Windows.Forms.Button();
            this.batchControlPanel.SuspendLayout();
            this.fixedPagesPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageCountNumericUpDown)).BeginInit();
            this.variablePagesPanel.SuspendLayout();
            this.blankPageGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.minBrightnessThresholdForBlankPageNumericUpDown)).BeginInit();
            this.blackPageGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxBrightnessThresholdForBlackPageNumericUpDown)).BeginInit();
            this.barcodeGroupBox.SuspendLayout();
            this.expressionGroupBox.SuspendLayout();
            this.settingsTabControl.SuspendLayout();
            this.separationTabPage.SuspendLayout();
            this.visualisationTabPage.SuspendLayout();
            this.visualisationGroupBox.SuspendLayout();
            this.statusBarGroupBox.SuspendLayout();
            this.pageCaptionGroupBox.SuspendLayout();
            this.documentFooterGroupBox.SuspendLayout();
            this.documentHeaderGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // batchControlPanel
            // 
            this.batchControlPanel.Controls.Add(this.fixedPagesPanel);
            this.batchControlPanel.Controls.Add(this.variablePagesRadioButton);
            this.batchControlPanel.Controls.Add(this.fixedPagesRadioButton);
            this.batchControlPanel.Controls.Add(this.variablePagesPanel);
            this.batchControlPanel.Location = new System.Drawing.Point(8, 33);
            this.batchControlPanel.Name = "batchControlPanel";
            this.batchControlPanel.Size = new System.Drawing.Size(487, 543);
            this.batchControlPanel.TabIndex = 36;
            // 
            // fixedPagesPanel
            // 
            this.fixedPagesPanel.Controls.Add(this.labelPageCount);
            this.fixedPagesPanel.Controls.Add(this.pageCountNumericUpDown);
            this.fixedPagesPanel.Location = new System.Drawing.Point(7, 35);
            this.fixedPagesPanel.Name = "fixedPagesPanel";
            this.fixedPagesPanel.Size = new System.Drawing.Size(476, 43);
            this.fixedPagesPanel.TabIndex = 33;
            // 
            // labelPageCount
            // 
            this.labelPageCount.Location = new System.Drawing.Point(2, 9);
            this.labelPageCount.Name = "labelPageCount";
            this.labelPageCount.Size = new System.Drawing.Size(136, 31);
            this.labelPageCount.TabIndex = 26;
            // 
            // pageCountNumericUpDown
            // 
            this.pageCountNumericUpDown.Location = new System.Drawing.Point(144, 17);
            this.pageCountNumericUpDown.Name = "pageCountNumericUpDown";
            this.pageCountNumericUpDown.Size = new System.Drawing.Size(50, 20);
            this.pageCountNumericUpDown.TabIndex = 3;
            // 
            // variablePagesRadioButton
            // 
            this.variablePagesRadioButton.Location = new System.Drawing.Point(7, 84);
            this.variablePagesRadioButton.Name = "variablePagesRadioButton";
            this.variablePagesRadioButton.Size = new System.Drawing.Size(320, 21);
            this.variablePagesRadioButton.TabIndex = 4;
            this.variablePagesRadioButton.CheckedChanged += new System.EventHandler(this.VariablePagesRadioButtonCheckedChanged);
            // 
            // fixedPagesRadioButton
            // 
            this.fixedPagesRadioButton.Location = new System.Drawing.Point(7, 5);
            this.fixedPagesRadioButton.Name = "fixedPagesRadioButton";
            this.fixedPagesRadioButton.Size = new System.Drawing.Size(320, 29);
            this.fixedPagesRadioButton.TabIndex = 1;
            this.fixedPagesRadioButton.CheckedChanged += new System.EventHandler(this.FixedPagesRadioButtonCheckedChanged);
            // 
            // variablePagesPanel
            // 
            this.variablePagesPanel.Controls.Add(this.blankPageGroupBox);
            this.variablePagesPanel.Controls.Add(this.blackPageGroupBox);
            this.variablePagesPanel.Controls.Add(this.labelSeparatorIs);
            this.variablePagesPanel.Controls.Add(this.barcodeGroupBox);
            this.variablePagesPanel.Controls.Add(this.expressionGroupBox);
            this.variablePagesPanel.Controls.Add(this.displayErrorOnEmptyDocumentCheckBox);
            this.variablePagesPanel.Controls.Add(this.separatorMarksStartOfDocumentCheckBox);
            this.variablePagesPanel.Controls.Add(this.includeSeparatorPageCheckBox);
            this.variablePagesPanel.Controls.Add(this.separatorTypeCheckedListBox);
            this.variablePagesPanel.Location = new System.Drawing.Point(7, 113);
            this.variablePagesPanel.Name = "variablePagesPanel";
            this.variablePagesPanel.Size = new System.Drawing.Size(476, 424);
            this.variablePagesPanel.TabIndex = 34;
            // 
            // blankPageGroupBox
            // 
            this.blankPageGroupBox.Controls.Add(this.buttonCalibrateFromBlackPage);
            this.blankPageGroupBox.Controls.Add(this.minBrightnessThresholdForBlankPageNumericUpDown);
            this.blankPageGroupBox.Controls.Add(this.labelMinBrightnessThresholdForBlankPage);
            this.blankPageGroupBox.Controls.Add(this.includeBlankPageCheckBox);
            this.blankPageGroupBox.Location = new System.Drawing.Point(6, 296);
            this.blankPageGroupBox.Name = "blankPageGroupBox";
            this.blankPageGroupBox.Size = new System.Drawing.Size(455, 72);
            this.blankPageGroupBox.TabIndex = 39;
            this.blankPageGroupBox.TabStop = false;
            // 
            // buttonCalibrateFromBlackPage
            // 
            this.buttonCalibrateFromBlackPage.Location = new System.Drawing.Point(269, 22);
            this.buttonCalibrateFromBlackPage.Name = "buttonCalibrateFromBlackPage";
            this.buttonCalibrateFromBlackPage.Size = new System.Drawing.Size(179, 22);
            this.buttonCalibrateFromBlackPage.TabIndex = 53;
            this.buttonCalibrateFromBlackPage.Click += new System.EventHandler(this.ButtonCalibrateFromImageClick);
            // 
            // minBrightnessThresholdForBlankPageNumericUpDown
            // 
            this.minBrightnessThresholdForBlankPageNumericUpDown.DecimalPlaces = 2;
            this.minBrightnessThresholdForBlankPageNumericUpDown.Location = new System.Drawing.Point(211, 23);
            this.minBrightnessThresholdForBlankPageNumericUpDown.Name = "minBrightnessThresholdForBlankPageNumericUpDown";
            this.minBrightnessThresholdForBlankPageNumericUpDown.Size = new System.Drawing.Size(52, 20);
            this.minBrightnessThresholdForBlankPageNumericUpDown.TabIndex = 52;
            // 
            // labelMinBrightnessThresholdForBlankPage
            // 
            this.labelMinBrightnessThresholdForBlankPage.Location = new System.Drawing.Point(8, 23);
            this.labelMinBrightnessThresholdForBlankPage.Name = "labelMinBrightnessThresholdForBlankPage";
            this.labelMinBrightnessThresholdForBlankPage.Size = new System.Drawing.Size(197, 20);
            this.labelMinBrightnessThresholdForBlankPage.TabIndex = 54;
            // 
            // includeBlankPageCheckBox
            // 
            this.includeBlankPageCheckBox.Location = new System.Drawing.Point(19, 44);
            this.includeBlankPageCheckBox.Name = "includeBlankPageCheckBox";
            this.includeBlankPageCheckBox.Size = new System.Drawing.Size(429, 22);
            this.includeBlankPageCheckBox.TabIndex = 51;
            // 
            // blackPageGroupBox
            // 
            this.blackPageGroupBox.Controls.Add(this.buttonCalibrateFromBlankPage);
            this.blackPageGroupBox.Controls.Add(this.maxBrightnessThresholdForBlackPageNumericUpDown);
            this.blackPageGroupBox.Controls.Add(this.labelMaxBrightnessThresholdForBlankPage);
            this.blackPageGroupBox.Location = new System.Drawing.Point(6, 370);
            this.blackPageGroupBox.Name = "blackPageGroupBox";
            this.blackPageGroupBox.Size = new System.Drawing.Size(455, 48);
            this.blackPageGroupBox.TabIndex = 38;
            this.blackPageGroupBox.TabStop = false;
            // 
            // buttonCalibrateFromBlankPage
            // 
            this.buttonCalibrateFromBlankPage.Location = new System.Drawing.Point(269, 19);
            this.buttonCalibrateFromBlankPage.Name = "buttonCalibrateFromBlankPage";
            this.buttonCalibrateFromBlankPage.Size = new System.Drawing.Size(179, 22);
            this.buttonCalibrateFromBlankPage.TabIndex = 50;
            this.buttonCalibrateFromBlankPage.Click += new System.EventHandler(this.ButtonCalibrateFromImageClick);
            // 
            // maxBrightnessThresholdForBlackPageNumericUpDown
            // 
            this.maxBrightnessThresholdForBlackPageNumericUpDown.DecimalPlaces = 2;
            this.maxBrightnessThresholdForBlackPageNumericUpDown.Location = new System.Drawing.Point(209, 20);
            this.maxBrightnessThresholdForBlackPageNumericUpDown.Name = "maxBrightnessThresholdForBlackPageNumericUpDown";
            this.maxBrightnessThresholdForBlackPageNumericUpDown.Size = new System.Drawing.Size(52, 20);
            this.maxBrightnessThresholdForBlackPageNumericUpDown.TabIndex = 48;
            // 
            // labelMaxBrightnessThresholdForBlankPage
            // 
            this.labelMaxBrightnessThresholdForBlankPage.Location = new System.Drawing.Point(6, 20);
            this.labelMaxBrightnessThresholdForBlankPage.Name = "labelMaxBrightnessThresholdForBlankPage";
            this.labelMaxBrightnessThresholdForBlankPage.Size = new System.Drawing.Size(197, 21);
            this.labelMaxBrightnessThresholdForBlankPage.TabIndex = 49;
            // 
            // labelSeparatorIs
            // 
            this.labelSeparatorIs.Location = new System.Drawing.Point(2, 9);
            this.labelSeparatorIs.Name = "labelSeparatorIs";
            this.labelSeparatorIs.Size = new System.Drawing.Size(135, 28);
            this.labelSeparatorIs.TabIndex = 37;
            // 
            // barcodeGroupBox
            // 
            this.barcodeGroupBox.Controls.Add(this.separatorValueTextBox);
            this.barcodeGroupBox.Controls.Add(this.labelSeparatorValue);
            this.barcodeGroupBox.Location = new System.Drawing.Point(6, 159);
            this.barcodeGroupBox.Name = "barcodeGroupBox";
            this.barcodeGroupBox.Size = new System.Drawing.Size(455, 48);
            this.barcodeGroupBox.TabIndex = 35;
            this.barcodeGroupBox.TabStop = false;
            // 
            // separatorValueTextBox
            // 
            this.separatorValueTextBox.Location = new System.Drawing.Point(217, 19);
            this.separatorValueTextBox.Name = "separatorValueTextBox";
            this.separatorValueTextBox.Size = new System.Drawing.Size(231, 20);
            this.separatorValueTextBox.TabIndex = 33;
            // 
            // labelSeparatorValue
            // 
            this.labelSeparatorValue.Location = new System.Drawing.Point(5, 19);
            this.labelSeparatorValue.Name = "labelSeparatorValue";
            this.labelSeparatorValue.Size = new System.Drawing.Size(208, 21);
            this.labelSeparatorValue.TabIndex = 34;
            // 
            // expressionGroupBox
            // 
            this.expressionGroupBox.Controls.Add(this.expressionTextBox);
            this.expressionGroupBox.Controls.Add(this.expressionLabel);
            this.expressionGroupBox.Controls.Add(this.varPromotionCheckBox);
            this.expressionGroupBox.Location = new System.Drawing.Point(5, 215);
            this.expressionGroupBox.Name = "expressionGroupBox";
            this.expressionGroupBox.Size = new System.Drawing.Size(456, 78);
            this.expressionGroupBox.TabIndex = 35;
            this.expressionGroupBox.TabStop = false;
            // 
            // expressionTextBox
            // 
            this.expressionTextBox.Location = new System.Drawing.Point(218, 16);
            this.expressionTextBox.Name = "expressionTextBox";
            this.expressionTextBox.Size = new System.Drawing.Size(227, 20);
            this.expressionTextBox.TabIndex = 31;
            // 
            // expressionLabel
            // 
            this.expressionLabel.Location = new System.Drawing.Point(9, 16);
            this.expressionLabel.Name = "expressionLabel";
            this.expressionLabel.Size = new System.Drawing.Size(199, 21);
            this.expressionLabel.TabIndex = 32;
            // 
            // varPromotionCheckBox
            // 
            this.varPromotionCheckBox.Location = new System.Drawing.Point(20, 50);
            this.varPromotionCheckBox.Name = "varPromotionCheckBox";
            this.varPromotionCheckBox.Size = new System.Drawing.Size(425, 22);
            this.varPromotionCheckBox.TabIndex = 7;
            // 
            // displayErrorOnEmptyDocumentCheckBox
            // 
            this.displayErrorOnEmptyDocumentCheckBox.Location = new System.Drawing.Point(25, 129);
            this.displayErrorOnEmptyDocumentCheckBox.Name = "displayErrorOnEmptyDocumentCheckBox";
            this.displayErrorOnEmptyDocumentCheckBox.Size = new System.Drawing.Size(436, 22);
            this.displayErrorOnEmptyDocumentCheckBox.TabIndex = 7;
            // 
            // separatorMarksStartOfDocumentCheckBox
            // 
            this.separatorMarksStartOfDocumentCheckBox.Location = new System.Drawing.Point(25, 104);
            this.separatorMarksStartOfDocumentCheckBox.Name = "separatorMarksStartOfDocumentCheckBox";
            this.separatorMarksStartOfDocumentCheckBox.Size = new System.Drawing.Size(436, 22);
            this.separatorMarksStartOfDocumentCheckBox.TabIndex = 7;
            // 
            // includeSeparatorPageCheckBox
            // 
            this.includeSeparatorPageCheckBox.Location = new System.Drawing.Point(25, 79);
            this.includeSeparatorPageCheckBox.Name = "includeSeparatorPageCheckBox";
            this.includeSeparatorPageCheckBox.Size = new System.Drawing.Size(436, 22);
            this.includeSeparatorPageCheckBox.TabIndex = 6;
            // 
            // separatorTypeCheckedListBox
            // 
            this.separatorTypeCheckedListBox.CheckOnClick = true;
            this.separatorTypeCheckedListBox.Items.AddRange(new object[] {
            " ",
            " ",
            " ",
            " "});
            this.separatorTypeCheckedListBox.Location = new System.Drawing.Point(141, 11);
            this.separatorTypeCheckedListBox.Name = "separatorTypeCheckedListBox";
            this.separatorTypeCheckedListBox.Size = new System.Drawing.Size(320, 64);
            this.separatorTypeCheckedListBox.TabIndex = 5;
            // 
            // labelSaveMode
            // 
            this.labelSaveMode.Location = new System.Drawing.Point(5, 8);
            this.labelSaveMode.Name = "labelSaveMode";
            this.labelSaveMode.Size = new System.Drawing.Size(123, 17);
            this.labelSaveMode.TabIndex = 38;
            // 
            // saveModeComboBox
            // 
            this.saveModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.saveModeComboBox.Location = new System.Drawing.Point(137, 6);
            this.saveModeComboBox.Name = "saveModeComboBox";
            this.saveModeComboBox.Size = new System.Drawing.Size(196, 21);
            this.saveModeComboBox.TabIndex = 0;
            this.saveModeComboBox.SelectedIndexChanged += new System.EventHandler(this.SaveModeComboBoxSelectionChangeCommitted);
            // 
            // batchSeparationVisualisationCheckBox
            // 
            this.batchSeparationVisualisationCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.batchSeparationVisualisationCheckBox.Location = new System.Drawing.Point(6, 6);
            this.batchSeparationVisualisationCheckBox.Name = "batchSeparationVisualisationCheckBox";
            this.batchSeparationVisualisationCheckBox.Size = new System.Drawing.Size(316, 24);
            this.batchSeparationVisualisationCheckBox.TabIndex = 39;
            this.batchSeparationVisualisationCheckBox.UseVisualStyleBackColor = true;
            this.batchSeparationVisualisationCheckBox.CheckedChanged += new System.EventHandler(this.batchSeparationVisualisationCheckBox_CheckedChanged);
            // 
            // settingsTabControl
            // 
            this.settingsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.settingsTabControl.Controls.Add(this.separationTabPage);
            this.settingsTabControl.Controls.Add(this.visualisationTabPage);
            this.settingsTabControl.Location = new System.Drawing.Point(0, 0);
            this.settingsTabControl.Name = "settingsTabControl";
            this.settingsTabControl.SelectedIndex = 0;
            this.settingsTabControl.Size = new System.Drawing.Size(509, 608);
            this.settingsTabControl.TabIndex = 40;
            // 
            // separationTabPage
            // 
            this.separationTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.separationTabPage.Controls.Add(this.saveModeComboBox);
            this.separationTabPage.Controls.Add(this.batchControlPanel);
            this.separationTabPage.Controls.Add(this.labelSaveMode);
            this.separationTabPage.Location = new System.Drawing.Point(4, 22);
            this.separationTabPage.Name = "separationTabPage";
            this.separationTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.separationTabPage.Size = new System.Drawing.Size(501, 582);
            this.separationTabPage.TabIndex = 0;
            // 
            // visualisationTabPage
            // 
            this.visualisationTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.visualisationTabPage.Controls.Add(this.visualisationGroupBox);
            this.visualisationTabPage.Controls.Add(this.batchSeparationVisualisationCheckBox);
            this.visualisationTabPage.Location = new System.Drawing.Point(4, 22);
            this.visualisationTabPage.Name = "visualisationTabPage";
            this.visualisationTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.visualisationTabPage.Size = new System.Drawing.Size(501, 582);
            this.visualisationTabPage.TabIndex = 1;
            // 
            // visualisationGroupBox
            // 
            this.visualisationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.visualisationGroupBox.Controls.Add(this.previewOutputFileNameCheckBox);
            this.visualisationGroupBox.Controls.Add(this.statusBarGroupBox);
            this.visualisationGroupBox.Controls.Add(this.bracketsColorLabel);
            this.visualisationGroupBox.Controls.Add(this.getBracketsColorButton);
            this.visualisationGroupBox.Controls.Add(this.bracketsColorEntryLabel);
            this.visualisationGroupBox.Controls.Add(this.bracketsGroupBox);
            this.visualisationGroupBox.Controls.Add(this.pageCaptionGroupBox);
            this.visualisationGroupBox.Controls.Add(this.documentFooterGroupBox);
            this.visualisationGroupBox.Controls.Add(this.documentHeaderGroupBox);
            this.visualisationGroupBox.Controls.Add(this.cmdResetToDefaults);
            this.visualisationGroupBox.Location = new System.Drawing.Point(6, 36);
            this.visualisationGroupBox.Name = "visualisationGroupBox";
            this.visualisationGroupBox.Size = new System.Drawing.Size(492, 460);
            this.visualisationGroupBox.TabIndex = 46;
            this.visualisationGroupBox.TabStop = false;
            // 
            // previewOutputFileNameCheckBox
            // 
            this.previewOutputFileNameCheckBox.Location = new System.Drawing.Point(7, 403);
            this.previewOutputFileNameCheckBox.Name = "previewOutputFileNameCheckBox";
            this.previewOutputFileNameCheckBox.Size = new System.Drawing.Size(475, 24);
            this.previewOutputFileNameCheckBox.TabIndex = 51;
            this.previewOutputFileNameCheckBox.UseVisualStyleBackColor = true;
            // 
            // statusBarGroupBox
            // 
            this.statusBarGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusBarGroupBox.Controls.Add(this.statusBarMessageTextBox);
            this.statusBarGroupBox.Controls.Add(this.statusBarMessageLabel);
            this.statusBarGroupBox.Location = new System.Drawing.Point(6, 339);
            this.statusBarGroupBox.Name = "statusBarGroupBox";
            this.statusBarGroupBox.Size = new System.Drawing.Size(476, 57);
            this.statusBarGroupBox.TabIndex = 50;
            this.statusBarGroupBox.TabStop = false;
            // 
            // statusBarMessageTextBox
            // 
            this.statusBarMessageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusBarMessageTextBox.Location = new System.Drawing.Point(161, 19);
            this.statusBarMessageTextBox.Name = "statusBarMessageTextBox";
            this.statusBarMessageTextBox.Size = new System.Drawing.Size(309, 20);
            this.statusBarMessageTextBox.TabIndex = 8;
            // 
            // statusBarMessageLabel
            // 
            this.statusBarMessageLabel.Location = new System.Drawing.Point(6, 21);
            this.statusBarMessageLabel.Name = "statusBarMessageLabel";
            this.statusBarMessageLabel.Size = new System.Drawing.Size(149, 20);
            this.statusBarMessageLabel.TabIndex = 43;
            this.statusBarMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bracketsColorLabel
            // 
            this.bracketsColorLabel.Location = new System.Drawing.Point(14, 29);
            this.bracketsColorLabel.Name = "bracketsColorLabel";
            this.bracketsColorLabel.Size = new System.Drawing.Size(148, 23);
            this.bracketsColorLabel.TabIndex = 40;
            this.bracketsColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // getBracketsColorButton
            // 
            this.getBracketsColorButton.Location = new System.Drawing.Point(213, 29);
            this.getBracketsColorButton.Name = "getBracketsColorButton";
            this.getBracketsColorButton.Size = new System.Drawing.Size(75, 23);
            this.getBracketsColorButton.TabIndex = 1;
            this.getBracketsColorButton.UseVisualStyleBackColor = true;
            this.getBracketsColorButton.Click += new System.EventHandler(this.getColorButton_Click);
            // 
            // bracketsColorEntryLabel
            // 
            this.bracketsColorEntryLabel.BackColor = System.Drawing.Color.SeaGreen;
            this.bracketsColorEntryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.bracketsColorEntryLabel.Location = new System.Drawing.Point(169, 29);
            this.bracketsColorEntryLabel.Name = "bracketsColorEntryLabel";
            this.bracketsColorEntryLabel.Size = new System.Drawing.Size(37, 23);
            this.bracketsColorEntryLabel.TabIndex = 41;
            // 
            // bracketsGroupBox
            // 
            this.bracketsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bracketsGroupBox.Location = new System.Drawing.Point(6, 13);
            this.bracketsGroupBox.Name = "bracketsGroupBox";
            this.bracketsGroupBox.Size = new System.Drawing.Size(476, 52);
            this.bracketsGroupBox.TabIndex = 49;
            this.bracketsGroupBox.TabStop = false;
            // 
            // pageCaptionGroupBox
            // 
            this.pageCaptionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pageCaptionGroupBox.Controls.Add(this.pageCaptionTextBox);
            this.pageCaptionGroupBox.Controls.Add(this.pageCaptionColorEntryLabel);
            this.pageCaptionGroupBox.Controls.Add(this.getPageCaptionColorButton);
            this.pageCaptionGroupBox.Controls.Add(this.pageCaptionColorLabel);
            this.pageCaptionGroupBox.Controls.Add(this.labelPageCaption);
            this.pageCaptionGroupBox.Location = new System.Drawing.Point(6, 249);
            this.pageCaptionGroupBox.Name = "pageCaptionGroupBox";
            this.pageCaptionGroupBox.Size = new System.Drawing.Size(476, 84);
            this.pageCaptionGroupBox.TabIndex = 48;
            this.pageCaptionGroupBox.TabStop = false;
            // 
            // pageCaptionTextBox
            // 
            this.pageCaptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pageCaptionTextBox.Location = new System.Drawing.Point(162, 19);
            this.pageCaptionTextBox.Name = "pageCaptionTextBox";
            this.pageCaptionTextBox.Size = new System.Drawing.Size(308, 20);
            this.pageCaptionTextBox.TabIndex = 6;
            // 
            // pageCaptionColorEntryLabel
            // 
            this.pageCaptionColorEntryLabel.BackColor = System.Drawing.Color.RoyalBlue;
            this.pageCaptionColorEntryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pageCaptionColorEntryLabel.Location = new System.Drawing.Point(162, 45);
            this.pageCaptionColorEntryLabel.Name = "pageCaptionColorEntryLabel";
            this.pageCaptionColorEntryLabel.Size = new System.Drawing.Size(37, 23);
            this.pageCaptionColorEntryLabel.TabIndex = 41;
            // 
            // getPageCaptionColorButton
            // 
            this.getPageCaptionColorButton.Location = new System.Drawing.Point(206, 45);
            this.getPageCaptionColorButton.Name = "getPageCaptionColorButton";
            this.getPageCaptionColorButton.Size = new System.Drawing.Size(75, 23);
            this.getPageCaptionColorButton.TabIndex = 7;
            this.getPageCaptionColorButton.UseVisualStyleBackColor = true;
            this.getPageCaptionColorButton.Click += new System.EventHandler(this.getColorButton_Click);
            // 
            // pageCaptionColorLabel
            // 
            this.pageCaptionColorLabel.Location = new System.Drawing.Point(7, 45);
            this.pageCaptionColorLabel.Name = "pageCaptionColorLabel";
            this.pageCaptionColorLabel.Size = new System.Drawing.Size(148, 23);
            this.pageCaptionColorLabel.TabIndex = 40;
            this.pageCaptionColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelPageCaption
            // 
            this.labelPageCaption.Location = new System.Drawing.Point(7, 19);
            this.labelPageCaption.Name = "labelPageCaption";
            this.labelPageCaption.Size = new System.Drawing.Size(149, 20);
            this.labelPageCaption.TabIndex = 43;
            this.labelPageCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // documentFooterGroupBox
            // 
            this.documentFooterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.documentFooterGroupBox.Controls.Add(this.documentFooterTextBox);
            this.documentFooterGroupBox.Controls.Add(this.getDocFooterColorButton);
            this.documentFooterGroupBox.Controls.Add(this.docFooterColorEntryLabel);
            this.documentFooterGroupBox.Controls.Add(this.labelDocumentFooter);
            this.documentFooterGroupBox.Controls.Add(this.docFooterColorLabel);
            this.documentFooterGroupBox.Location = new System.Drawing.Point(6, 158);
            this.documentFooterGroupBox.Name = "documentFooterGroupBox";
            this.documentFooterGroupBox.Size = new System.Drawing.Size(476, 84);
            this.documentFooterGroupBox.TabIndex = 47;
            this.documentFooterGroupBox.TabStop = false;
            // 
            // documentFooterTextBox
            // 
            this.documentFooterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.documentFooterTextBox.Location = new System.Drawing.Point(160, 19);
            this.documentFooterTextBox.Name = "documentFooterTextBox";
            this.documentFooterTextBox.Size = new System.Drawing.Size(310, 20);
            this.documentFooterTextBox.TabIndex = 4;
            // 
            // getDocFooterColorButton
            // 
            this.getDocFooterColorButton.Location = new System.Drawing.Point(204, 50);
            this.getDocFooterColorButton.Name = "getDocFooterColorButton";
            this.getDocFooterColorButton.Size = new System.Drawing.Size(75, 23);
            this.getDocFooterColorButton.TabIndex = 5;
            this.getDocFooterColorButton.UseVisualStyleBackColor = true;
            this.getDocFooterColorButton.Click += new System.EventHandler(this.getColorButton_Click);
            // 
            // docFooterColorEntryLabel
            // 
            this.docFooterColorEntryLabel.BackColor = System.Drawing.Color.SeaGreen;
            this.docFooterColorEntryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.docFooterColorEntryLabel.Location = new System.Drawing.Point(160, 50);
            this.docFooterColorEntryLabel.Name = "docFooterColorEntryLabel";
            this.docFooterColorEntryLabel.Size = new System.Drawing.Size(37, 23);
            this.docFooterColorEntryLabel.TabIndex = 41;
            // 
            // labelDocumentFooter
            // 
            this.labelDocumentFooter.Location = new System.Drawing.Point(5, 19);
            this.labelDocumentFooter.Name = "labelDocumentFooter";
            this.labelDocumentFooter.Size = new System.Drawing.Size(149, 20);
            this.labelDocumentFooter.TabIndex = 43;
            this.labelDocumentFooter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // docFooterColorLabel
            // 
            this.docFooterColorLabel.Location = new System.Drawing.Point(5, 50);
            this.docFooterColorLabel.Name = "docFooterColorLabel";
            this.docFooterColorLabel.Size = new System.Drawing.Size(148, 23);
            this.docFooterColorLabel.TabIndex = 40;
            this.docFooterColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // documentHeaderGroupBox
            // 
            this.documentHeaderGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.documentHeaderGroupBox.Controls.Add(this.labelDocumentHeader);
            this.documentHeaderGroupBox.Controls.Add(this.documentHeaderTextBox);
            this.documentHeaderGroupBox.Controls.Add(this.getDocHeaderColorButton);
            this.documentHeaderGroupBox.Controls.Add(this.docHeaderColorEntryLabel);
            this.documentHeaderGroupBox.Controls.Add(this.docHeaderColorLabel);
            this.documentHeaderGroupBox.Location = new System.Drawing.Point(6, 69);
            this.documentHeaderGroupBox.Name = "documentHeaderGroupBox";
            this.documentHeaderGroupBox.Size = new System.Drawing.Size(476, 83);
            this.documentHeaderGroupBox.TabIndex = 46;
            this.documentHeaderGroupBox.TabStop = false;
            // 
            // labelDocumentHeader
            // 
            this.labelDocumentHeader.Location = new System.Drawing.Point(5, 19);
            this.labelDocumentHeader.Name = "labelDocumentHeader";
            this.labelDocumentHeader.Size = new System.Drawing.Size(149, 20);
            this.labelDocumentHeader.TabIndex = 43;
            this.labelDocumentHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // documentHeaderTextBox
            // 
            this.documentHeaderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.documentHeaderTextBox.Location = new System.Drawing.Point(160, 19);
            this.documentHeaderTextBox.Name = "documentHeaderTextBox";
            this.documentHeaderTextBox.Size = new System.Drawing.Size(309, 20);
            this.documentHeaderTextBox.TabIndex = 2;
            // 
            // getDocHeaderColorButton
            // 
            this.getDocHeaderColorButton.Location = new System.Drawing.Point(207, 47);
            this.getDocHeaderColorButton.Name = "getDocHeaderColorButton";
            this.getDocHeaderColorButton.Size = new System.Drawing.Size(75, 23);
            this.getDocHeaderColorButton.TabIndex = 3;
            this.getDocHeaderColorButton.UseVisualStyleBackColor = true;
            this.getDocHeaderColorButton.Click += new System.EventHandler(this.getColorButton_Click);
            // 
            // docHeaderColorEntryLabel
            // 
            this.docHeaderColorEntryLabel.BackColor = System.Drawing.Color.SeaGreen;
            this.docHeaderColorEntryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.docHeaderColorEntryLabel.Location = new System.Drawing.Point(163, 47);
            this.docHeaderColorEntryLabel.Name = "docHeaderColorEntryLabel";
            this.docHeaderColorEntryLabel.Size = new System.Drawing.Size(37, 23);
            this.docHeaderColorEntryLabel.TabIndex = 41;
            // 
            // docHeaderColorLabel
            // 
            this.docHeaderColorLabel.Location = new System.Drawing.Point(8, 47);
            this.docHeaderColorLabel.Name = "docHeaderColorLabel";
            this.docHeaderColorLabel.Size = new System.Drawing.Size(148, 23);
            this.docHeaderColorLabel.TabIndex = 40;
            this.docHeaderColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmdResetToDefaults
            // 
            this.cmdResetToDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdResetToDefaults.Location = new System.Drawing.Point(309, 430);
            this.cmdResetToDefaults.Name = "cmdResetToDefaults";
            this.cmdResetToDefaults.Size = new System.Drawing.Size(167, 23);
            this.cmdResetToDefaults.TabIndex = 9;
            this.cmdResetToDefaults.UseVisualStyleBackColor = true;
            this.cmdResetToDefaults.Click += new System.EventHandler(this.cmdResetToDefaults_Click);
            // 
            // BatchSeparationSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.settingsTabControl);
            this.Name = "BatchSeparationSettingsPage";
            this.Size = new System.Drawing.Size(515, 619);
            this.batchControlPanel.ResumeLayout(false);
            this.fixedPagesPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pageCountNumericUpDown)).EndInit();
            this.variablePagesPanel.ResumeLayout(false);
            this.blankPageGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.minBrightnessThresholdForBlankPageNumericUpDown)).EndInit();
            this.blackPageGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.maxBrightnessThresholdForBlackPageNumericUpDown)).EndInit();
            this.barcodeGroupBox.ResumeLayout(false);
            this.barcodeGroupBox.PerformLayout();
            this.expressionGroupBox.ResumeLayout(false);
            this.expressionGroupBox.PerformLayout();
            this.settingsTabControl.ResumeLayout(false);
            this.separationTabPage.ResumeLayout(false);
            this.visualisationTabPage.ResumeLayout(false);
            this.visualisationGroupBox.ResumeLayout(false);
            this.statusBarGroupBox.ResumeLayout(false);
            this.statusBarGroupBox.PerformLayout();
            this.pageCaptionGroupBox.ResumeLayout(false);
            this.pageCaptionGroupBox.PerformLayout();
            this.documentFooterGroupBox.ResumeLayout(false);
            this.documentFooterGroupBox.PerformLayout();
            this.documentHeaderGroupBox.ResumeLayout(false);
            this.documentHeaderGroupBox.PerformLayout();
            this.ResumeLayout(false);

		}
		
		#region construction and destruction
		/// <summary>
		/// Stores the plugin, seeds both enum dictionaries with empty texts so later indexer writes
		/// only replace values, builds the controls, hooks completion lists and binds
		/// editedSettings. Settings are not loaded into controls here; that happens in OnInit.
		/// </summary>
		public BatchSeparationSettingsPage(PlugInMain plugInMain)
		{
			this.plugInMain = plugInMain;
			
			// Both flags start false; LoadData sets DataLoaded and FlushData sets DataChanged.
			this.DataLoaded = false;
			this.DataChanged = false;
			
			// associate SaveMode enums with their display strings
			saveModeKeyValueDictionary = new Dictionary<SaveMode,string>();
			saveModeKeyValueDictionary.Add(SaveMode.PDFFilePerBatch, string.Empty);
			saveModeKeyValueDictionary.Add(SaveMode.MultiplePDFFilesPerBatch, string.Empty);
			
			// associate SeparatorType enums with their display strings
			this.separatorTypeValueDictionary = new Dictionary<SeparatorType,string>();
			this.separatorTypeValueDictionary.Add(SeparatorType.Barcoded, string.Empty);
			this.separatorTypeValueDictionary.Add(SeparatorType.Black, string.Empty);
			this.separatorTypeValueDictionary.Add(SeparatorType.Blank, string.Empty);
			this.separatorTypeValueDictionary.Add(SeparatorType.ChangingExpression, string.Empty);

			// Any exception from control construction is caught and discarded, so the constructor
			// goes on to the handler wiring below.
			try
			{
				InitializeComponent();
			}
			catch
			{
			}
			
	      	// Each expression box asks for its completion list when it opens one, and the lambda
	      	// reads VariableNameList at that moment, so variables defined after construction still
	      	// appear. The same handler is attached to all five IntelliTextBox controls.
	      	this.expressionTextBox.PopulateList += new System.EventHandler<Vallator.Gui.Intellisense.PopulateListEventArgs>((object sender, Vallator.Gui.Intellisense.PopulateListEventArgs e)=> {
	      	                                                                                                                e.Items = plugInMain.ScanToPDFInstance.VariableList.VariableNameList;
	      	                                                                                                                });
			
	      	this.documentHeaderTextBox.PopulateList += new System.EventHandler<Vallator.Gui.Intellisense.PopulateListEventArgs>((object sender, Vallator.Gui.Intellisense.PopulateListEventArgs e)=> {
	      	                                                                                                                e.Items = plugInMain.ScanToPDFInstance.VariableList.VariableNameList;
	      	                                                                                                                });

	      	this.documentFooterTextBox.PopulateList += new System.EventHandler<Vallator.Gui.Intellisense.PopulateListEventArgs>((object sender, Vallator.Gui.Intellisense.PopulateListEventArgs e)=> {
	      	                                                                                                                e.Items = plugInMain.ScanToPDFInstance.VariableList.VariableNameList;
	      	                                                                                                                });

	      	this.pageCaptionTextBox.PopulateList += new System.EventHandler<Vallator.Gui.Intellisense.PopulateListEventArgs>((object sender, Vallator.Gui.Intellisense.PopulateListEventArgs e)=> {
	      	                                                                                                                e.Items = plugInMain.ScanToPDFInstance.VariableList.VariableNameList;
	      	                                                                                                                });

	      	this.statusBarMessageTextBox.PopulateList += new System.EventHandler<Vallator.Gui.Intellisense.PopulateListEventArgs>((object sender, Vallator.Gui.Intellisense.PopulateListEventArgs e)=> {
	      	                                                                                                                e.Items = plugInMain.ScanToPDFInstance.VariableList.VariableNameList;
	      	                                                                                                                });
			
			// Needed before OnInit, because LoadData and EnableGroups both read editedSettings.
			this.editedSettings = plugInMain.PlugInSettings;

			// load page image
			this.Image = Vallator.Core.ResourceHelper.LoadBitmap(this.GetType(), "ScanToPDF.Plugin.BatchSeparation.Resources.batch-48x48.png");
		}
		#endregion
		
		#region IScanToPDFPropertyPage members
      	/// <summary>
		/// Returns the display name of the plugin
		/// </summary>
		public override string DisplayName
		{
			get 
			{
				// Returns an empty name rather than dereferencing a missing plugin.
				if (plugInMain == null) return string.Empty;
				
				return plugInMain.Name;
			}
		}

		public string SettingsFolder
		{
			get
			{
				return this.plugInMain.PlugInDataFolder;
			}
		}

		public bool CanBeDocumentProfileDependent
		{
			get
			{
				// This page may always be bound to a document profile as well as to global
				// options.
				return true;
			}
		}

		public bool IsDocumentProfileDependent
		{
			get
			{
				return this.plugInMain.IsDocumentProfileDependent;
			}
		}

		/// <summary>
		/// Gives the host a handler for its global-option checkbox; see GlobalCheckChange.
		/// </summary>
		public EventHandler RepondToGlobalOptionCheckChange
		{
			get
			{
				return this.GlobalCheckChange;
			}
		}
		
		/// <summary>
		/// Explicit interface member that forwards to the control's own IsDisposed.
		/// </summary>
		bool ScanToPDF.Plugin.IScanToPDFPropertyPage.IsDisposed
		{
			get
			{
				return base.IsDisposed;
			}
		}
		
		/// <summary>
		/// Inverts the checkbox: checked means global settings, so IsDocumentProfileDependent
		/// becomes false, then the profile is reloaded. The sender must be a CheckBox or the cast
		/// throws.
		/// </summary>
		private void GlobalCheckChange(object sender, EventArgs e)
		{
			this.plugInMain.IsDocumentProfileDependent = ! ((CheckBox)sender).Checked;
			this.plugInMain.ReloadDocumentProfile();
		}
		
		
		/// <summary>
		/// Performs all intialisation required for a plugin
		/// </summary>
		public override void OnInit()
		{
			// Localisation runs first so both display dictionaries are filled before LoadData
			// binds the list controls to them.
			this.LoadLanguageDependentResources(this.plugInMain.ScanToPDFInstance.Localiser);
			try
			{
			  	// If loading fails partway, DataLoaded is reset to false so OnApply skips
			  	// FlushData and saves editedSettings as they stand.
			  	this.LoadData();
			}
			catch
			{
				this.DataLoaded = false;
			}

			// Runs after loading so the enabled states match the loaded radio buttons, save mode
			// and visualisation flag.
			EnableGroups();
		}
		
		/// <summary>
		/// Loads resources into controls that have dependency on current chosen language
		/// </summary>
		public override void LoadLanguageDependentResources(Vallator.Core.Localisation.ILocaliser localiser)
		{
			base.LoadLanguageDependentResources(localiser);
			
			// With a null localiser only the base class work runs and all texts stay as they were.
			if (localiser != null)
			{
				// load control text
				this.settingsTabControl.TabPages[0].Text = localiser.ResourceString("BatchSeparation.TabSeparation.Text");
				this.settingsTabControl.TabPages[1].Text = localiser.ResourceString("BatchSeparation.TabVisualisation.Text");
				this.labelSaveMode.Text = localiser.ResourceString("BatchSeparation.LabelSaveMode.Text");
				this.fixedPagesRadioButton.Text = localiser.ResourceString("BatchSeparation.FixedPages.Text");
				this.labelPageCount.Text = localiser.ResourceString("BatchSeparation.PageCount.Text");
				this.variablePagesRadioButton.Text = localiser.ResourceString("BatchSeparation.VariablePages.Text");
				this.separatorMarksStartOfDocumentCheckBox.Text = localiser.ResourceString("BatchSeparation.SeparatorMarksStartOfDocument.Text");
				this.includeSeparatorPageCheckBox.Text  = localiser.ResourceString("BatchSeparation.IncludeSeparatorPage.Text");
				this.includeBlankPageCheckBox.Text  = localiser.ResourceString("BatchSeparation.IncludeBlankPage.Text");
				this.displayErrorOnEmptyDocumentCheckBox.Text  = localiser.ResourceString("BatchSeparation.DisplayErrorOnEmptyDocument.Text");
				this.labelSeparatorIs.Text = localiser.ResourceString("BatchSeparation.SeparatorIs.Text");
				this.labelSeparatorValue.Text = localiser.ResourceString("BatchSeparation.SeparatorValue.Text");
				this.expressionLabel.Text  = localiser.ResourceString("BatchSeparation.Expression.Text");
				this.blackPageGroupBox.Text = localiser.ResourceString("BatchSeparation.BlackPageTabPage.Text");
				this.blankPageGroupBox.Text = localiser.ResourceString("BatchSeparation.BlankPageTabPage.Text");
				this.barcodeGroupBox.Text = localiser.ResourceString("BatchSeparation.BarcodedPageTabPage.Text");
				this.expressionGroupBox.Text = localiser.ResourceString("BatchSeparation.ExpressionTabPage.Text");
				this.varPromotionCheckBox.Text  = localiser.ResourceString("BatchSeparation.ExpressionVariablePromotionPage.Text");
				this.buttonCalibrateFromBlackPage.Text  = localiser.ResourceString("BatchSeparation.CalibrateFromPage.Text");
				this.buttonCalibrateFromBlankPage.Text  = localiser.ResourceString("BatchSeparation.CalibrateFromPage.Text");
				this.labelMinBrightnessThresholdForBlankPage.Text  = localiser.ResourceString("BatchSeparation.MinBrightnessThresholdForBlankPage.Text");
				this.labelMaxBrightnessThresholdForBlankPage.Text  = localiser.ResourceString("BatchSeparation.MaxBrightnessThresholdForBlackPage.Text");

				this.saveModeKeyValueDictionary[SaveMode.PDFFilePerBatch] = localiser.ResourceString("SaveMode.OnePDFFilePerBatch.DisplayString");
				this.saveModeKeyValueDictionary[SaveMode.MultiplePDFFilesPerBatch] = localiser.ResourceString("SaveMode.MultiplePDFFilePerBatch.DisplayString");
				// we will see if there is already a saveMode selected so that we can retain the value after language change...
				SaveMode selectedMode = SaveMode.PDFFilePerBatch;
				// SelectedValue is null before the combo has been bound; the selection then falls
				// back to PDFFilePerBatch.
				if (this.saveModeComboBox.SelectedValue != null) selectedMode = (SaveMode) this.saveModeComboBox.SelectedValue;
				// Rebinding with the new texts while passing the prior selection keeps the user's
				// choice across a language change.
				plugInMain.ScanToPDFInstance.LoadListControl<SaveMode>(this.saveModeComboBox, this.saveModeKeyValueDictionary, selectedMode);
				
				this.separatorTypeValueDictionary[SeparatorType.Barcoded] = localiser.ResourceString("BatchSeparation.SeparatorType.Barcoded");
				this.separatorTypeValueDictionary[SeparatorType.Black] = localiser.ResourceString("BatchSeparation.SeparatorType.Black");
				this.separatorTypeValueDictionary[SeparatorType.Blank] = localiser.ResourceString("BatchSeparation.SeparatorType.Blank");
				this.separatorTypeValueDictionary[SeparatorType.ChangingExpression] = localiser.ResourceString("BatchSeparation.SeparatorType.ChangingExpression");

				// we will see if there is already a member selected so that we can retain the value after language change...
				int currSelIndex = separatorTypeCheckedListBox.SelectedIndex;
				// CheckedIndices reflects the current items, so the checked positions are copied
				// into an array before the reload replaces the items.
				int[] currCheckedIndices = null;
				int cnt = separatorTypeCheckedListBox.CheckedIndices.Count;
				if (cnt > 0)
				{
					currCheckedIndices = new int[separatorTypeCheckedListBox.CheckedIndices.Count];
					separatorTypeCheckedListBox.CheckedIndices.CopyTo(currCheckedIndices, 0);
				}
				// Passing null as the selection leaves check marks to be restored below.
				plugInMain.ScanToPDFInstance.LoadListControl<SeparatorType>(this.separatorTypeCheckedListBox, this.separatorTypeValueDictionary, null);
				// Selection and check marks are restored by position: if items 1 and 3 were
				// checked before, items 1 and 3 are checked again, which holds only while the
				// reload keeps the same item order.
				if (currSelIndex >= 0) separatorTypeCheckedListBox.SelectedIndex = currSelIndex;
				if (cnt > 0)
				{
					foreach(int i in currCheckedIndices)
					{
						this.separatorTypeCheckedListBox.SetItemChecked(i, true);
					}
				}

				// visualisation controls
				this.batchSeparationVisualisationCheckBox.Text = localiser.ResourceString("BatchSeparation.BatchSeparationVisualisation.Text");
				this.getBracketsColorButton.Text = localiser.ResourceString("Standard.CmdSetText");
				this.getDocHeaderColorButton.Text = localiser.ResourceString("Standard.CmdSetText");
				this.getDocFooterColorButton.Text = localiser.ResourceString("Standard.CmdSetText");
				this.getPageCaptionColorButton.Text = localiser.ResourceString("Standard.CmdSetText");
				this.bracketsColorLabel.Text = localiser.ResourceString("BatchSeparation.VisualisationColor.Text");
				// The other three colour labels reuse the brackets label text rather than reading
				// their own resource keys.
				this.docHeaderColorLabel.Text = this.bracketsColorLabel.Text;
				this.pageCaptionColorLabel.Text = this.bracketsColorLabel.Text;
				this.docFooterColorLabel.Text = this.bracketsColorLabel.Text;
				
				this.bracketsGroupBox.Text = localiser.ResourceString("BatchSeparation.Brackets.Group");
				this.documentHeaderGroupBox.Text = localiser.ResourceString("BatchSeparation.DocumentHeader.Group");
				this.documentFooterGroupBox.Text = localiser.ResourceString("BatchSeparation.DocumentFooter.Group");
				this.pageCaptionGroupBox.Text = localiser.ResourceString("BatchSeparation.PageCaption.Group");
				this.statusBarGroupBox.Text = localiser.ResourceString("BatchSeparation.StatusBar.Group");

				this.labelDocumentHeader.Text = localiser.ResourceString("BatchSeparation.DocumentHeaderLabel.Text");
				this.labelDocumentFooter.Text = localiser.ResourceString("BatchSeparation.DocumentFooterLabel.Text");
				this.labelPageCaption.Text = localiser.ResourceString("BatchSeparation.PageCaptionLabel.Text");
				this.statusBarMessageLabel.Text = localiser.ResourceString("BatchSeparation.EOSaveBatchStatusBarMessage.Text");
				
				this.cmdResetToDefaults.Text = localiser.ResourceString("BatchSeparation.CmdResetVisualisationDefaults.Text");
				this.previewOutputFileNameCheckBox.Text = localiser.ResourceString("BatchSeparation.PreviewOutputFileName.Text");
			}
		}

		/// <summary>
		/// Performs all actions when the form receives focus
		/// </summary>
		public override void OnSetActive()
		{
			// Help topics are set up each time the page becomes active, not once at init.
			plugInMain.ScanToPDFInstance.InitialiseHelpTopics(this);
		}
		
		
		/// <summary>
		/// Performs all actions when user clicks either Apply or OK buttons
		/// </summary>
		public override void OnApply()
		{
			// FlushData runs only when controls were loaded; otherwise the untouched
			// editedSettings are saved as they are.
			if (this.DataLoaded)
			{
				this.FlushData();
			}
			
			// Saving, re-registering and refreshing run on every apply, whether or not anything
			// was flushed.
			this.plugInMain.SaveEditSettings(this.editedSettings);
			// re-register event handler if EO format has been switched on/off
			this.plugInMain.RegisterVisualisationEvents();
			this.plugInMain.RefreshVisualisation();
		}
		#endregion
		
		#region data loading and flushing functions
		/// <summary>
		/// Set true at the start of LoadData and reset to false if OnInit catches a load failure;
		/// it gates FlushData in OnApply and is what ShouldFlush reports.
		/// </summary>
		private bool DataLoaded
		{
			get;
			set;
		}
		
		/// <summary>
		/// Becomes true on the first FlushData and is never reset in this class; reported through
		/// ShouldSave.
		/// </summary>
		private bool DataChanged
		{
			get;
			set;
		}
		
      	/// <summary>
		/// Indicates whether we need to retrieve data from the user interface controls during an OK or Apply
		/// </summary>
		public bool ShouldFlush
		{
			get            
			{
				return this.DataLoaded;
			}
		}
		
		/// <summary>
		/// Indicates whether we need to persist data from form controls onto a serializable object
		/// </summary>
		public bool ShouldSave
		{
			get            
			{
				return this.DataChanged;
			}
		}
		
		/// <summary>
		/// Load the settings for Property Page
		/// </summary>
		public void LoadData()
		{
			// This is set before loading, so ShouldFlush is true even if a later step throws
			// partway through, until OnInit clears it on failure.
			DataLoaded = true;
			
			// general
			plugInMain.ScanToPDFInstance.LoadListControl<SaveMode>(this.saveModeComboBox, this.saveModeKeyValueDictionary, this.editedSettings.SaveMode);
			// Both radio buttons are set explicitly; each change raises a CheckedChanged handler
			// that calls EnableGroups.
			fixedPagesRadioButton.Checked = this.editedSettings.FixedPages;
			variablePagesRadioButton.Checked = ! this.editedSettings.FixedPages;
			
			// variable pages
			separatorMarksStartOfDocumentCheckBox.Checked = this.editedSettings.SeparatorMarksStartOfDocument;
			includeSeparatorPageCheckBox.Checked = this.editedSettings.IncludeSeparatorPage;
			includeBlankPageCheckBox.Checked = this.editedSettings.IncludeBlankPage;
			displayErrorOnEmptyDocumentCheckBox.Checked = this.editedSettings.DisplayErrorOnEmptyDocument;
			
			// fixedPages
			pageCountNumericUpDown.Value = this.editedSettings.ConcatenationCount;
			
			// separator
			plugInMain.ScanToPDFInstance.LoadListControl<SeparatorType>(this.separatorTypeCheckedListBox, this.separatorTypeValueDictionary, null);
			
			// Enum.GetValues returns the SeparatorType values sorted by value, and item i is
			// checked when the stored mask shares any bit with the i-th of them. For example, with
			// a mask of 10 (bits 2 and 8), items whose enum value is 2 or 8 are checked and the
			// others are cleared. The loop runs over the list's item count, so that count must not
			// exceed the number of enum values or GetValue throws.
			System.Array separatorTypes = System.Enum.GetValues(typeof(SeparatorType));
			for (int i=0; i < separatorTypeCheckedListBox.Items.Count;i++)
			{
				bool itemStatus = (this.editedSettings.SeparatorType & (SeparatorType)separatorTypes.GetValue(i)) != 0;
				this.separatorTypeCheckedListBox.SetItemChecked(i, itemStatus);
			}
				
			separatorValueTextBox.Text = this.editedSettings.BarcodeValue;
			
			// Stored thresholds are integers scaled by 100, so dividing shows them with two
			// decimals: 7550 appears as 75.50. The result must fall in the spinner's 0 to 100
			// range or setting Value throws, which OnInit then catches.
			minBrightnessThresholdForBlankPageNumericUpDown.Value = (Decimal) this.editedSettings.MinBrightnessThresholdForBlankPage / 100;
			maxBrightnessThresholdForBlackPageNumericUpDown.Value = (Decimal) this.editedSettings.MaxBrightnessThresholdForBlackPage / 100;
			
			expressionTextBox.Text = this.editedSettings.Expression;
			varPromotionCheckBox.Checked  = this.editedSettings.PromoteVariables;


			// visualisation
			this.batchSeparationVisualisationCheckBox.Checked = this.editedSettings.BatchVisualisationEnabled;
			// Colours are held as the BackColor of the swatch labels, which FlushData reads back.
			this.bracketsColorEntryLabel.BackColor = this.editedSettings.VisualisationColor;
			this.documentHeaderTextBox.Text = this.editedSettings.DocumentHeaderExpression;
			this.docHeaderColorEntryLabel.BackColor = this.editedSettings.DocumentHeaderExpressionColor;
			this.documentFooterTextBox.Text = this.editedSettings.DocumentFooterExpression;
			this.docFooterColorEntryLabel.BackColor = this.editedSettings.DocumentFooterExpressionColor;
			this.pageCaptionTextBox.Text = this.editedSettings.PageFooterExpression;
			this.pageCaptionColorEntryLabel.BackColor = this.editedSettings.PageExpressionColor;
			this.statusBarMessageTextBox.Text = this.editedSettings.StatusBarExpression;
			this.previewOutputFileNameCheckBox.Checked = this.editedSettings.PreviewOutputFileName;
		}

		/// <summary>
		/// Publish the settings for Property Page; put the control values into editedSettings
		/// </summary>
		public void FlushData()
		{
			// Marked before any field is copied, so ShouldSave is true even if a later assignment
			// throws.
			DataChanged = true;
			
			// Unboxing SelectedValue needs a bound, selected item; a null value throws here.
			this.editedSettings.SaveMode =  (SaveMode) this.saveModeComboBox.SelectedValue;
			this.editedSettings.FixedPages = fixedPagesRadioButton.Checked;
			
			this.editedSettings.SeparatorMarksStartOfDocument = separatorMarksStartOfDocumentCheckBox.Checked;
			this.editedSettings.IncludeSeparatorPage = includeSeparatorPageCheckBox.Checked;
			this.editedSettings.IncludeBlankPage = includeBlankPageCheckBox.Checked;
			this.editedSettings.DisplayErrorOnEmptyDocument = displayErrorOnEmptyDocumentCheckBox.Checked;
			// The cast drops any fraction; the spinner has no decimal places, so it normally holds
			// whole numbers.
			this.editedSettings.ConcatenationCount = (int)pageCountNumericUpDown.Value;
			
			// Builds the separator mask from check marks: item j adds 2 to the power j+1, so the
			// first item gives 2, the second 4, the third 8 and the fourth 16. Checking items 0
			// and 2 yields 2 + 8 = 10; with nothing checked the mask is 0.
			int i =0;
			for (int j=0;j < separatorTypeCheckedListBox.Items.Count; j++)
			{
				if (separatorTypeCheckedListBox.GetItemChecked(j))
				{
					i += (int)Math.Pow(2, j+1);
				}
			}
			
			this.editedSettings.SeparatorType = (SeparatorType)i;
			
			this.editedSettings.BarcodeValue = separatorValueTextBox.Text;
			
			// Reverses the scaling in LoadData: 75.50 becomes 7550, and the int cast drops
			// anything past two decimals.
			this.editedSettings.MinBrightnessThresholdForBlankPage = (int)(this.minBrightnessThresholdForBlankPageNumericUpDown.Value * 100);
			this.editedSettings.MaxBrightnessThresholdForBlackPage = (int)(this.maxBrightnessThresholdForBlackPageNumericUpDown.Value * 100);

			this.editedSettings.Expression = this.expressionTextBox.Text ;
			this.editedSettings.PromoteVariables = this.varPromotionCheckBox.Checked;

			// visualisation
			this.editedSettings.BatchVisualisationEnabled = this.batchSeparationVisualisationCheckBox.Checked;
			this.editedSettings.VisualisationColor = this.bracketsColorEntryLabel.BackColor;
			this.editedSettings.DocumentHeaderExpression = this.documentHeaderTextBox.Text;
			this.editedSettings.DocumentHeaderExpressionColor = this.docHeaderColorEntryLabel.BackColor;
			this.editedSettings.DocumentFooterExpression = this.documentFooterTextBox.Text;
			this.editedSettings.DocumentFooterExpressionColor =  this.docFooterColorEntryLabel.BackColor;
			this.editedSettings.PageFooterExpression = this.pageCaptionTextBox.Text;
			this.editedSettings.PageExpressionColor =  this.pageCaptionColorEntryLabel.BackColor;
			this.editedSettings.StatusBarExpression = this.statusBarMessageTextBox.Text;
			this.editedSettings.PreviewOutputFileName = this.previewOutputFileNameCheckBox.Checked;
			
		}
		#endregion
		
		#region event handlers
      	/// <summary>
		/// Event handler for selecting a save mode
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SaveModeComboBoxSelectionChangeCommitted(object sender, EventArgs e)
		{
			// SelectedIndexChanged fires on any selection change, including ones made in code, not
			// only when the user commits a choice.
			EnableGroups();
		}
		
		/// <summary>
		/// Switching radios raises CheckedChanged on both buttons, so EnableGroups runs twice per
		/// switch; it only sets Enabled flags, so the second run gives the same result.
		/// </summary>
		private void FixedPagesRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			EnableGroups();
		}
		
		private void VariablePagesRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			EnableGroups();
		}
		
		private void ButtonCalibrateFromImageClick(object sender, EventArgs e)
		{
			OpenFileDialog d = new OpenFileDialog();
			// The accepted file types come from a localised filter string.
			d.Filter = this.plugInMain.ScanToPDFInstance.Localiser.ResourceString("BatchSeparation.Calibrate.Filter");
			d.FilterIndex = 1;
			d.RestoreDirectory = true;
			if (d.ShowDialog() == DialogResult.OK)
			{
				// A value of -2 means no reading: if opening the page throws, the error is shown
				// and the check below leaves both spinners unchanged.
				float brightness = -2;
				string inputFilePath = d.FileName;
				// A case-insensitive match on the .pdf extension tells ScanToPDFPage to import a
				// PDF; any other extension is passed as not PDF. Only the first page, relative
				// number 0, is measured.
				bool isPDFImported = string.Compare(System.IO.Path.GetExtension(inputFilePath), ".pdf", true) == 0;
				int relativePageNumber = 0;
				try
				{
					ScanToPDFPage page = new ScanToPDFPage(inputFilePath, isPDFImported, relativePageNumber);
					brightness = page.PageBrightness;
				}
				catch(Exception x)
				{
					MessageBox.Show(plugInMain.ScanToPDFInstance.Localiser.ResourceString("BatchSeparation.Calibrate.Error", d.FileName, x.Message));
				}
				
				if (brightness >= 0)
				{
					// The button in the blank-page group is named buttonCalibrateFromBlackPage and
					// sets the blank-page minimum; any other sender sets the black-page maximum.
					if (((Button) sender).Name == "buttonCalibrateFromBlackPage")
					{
						// Brightness from the page (0 to 1) goes into the spinner in percent, as
						// LoadData shows the stored values (hundredths of a percent) divided by 100.
						minBrightnessThresholdForBlankPageNumericUpDown.Value = (decimal) brightness * 100;
					}
					else
					{
						// The float is converted to decimal and scaled, so a brightness of 0.125
						// becomes 12.5; a brightness between 0 and 1 keeps the result within the
						// spinner's 0 to 100 range.
						maxBrightnessThresholdForBlackPageNumericUpDown.Value = (decimal) brightness * 100;
					}
				}
				
			}
		}
		
		private void batchSeparationVisualisationCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Re-runs EnableGroups so visualisationGroupBox follows the checkbox at once.
			EnableGroups();
		}
		
	    private void getColorButton_Click(object sender, System.EventArgs e)
	    {
			using (ColorDialog dialog = new ColorDialog())
	        {
				// Every colour button opens the dialog on the brackets colour, not on the colour
				// of the swatch it changes.
				dialog.Color = this.bracketsColorEntryLabel.BackColor;
				// Any result other than Cancel applies the chosen colour.
				if (dialog.ShowDialog() != DialogResult.Cancel)
				{
					// The sender's name picks the target swatch; getBracketsColorButton and any
					// unmatched button fall through to the brackets swatch.
					string senderName = ((Button)sender).Name;
					if (senderName == this.getDocHeaderColorButton.Name)
					{
						this.docHeaderColorEntryLabel.BackColor = dialog.Color;
					}
					else if (senderName == this.getDocFooterColorButton.Name)
					{
						this.docFooterColorEntryLabel.BackColor = dialog.Color;
					}
					else if (senderName == this.getPageCaptionColorButton.Name)
					{
						this.pageCaptionColorEntryLabel.BackColor = dialog.Color;
					}
					else
					{
						this.bracketsColorEntryLabel.BackColor = dialog.Color;
					}
				}
	        }
	    }
	    
		private void cmdResetToDefaults_Click(object sender, EventArgs e)
		{
			// Writes defaults straight into editedSettings, before any apply, then copies them
			// into the controls; the visualisation enable checkbox keeps its state.
			this.editedSettings.SetVisualisationDefaults(this.plugInMain.ScanToPDFInstance.Localiser);
			this.bracketsColorEntryLabel.BackColor = this.editedSettings.VisualisationColor;
			this.docHeaderColorEntryLabel.BackColor = this.editedSettings.DocumentHeaderExpressionColor;
			this.docFooterColorEntryLabel.BackColor = this.editedSettings.DocumentFooterExpressionColor;
			this.pageCaptionColorEntryLabel.BackColor = this.editedSettings.PageExpressionColor;
			this.documentHeaderTextBox.Text = this.editedSettings.DocumentHeaderExpression;
			this.documentFooterTextBox.Text = this.editedSettings.DocumentFooterExpression;
			this.pageCaptionTextBox.Text = this.editedSettings.PageFooterExpression;
			this.statusBarMessageTextBox.Text = this.editedSettings.StatusBarExpression;
			this.previewOutputFileNameCheckBox.Checked = this.editedSettings.PreviewOutputFileName;
		}
		#endregion
		
		/// <summary>
		/// Derives enabled states from current control values: the fixed panel follows its radio,
		/// the variable panel and its four groups follow the other radio, the batch panel is
		/// enabled only for MultiplePDFFilesPerBatch, and the visualisation group follows its
		/// checkbox.
		/// </summary>
		private void EnableGroups()
		{
			this.fixedPagesPanel.Enabled = fixedPagesRadioButton.Checked;
			this.variablePagesPanel.Enabled = variablePagesRadioButton.Checked;
			this.barcodeGroupBox.Enabled = variablePagesRadioButton.Checked;
			this.expressionGroupBox.Enabled = variablePagesRadioButton.Checked;
			this.blackPageGroupBox.Enabled = variablePagesRadioButton.Checked;
			this.blankPageGroupBox.Enabled = variablePagesRadioButton.Checked;
			
			// Falls back to the saved mode; unboxing SelectedValue throws when it is null, and
			// then the message is shown and the fallback is used.
			SaveMode saveMode = this.editedSettings.SaveMode;
			try
			{
				this.saveModeComboBox.ValueMember = "Key";
				saveMode = (SaveMode)this.saveModeComboBox.SelectedValue;
			}
			catch(Exception x)
			{
				MessageBox.Show(x.Message);
			}
			
			// With PDFFilePerBatch selected the whole page-splitting panel is disabled whatever
			// the radio states are.
			this.batchControlPanel.Enabled = (saveMode == SaveMode.MultiplePDFFilesPerBatch);
			this.visualisationGroupBox.Enabled = this.batchSeparationVisualisationCheckBox.Checked;
		}
		
		private void AddCheckedListItem(SeparatorType sType)
		{
			// Adds the enum name as item text, not a localised text, and checks the item when the
			// stored mask shares a bit with sType.
			int i = this.separatorTypeCheckedListBox.Items.Add(sType.ToString());
			bool itemStatus = (this.editedSettings.SeparatorType & sType) != 0;
			this.separatorTypeCheckedListBox.SetItemChecked(i, itemStatus);
		}
	}
}
