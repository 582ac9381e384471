/*
 * An options-dialog page that edits the OCR plugin's settings. The constructor builds the controls
 * and takes the plugin's PlugInSettings as the object being edited. OnInit loads the localised
 * captions, then calls LoadData, which copies the settings into the controls and sets DataLoaded.
 * OnApply calls FlushData only if that load succeeded, copying the control values back, and then
 * always hands the settings to the plugin to save. ShouldFlush and ShouldSave expose the
 * DataLoaded and DataChanged flags to the dialog container. The disable checkbox greys out the
 * whole recognition group, and the track bar shows the colour threshold as a value from 0 to 1.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Vallator.Core;
using Vallator.Core.Localisation;
using Vallator.Gui;
using Vallator.Gui.OptionsDialog;
using ScanToPDF;

namespace ScanToPDF.Plugin.OCRRecognition {
	/// <summary>
	/// Summary description for the Options Page
	/// </summary>
	public class OCRSettingsPage : PropertyPage, IScanToPDFPropertyPage, ILocalisable {
		private PlugInMain plugInMain;
		/// <summary>
		/// The object LoadData reads from and FlushData writes to, taken from the plugin in the
		/// constructor.
		/// </summary>
		private OCRSettings editedSettings;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox recognitionSettingsGroupBox;
		private System.Windows.Forms.Label labelMaxTimeToOCROnePage;
		private System.Windows.Forms.CheckBox visibleOnUICheckBox;
        private System.Windows.Forms.NumericUpDown maxTimeToOCROnePageNumericUpDown;
		private System.Windows.Forms.CheckBox silentCheckBox;
		private System.Windows.Forms.Label finishOCRBeforeLabel;
		private System.Windows.Forms.RadioButton finishLateRadioButton;
		private System.Windows.Forms.RadioButton finishEarlyRadioButton;
		private System.Windows.Forms.CheckBox optimiseTextExtractionCheckBox;
		private System.Windows.Forms.CheckBox disableCheckBox;
		private System.Windows.Forms.GroupBox colorPageConversionGroupBox;
		private System.Windows.Forms.Label colorPageThresholdPercentLabel;
		private System.Windows.Forms.TrackBar colorPageCoversionThresholdTrackBar;
		private System.Windows.Forms.Label conversionThresholdLabel;
			
		/// <summary>
		/// initialisation
		/// </summary>
		public OCRSettingsPage(PlugInMain plugInMain) {
			this.plugInMain = plugInMain;
			DataLoaded = false;
			DataChanged = false;

			this.Removable = true;

			// Layout failures are swallowed here; any control left null then makes LoadData throw,
			// which OnInit catches, leaving DataLoaded false.
			try
			{
				InitializeComponent();
			}
			catch {
			}

			this.Image = ResourceHelper.LoadBitmap(this.GetType(), "ScanToPDF.Plugin.OCRRecognition.Resources.ocr-48x48.png");

			//
			// place holder for the values to be edited
			//
			this.editedSettings = this.plugInMain.PlugInSettings;
		}

        #region Public Methods

		/// <summary>
		/// Get/Sets the description of the page, to be displayed in the options dialog box
		/// </summary>
		public override string DisplayName {
			get { 
				// With no plugin the page shows an empty name.
				if (this.plugInMain == null)
					return string.Empty;
				return this.plugInMain.Name;
			}
		}

        /// <summary>
        /// Returns the current page settings folder (for plugin)
        /// </summary>
        public string SettingsFolder {
            get { return plugInMain.PlugInDataFolder; }
        }

		/// <summary>
		/// Returns whether or not this plugin can be loaded/unloaded
		/// based upon per document profile settings (i.e., whether or not
		/// there is a checkbox on the main options dialog box asking if 
		/// plugin <paramref name="PlugInSupportsDocumentProfile"/> is supported)
		/// </summary>
		public bool CanBeDocumentProfileDependent {
			get {
                return true;
			}
		}
		public bool IsDocumentProfileDependent {
			get {
				return plugInMain.IsDocumentProfileDependent;
			}
		}

		/// <summary>
		/// Each read returns a new delegate bound to GlobalCheckChange.
		/// </summary>
		public EventHandler RepondToGlobalOptionCheckChange {
			get {
				return new EventHandler(GlobalCheckChange);
			}
		}

		private void GlobalCheckChange(object sender, EventArgs e) {
			// A checked global box means the plugin is not document-profile dependent; the profile
			// is then reloaded so the change takes effect.
			plugInMain.IsDocumentProfileDependent = !((CheckBox) sender).Checked;
			plugInMain.ReloadDocumentProfile();
		}

		#endregion

		#region implementations of PropertyPage abstracts

		/// <summary>
		/// last minute initialisations
		/// </summary>
		public override void OnInit() {

			try {
				// Localisation errors are ignored so that LoadData still runs.
				this.LoadLanguageDependentResources(plugInMain.ScanToPDFInstance.Localiser);
			}
			catch {
			}

			//
			// grab data - typically should not throw any exception...
			//
			try {
				LoadData();
			}catch {
				// LoadData sets DataLoaded to true before touching any control, so a failure
				// part-way through must reset it; otherwise OnApply would flush half-loaded
				// controls back into the settings.
				DataLoaded = false;
			}
		}

		public override void LoadLanguageDependentResources(ILocaliser localiser) {
			base.LoadLanguageDependentResources (localiser);

			//
			// only load localised strings if we get a valid localiser
			//
			if (localiser != null)
				{
				this.disableCheckBox.Text					= localiser.ResourceString("OCRRecognition.Disabled.Text");
				this.recognitionSettingsGroupBox.Text		= localiser.ResourceString("OCRRecognition.Caption");
				this.silentCheckBox.Text					= localiser.ResourceString("OCRRecognition.SilentCheckBox");
				this.visibleOnUICheckBox.Text				= localiser.ResourceString("OCRRecognition.VisibleOnUICheckBox");
				this.labelMaxTimeToOCROnePage.Text			= localiser.ResourceString("OCRRecognition.MaxTimeToOCROnePage");
				this.optimiseTextExtractionCheckBox.Text	= localiser.ResourceString("OCRRecognition.OptimiseTextExtraction");
				this.finishOCRBeforeLabel.Text				= localiser.ResourceString("OCRRecognition.WaitForOCRCompletion");
				this.finishLateRadioButton.Text				= localiser.ResourceString("OCRRecognition.FinishLate.Text");
				this.finishEarlyRadioButton.Text			= localiser.ResourceString("OCRRecognition.FinishEarly.Text");
				this.colorPageConversionGroupBox.Text		= localiser.ResourceString("OCRRecognition.ColorPageConversionCaption.Text");
				this.conversionThresholdLabel.Text			= localiser.ResourceString("OCRRecognition.ColorPageConversionThreshold.Text");
				}

		}

		/// <summary>
		/// Help topics are registered again each time the page becomes active.
		/// </summary>
		public override void OnSetActive() {
			//
			// initialise Help support
			//
			plugInMain.ScanToPDFInstance.InitialiseHelpTopics(this);

		}

		/// <summary>
		/// commits all data editable on this page; called whenever dialog box is dismissed with OK
		/// </summary>
		public override void OnApply() {

			// Write back the contents of the controls into the settings.
			if (DataLoaded)
				FlushData();

			// Runs even when the page never loaded, so the settings are passed back unchanged in
			// that case.
			plugInMain.SaveEditSettings(editedSettings);
		}
		#endregion
		#region IRecordEditControl methods

		/// <summary>
		/// specifies wether or not record has been read - supports ShouldFlush and ShouldSave
		/// </summary>
		bool DataLoaded {
			get; set;
		}
		/// <summary>
		/// Set by FlushData and never cleared in this class.
		/// </summary>
		bool DataChanged {
			get; set;
		}

		/// <summary>
		/// specifies wether or not data needs to be sent back to parent - called after ShouldSave by options container
		/// </summary>
		public bool ShouldFlush {
			get { return DataLoaded; }
		}

		/// <summary>
		/// specifies wether or not data was altered by editor control - called before ShouldFlush by options container
		/// </summary>
		public bool ShouldSave {
			get { return DataChanged; }
		}

		/// <summary>
		/// populates data from parent to child
		/// </summary>
		public void LoadData() {
			// tell the options dialog box that we have loaded the contents - this is important else it never calls out FlushData() :(
			DataLoaded = true;

			disableCheckBox.Checked = !editedSettings.Enabled;
			// SetGroup is called directly because setting Checked raises CheckedChanged only when
			// the value actually changes.
			SetGroup(!disableCheckBox.Checked);
			visibleOnUICheckBox.Checked							= editedSettings.VisibleOnUI;
			silentCheckBox.Checked								= editedSettings.Silent;
			maxTimeToOCROnePageNumericUpDown.Text 				= editedSettings.MaxTimeToOCROnePage.ToString();
			optimiseTextExtractionCheckBox.Checked					= editedSettings.OptimiseTextExtraction;
			// This chained assignment gives all five controls the same state: they are enabled
			// only when the plugin has an engine.
			silentCheckBox.Enabled					=
				labelMaxTimeToOCROnePage.Enabled	=
				maxTimeToOCROnePageNumericUpDown.Enabled	= 
				finishLateRadioButton.Enabled =
				finishEarlyRadioButton.Enabled = plugInMain.HasEngine;
			// PlugInSettings WaitTrigger PDFSaveCompleted selects the early button, and any other
			// trigger selects the late one.
			if (editedSettings.WaitTrigger == EventTriggerId.PDFSaveCompleted)
				finishEarlyRadioButton.Checked = true;
			else
				finishLateRadioButton.Checked = true;

			// The fraction is scaled onto the 0–100 track bar and truncated, so 0.375 becomes 37;
			// a threshold above 1.0 falls outside the range, and the TrackBar setter throws.
			colorPageCoversionThresholdTrackBar.Value				= (int) (editedSettings.Threshold * 100.0f);

			SetThresholdDisplay();
		}
		/// <summary>
		/// commits all data associated with this page (called sometimes prior to ShouldSave)
		/// </summary>
		public void FlushData() {
			// tell the options dialog box that something is now modified
			DataChanged = true;

			editedSettings.Enabled								= !disableCheckBox.Checked;
			editedSettings.VisibleOnUI							= visibleOnUICheckBox.Checked;
			editedSettings.Silent								= silentCheckBox.Checked;
			editedSettings.MaxTimeToOCROnePage				   = Convert.ToInt32(maxTimeToOCROnePageNumericUpDown.Value);
			editedSettings.OptimiseTextExtraction				= optimiseTextExtractionCheckBox.Checked;
			// Any trigger that was neither value on load is written back as
			// PluginExecutionCompleted.
			editedSettings.WaitTrigger							= finishEarlyRadioButton.Checked  ? EventTriggerId.PDFSaveCompleted : EventTriggerId.PluginExecutionCompleted;
			// This reverses LoadData's scaling: 37 becomes 0.37.
			editedSettings.Threshold							= colorPageCoversionThresholdTrackBar.Value / 100.0f;

			// The plugin's Active state follows Enabled as soon as data is flushed, before the
			// settings are saved.
			plugInMain.Active = editedSettings.Enabled;
		}
		#endregion

		/// <summary>
		/// Keeps the group's enabled state in step when the user toggles the box.
		/// </summary>
		private void disableCheckBox_CheckedChanged(object sender, System.EventArgs e) {
			SetGroup(!disableCheckBox.Checked);
		}

		private void colorPageCoversionThresholdTrackBar_Scroll(object sender, System.EventArgs e) {
			SetThresholdDisplay();
		}

		#region Private Methods

		/// <summary>
		/// The colour group sits inside the recognition group, so it is disabled too; the disable
		/// checkbox is outside both, so it stays usable.
		/// </summary>
		private void SetGroup(bool enable) {
			recognitionSettingsGroupBox.Enabled		= enable;
		}

		private void SetThresholdDisplay() {
			int value = colorPageCoversionThresholdTrackBar.Value;
			float scaledValue = value / 100.0f;
			// The localiser formats the scaled fraction, so a track value of 37 passes 0.37.
			colorPageThresholdPercentLabel.Text		= plugInMain.ScanToPDFInstance.Localiser.ResourceString("OCRRecognition.ColorPageConversionThresholdDisplay.Text", scaledValue);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Designer layout: the time box starts at 10 with a minimum of 1, and the track bar runs
		/// 0–100 with ticks every 10.
		/// </summary>
		private void InitializeComponent() {
			this.recognitionSettingsGroupBox = new System.Windows.Forms.GroupBox();
			this.optimiseTextExtractionCheckBox = new System.Windows.Forms.CheckBox();
			this.finishLateRadioButton = new System.Windows.Forms.RadioButton();
			this.finishEarlyRadioButton = new System.Windows.Forms.RadioButton();
			this.finishOCRBeforeLabel = new System.Windows.Forms.Label();
			this.labelMaxTimeToOCROnePage = new System.Windows.Forms.Label();
			this.visibleOnUICheckBox = new System.Windows.Forms.CheckBox();
			this.maxTimeToOCROnePageNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.silentCheckBox = new System.Windows.Forms.CheckBox();
			this.disableCheckBox = new System.Windows.Forms.CheckBox();
			this.colorPageConversionGroupBox = new System.Windows.Forms.GroupBox();
			this.colorPageCoversionThresholdTrackBar = new System.Windows.Forms.TrackBar();
			this.colorPageThresholdPercentLabel = new System.Windows.Forms.Label();
			this.conversionThresholdLabel = new System.Windows.Forms.Label();
			this.recognitionSettingsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxTimeToOCROnePageNumericUpDown)).BeginInit();
			this.colorPageConversionGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorPageCoversionThresholdTrackBar)).BeginInit();
			this.SuspendLayout();
			// 
			// recognitionSettingsGroupBox
			// 
			this.recognitionSettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.recognitionSettingsGroupBox.Controls.Add(this.colorPageConversionGroupBox);
			this.recognitionSettingsGroupBox.Controls.Add(this.optimiseTextExtractionCheckBox);
			this.recognitionSettingsGroupBox.Controls.Add(this.finishLateRadioButton);
			this.recognitionSettingsGroupBox.Controls.Add(this.finishEarlyRadioButton);
			this.recognitionSettingsGroupBox.Controls.Add(this.finishOCRBeforeLabel);
			this.recognitionSettingsGroupBox.Controls.Add(this.labelMaxTimeToOCROnePage);
			this.recognitionSettingsGroupBox.Controls.Add(this.visibleOnUICheckBox);
			this.recognitionSettingsGroupBox.Controls.Add(this.maxTimeToOCROnePageNumericUpDown);
			this.recognitionSettingsGroupBox.Controls.Add(this.silentCheckBox);
			this.recognitionSettingsGroupBox.Location = new System.Drawing.Point(10, 37);
			this.recognitionSettingsGroupBox.Name = "recognitionSettingsGroupBox";
			this.recognitionSettingsGroupBox.Size = new System.Drawing.Size(469, 400);
			this.recognitionSettingsGroupBox.TabIndex = 44;
			this.recognitionSettingsGroupBox.TabStop = false;
			// 
			// optimiseTextExtractionCheckBox
			// 
			this.optimiseTextExtractionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.optimiseTextExtractionCheckBox.Location = new System.Drawing.Point(6, 77);
			this.optimiseTextExtractionCheckBox.Name = "optimiseTextExtractionCheckBox";
			this.optimiseTextExtractionCheckBox.Size = new System.Drawing.Size(457, 24);
			this.optimiseTextExtractionCheckBox.TabIndex = 22;
			this.optimiseTextExtractionCheckBox.UseVisualStyleBackColor = true;
			// 
			// finishLateRadioButton
			// 
			this.finishLateRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.finishLateRadioButton.Location = new System.Drawing.Point(24, 146);
			this.finishLateRadioButton.Name = "finishLateRadioButton";
			this.finishLateRadioButton.Size = new System.Drawing.Size(439, 49);
			this.finishLateRadioButton.TabIndex = 3;
			this.finishLateRadioButton.TabStop = true;
			this.finishLateRadioButton.UseVisualStyleBackColor = true;
			// 
			// finishEarlyRadioButton
			// 
			this.finishEarlyRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.finishEarlyRadioButton.Location = new System.Drawing.Point(24, 199);
			this.finishEarlyRadioButton.Name = "finishEarlyRadioButton";
			this.finishEarlyRadioButton.Size = new System.Drawing.Size(439, 58);
			this.finishEarlyRadioButton.TabIndex = 4;
			this.finishEarlyRadioButton.TabStop = true;
			this.finishEarlyRadioButton.UseVisualStyleBackColor = true;
			// 
			// finishOCRBeforeLabel
			// 
			this.finishOCRBeforeLabel.Location = new System.Drawing.Point(6, 121);
			this.finishOCRBeforeLabel.Name = "finishOCRBeforeLabel";
			this.finishOCRBeforeLabel.Size = new System.Drawing.Size(247, 23);
			this.finishOCRBeforeLabel.TabIndex = 21;
			this.finishOCRBeforeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelMaxTimeToOCROnePage
			// 
			this.labelMaxTimeToOCROnePage.Location = new System.Drawing.Point(6, 275);
			this.labelMaxTimeToOCROnePage.Name = "labelMaxTimeToOCROnePage";
			this.labelMaxTimeToOCROnePage.Size = new System.Drawing.Size(253, 20);
			this.labelMaxTimeToOCROnePage.TabIndex = 20;
			// 
			// visibleOnUICheckBox
			// 
			this.visibleOnUICheckBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.visibleOnUICheckBox.Location = new System.Drawing.Point(6, 20);
			this.visibleOnUICheckBox.Name = "visibleOnUICheckBox";
			this.visibleOnUICheckBox.Size = new System.Drawing.Size(457, 24);
			this.visibleOnUICheckBox.TabIndex = 1;
			// 
			// maxTimeToOCROnePageNumericUpDown
			// 
			this.maxTimeToOCROnePageNumericUpDown.Location = new System.Drawing.Point(262, 275);
			this.maxTimeToOCROnePageNumericUpDown.Minimum = new System.Decimal(new int[] {
																							 1,
																							 0,
																							 0,
																							 0});
			this.maxTimeToOCROnePageNumericUpDown.Name = "maxTimeToOCROnePageNumericUpDown";
			this.maxTimeToOCROnePageNumericUpDown.Size = new System.Drawing.Size(56, 20);
			this.maxTimeToOCROnePageNumericUpDown.TabIndex = 5;
			this.maxTimeToOCROnePageNumericUpDown.Value = new decimal(new int[] {
																					10,
																					0,
																					0,
																					0});
			// 
			// silentCheckBox
			// 
			this.silentCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.silentCheckBox.Location = new System.Drawing.Point(6, 47);
			this.silentCheckBox.Name = "silentCheckBox";
			this.silentCheckBox.Size = new System.Drawing.Size(457, 24);
			this.silentCheckBox.TabIndex = 2;
			// 
			// disableCheckBox
			// 
			this.disableCheckBox.Location = new System.Drawing.Point(10, 14);
			this.disableCheckBox.Name = "disableCheckBox";
			this.disableCheckBox.Size = new System.Drawing.Size(342, 17);
			this.disableCheckBox.TabIndex = 45;
			this.disableCheckBox.UseVisualStyleBackColor = true;
			this.disableCheckBox.CheckedChanged += new System.EventHandler(this.disableCheckBox_CheckedChanged);
			// 
			// colorPageConversionGroupBox
			// 
			this.colorPageConversionGroupBox.Controls.Add(this.conversionThresholdLabel);
			this.colorPageConversionGroupBox.Controls.Add(this.colorPageThresholdPercentLabel);
			this.colorPageConversionGroupBox.Controls.Add(this.colorPageCoversionThresholdTrackBar);
			this.colorPageConversionGroupBox.Location = new System.Drawing.Point(9, 320);
			this.colorPageConversionGroupBox.Name = "colorPageConversionGroupBox";
			this.colorPageConversionGroupBox.Size = new System.Drawing.Size(454, 68);
			this.colorPageConversionGroupBox.TabIndex = 23;
			this.colorPageConversionGroupBox.TabStop = false;
			// 
			// colorPageCoversionThresholdTrackBar
			// 
			this.colorPageCoversionThresholdTrackBar.LargeChange = 10;
			this.colorPageCoversionThresholdTrackBar.Location = new System.Drawing.Point(131, 20);
			this.colorPageCoversionThresholdTrackBar.Maximum = 100;
			this.colorPageCoversionThresholdTrackBar.Name = "colorPageCoversionThresholdTrackBar";
			this.colorPageCoversionThresholdTrackBar.Size = new System.Drawing.Size(236, 45);
			this.colorPageCoversionThresholdTrackBar.TabIndex = 6;
			this.colorPageCoversionThresholdTrackBar.TickFrequency = 10;
			this.colorPageCoversionThresholdTrackBar.Scroll += new System.EventHandler(this.colorPageCoversionThresholdTrackBar_Scroll);
			// 
			// colorPageThresholdPercentLabel
			// 
			this.colorPageThresholdPercentLabel.Location = new System.Drawing.Point(365, 20);
			this.colorPageThresholdPercentLabel.Name = "colorPageThresholdPercentLabel";
			this.colorPageThresholdPercentLabel.Size = new System.Drawing.Size(83, 23);
			this.colorPageThresholdPercentLabel.TabIndex = 1;
			this.colorPageThresholdPercentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// conversionThresholdLabel
			// 
			this.conversionThresholdLabel.Location = new System.Drawing.Point(7, 20);
			this.conversionThresholdLabel.Name = "conversionThresholdLabel";
			this.conversionThresholdLabel.Size = new System.Drawing.Size(127, 23);
			this.conversionThresholdLabel.TabIndex = 2;
			this.conversionThresholdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// OCRSettingsPage
			// 
			this.Controls.Add(this.disableCheckBox);
			this.Controls.Add(this.recognitionSettingsGroupBox);
			this.Name = "OCRSettingsPage";
			this.Size = new System.Drawing.Size(482, 447);
			this.recognitionSettingsGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.maxTimeToOCROnePageNumericUpDown)).EndInit();
			this.colorPageConversionGroupBox.ResumeLayout(false);
			this.colorPageConversionGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorPageCoversionThresholdTrackBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        #region IScanToPDFPropertyPage Members

        /// <summary>
        /// Exposes the control's own IsDisposed through the interface.
        /// </summary>
        bool IScanToPDFPropertyPage.IsDisposed {
            get { return IsDisposed; }
        }

        #endregion

    }
}
