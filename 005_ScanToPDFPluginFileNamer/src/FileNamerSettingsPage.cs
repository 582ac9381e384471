/*
 * Lets the user edit the file naming settings through two naming controls, one for normal names
 * and one on a tab that is only enabled when the error action is ErrorCase, plus a group of
 * counter reset options. The options dialog calls OnInit to load the localised captions and copy
 * editFileNamerSettings into the controls, then OnApply to copy the controls back and pass the
 * settings to plugInMain.SaveEditSettings. The counter value itself is only written on Apply after
 * a reset has been confirmed in a dialog. The DataLoaded and DataChanged flags report to the
 * owning profile whether this page has been loaded or flushed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;

using Vallator.Core;
using Vallator.Win32;
using Vallator.Gui.OptionsDialog;
using Vallator.Core.Localisation;

namespace ScanToPDF.Plugin.FileNamer
{
	/// <summary>
	/// Used to set the options for ScanToPDF.Plugin.FileNamer.
	/// </summary>
	public class FileNamerSettingsPage : PropertyPage, IScanToPDFPropertyPage, ILocalisable
	{
		/// <summary>
		/// Owning plugin, used for the settings, localiser, data folder, profile dependency and
		/// saving.
		/// </summary>
		internal PlugInMain plugInMain;
		/// <summary>
		/// Settings object the page edits, taken from plugInMain.PlugInSettings in the constructor;
		/// LoadData reads it and FlushData writes it.
		/// </summary>
		internal FileNamerSettings editFileNamerSettings;
		
		/// <summary>
		/// Counter value confirmed by a reset, waiting for the next FlushData; -1 means no reset is
		/// pending, and the counter control's range starts at its default minimum of 0, so a
		/// confirmed value is never -1.
		/// </summary>
		private long incrementValue = -1;
		
		#region	Constructor / LanguageDependentResources
		
		public FileNamerSettingsPage(PlugInMain plugInMain)
		{
			this.plugInMain = plugInMain;
						
			this.DataLoaded = false;
			this.DataChanged = false;
			
			try
			{
				InitializeComponent();
			}
			catch
			{}		

			// Keeps the alternate naming tab's enabled state in step with the error action the
			// user picks in the main naming control.
			this.fileNamerUserControl.OnErrorProceedWithSelectedIndexChanged += FileNamerUserControlOnErrorProceedWithSelectedIndexChanged;
			editFileNamerSettings = plugInMain.PlugInSettings;
			Image = ResourceHelper.LoadBitmap(this.GetType(), "ScanToPDF.Plugin.FileNamer.Resources.saveas-48x48.png");

			
			fileNamerUserControl.plugInMain = plugInMain;
			fileNamerErrorUserControl.plugInMain = plugInMain;
		}		
		
					
		/// <summary>
		/// The alternate tab is usable only while the chosen error action is ErrorCase; any other
		/// action greys it out.
		/// </summary>
		void FileNamerUserControlOnErrorProceedWithSelectedIndexChanged(object sender, EventArgs e)
		{
			alternateNamingTabPage.Enabled = fileNamerUserControl.OnErrorProceedWith == ProceedWithAction.ErrorCase;
		}
		#endregion

		/// <summary>
		/// Gets the display name.
		/// This is used in the options dialog to identify the page.
		/// It is not used directly by the plugin.
		/// When not implemented by the plugin it returns a empty string
		/// </summary>
		/// <returns>identifying string for the options dialog</returns>
		public override string DisplayName
		{
			get
			{
				// Gives an empty name instead of throwing when the page has no plugin.
				if (plugInMain == null)
				{
					return string.Empty;
				}
				return plugInMain.Name;
			}
		}
		
		#region IScanToPDFPropertyPage members

		/// <summary>
		/// The setting loader and saver is requested to place all plugin wide settings in this path. A plugin can place
		/// plugin specific data in this folder
		/// </summary>
		public string SettingsFolder
		{
			get 
			{ 
				return plugInMain.PlugInDataFolder; 
			}
		}
		
		/// <summary>
		/// Whether this setting can be saved per document profile
		/// </summary>
		public bool CanBeDocumentProfileDependent
		{
			get 
			{ 
				return true;
			}
		}
		
		/// <summary>
		/// Whether this setting is set per profile (true) or uses global (default, false)
		/// </summary>
		public bool IsDocumentProfileDependent
		{
			get 
			{ 
				return plugInMain.IsDocumentProfileDependent;
			}
						
		}
		
		/// <summary>
		/// This is a callback routine for the global check to respond and set the
		/// UI up correctly after a change. It needs to take the control value and negate it
		/// in the owning plugin's settings then change anything that needs looking 
		/// after given a new context. In your outermost container:
		/// 
		/// new EventHandler(GlobalCheckChange)
		/// </summary>
		public EventHandler RepondToGlobalOptionCheckChange
		{
			get
			{
				return new EventHandler(this.GlobalCheckChange);
			}
		}
		
		/// <summary>
		/// Called by the global enable check box's event handler chain when it changes
		/// </summary>
		private void GlobalCheckChange(object sender, System.EventArgs e)
		{
			// The sender must be a CheckBox; a checked global box means the settings are not per
			// profile, so the value is inverted before the profile is reloaded.
			plugInMain.IsDocumentProfileDependent = !((System.Windows.Forms.CheckBox)sender).Checked;
			plugInMain.ReloadDocumentProfile();
		}
		
		bool IScanToPDFPropertyPage.IsDisposed
		{
			get
			{
				return base.IsDisposed;
			}
		}
		#endregion
		
		#region PropertyPage members
		/// <summary>
		/// Action when activating the page before it is shown for the first time
		/// <see cref="PropertyPage.OnInit"/>
		/// </summary>
		public override void OnInit()
		{
			// Captions are set before LoadData, so the naming controls are localised before they
			// are filled.
			this.LoadLanguageDependentResources(	this.plugInMain.ScanToPDFInstance.Localiser);			
			try
			{
				this.LoadData();
			}
			catch
			{}
			// Tab enablement is taken from the stored settings, so it is correct on first display
			// even if loading the control raised no selection change.
			alternateNamingTabPage.Enabled = editFileNamerSettings.FileNamer.OnErrorProceedWith == ProceedWithAction.ErrorCase;
		}
		
		/// <summary>
		/// Loads all resource dependent control values according to the selected language
		/// </summary>
		/// <param name="localiser">Contains the string resources for the selected language</param>
		public override void LoadLanguageDependentResources(ILocaliser localiser)
		{
			base.LoadLanguageDependentResources(localiser);
			
			if (localiser != null) {
				this.generalTabPage.Text = localiser.ResourceString("FileNamer.FilenamerTabPage.Text");
				this.alternateNamingTabPage.Text = localiser.ResourceString("FileNamer.AltFilenamerTabPage.Text");
				fileNamerUserControl.LoadLanguageDependentResources(localiser);
				fileNamerErrorUserControl.LoadLanguageDependentResources(localiser);
				
				this.externalCounterCheckBox.Text = localiser.ResourceString("FileNamer.CounterExternal.Caption");
				this.externalCounterPathLabel.Text = localiser.ResourceString("FileNamer.ExternalCounterPath.Caption");
				this.labelCounter.Text = localiser.ResourceString("FileNamer.CounterReset.Caption");
				this.counterResetButton.Text = localiser.ResourceString("FileNamer.CounterResetButton.Caption");
				this.automaticResetCheckBox.Text = localiser.ResourceString("FileNamer.AutomaticReset.Caption");
				this.counterMinLabel.Text = localiser.ResourceString("FileNamer.AutomaticResetMin.Caption");
				this.counterMaxLabel.Text = localiser.ResourceString("FileNamer.AutomaticResetMax.Caption");
			}
		}


		/// <summary>
		/// Action when the page becomes active
		/// <see cref="PropertyPage.OnSetActive"/>
		/// </summary>
		public override void OnSetActive()
		{
			this.plugInMain.ScanToPDFInstance.InitialiseHelpTopics(this);
		}

		/// <summary>
		/// Action when the Apply button is pressed 
		/// <see cref="PropertyPage.OnApply"/>
		/// </summary>
		public override void OnApply()
		{
			this.FlushData();
			// FlushData must run first so the controls' values are in editFileNamerSettings before
			// it is saved.
			plugInMain.SaveEditSettings(editFileNamerSettings);
		}
		#endregion

		
		#region Process Data
		private bool DataLoaded
		{
			get;
			set;
		}
			
		private bool DataChanged
		{
			get;
			set;
		}
		
		/// <summary>
		/// Whether the owning profile should flush its data to the IScanToPDFPropertyPage
		/// </summary>
		public bool ShouldFlush
		{
			// True from the first LoadData on; nothing shown sets it back to false.
			get { return this.DataLoaded; }			
		}
		
		/// <summary>
		/// Whether the owning profile should ask the IScanToPDFPropertyPage to save itself
		/// </summary>
		public bool ShouldSave
		{
			// Becomes true at the first FlushData, even if the user changed nothing.
			get { return this.DataChanged; }			
		}

		
		/// <summary>
		/// Load the data into the property page from the plugin
		/// </summary>
		public void LoadData()
		{
			// Set before loading, so ShouldFlush reports true even if a control fails to load.
			this.DataLoaded = true;
			try
			{
				// Each control is loaded in its own try block, so a failure in one still lets the
				// later ones load; the second argument marks which control holds the alternate
				// naming.
				fileNamerUserControl.LoadFromFilenamer(this.editFileNamerSettings.FileNamer, false);
			}
			catch
			{}
			
			try
			{
				fileNamerErrorUserControl.LoadFromFilenamer(this.editFileNamerSettings.FileNamerAlt, true);
			}
			catch
			{}
						
			try
			{
				// A value outside the control's range throws ArgumentOutOfRangeException, which
				// also skips the automatic reset fields below, since they share this try block.
				this.counterNumericUpDown.Value = editFileNamerSettings.IncrementValue;

				this.automaticResetCheckBox.Checked = editFileNamerSettings.AutomaticReset;
				this.automaticResetMinNumericUpDown.Value = editFileNamerSettings.AutomaticResetMin;
				this.automaticResetMaxNumericUpDown.Value = editFileNamerSettings.AutomaticResetMax;
			}
			catch
			{}			
		}
		
		/// <summary>
	    /// Save the data of the property page to the plugin
	    /// </summary>
		public void FlushData()
		{
			// Marks the page for saving before any data is copied.
			this.DataChanged = true;
			
			try
			{
				fileNamerUserControl.SaveToFilenamer(editFileNamerSettings.FileNamer);
			}
			catch
			{}
			
			try
			{
				fileNamerErrorUserControl.SaveToFilenamer(editFileNamerSettings.FileNamerAlt);
			}
			catch
			{}
						
			// The counter is stored only after a reset has been confirmed.
			if (incrementValue != -1)
			{
				// Example: the stored counter is 57, the user sets 1 and answers Yes, so 1 is
				// written here and the pending value is cleared; a second Apply without a new
				// confirmation leaves 1 in place.
				editFileNamerSettings.IncrementValue = incrementValue;
				incrementValue = -1;
			}
			
			editFileNamerSettings.AutomaticReset = this.automaticResetCheckBox.Checked;
			// The decimal control values are cast to the long fields; the range set on the
			// controls limits what can be entered.
			editFileNamerSettings.AutomaticResetMin = (long)this.automaticResetMinNumericUpDown.Value;
			editFileNamerSettings.AutomaticResetMax = (long)this.automaticResetMaxNumericUpDown.Value;
		}
		#endregion
				
		#region UI Actions
		/// <summary>
		/// If the user requests a counter reset, confirm their selection and notify the
		/// plugin that the counter needs resetting.
		/// </summary>
		private void CounterResetButtonClick(object sender, System.EventArgs e)
		{
			// Without a localiser no dialog is shown and no reset is recorded.
			ILocaliser currentLocaliser = this.plugInMain.ScanToPDFInstance.Localiser;
			if (currentLocaliser != null)
			{
				string messageTemplate = currentLocaliser.ResourceString("FileNamer.IncrementReset.ResetQuestion");
				// The template receives the new value from the control as {0} and the currently
				// stored counter as {1}.
				string message = string.Format(messageTemplate, counterNumericUpDown.Value, this.editFileNamerSettings.IncrementValue);
				string caption = currentLocaliser.ResourceString("FileNamer.IncrementReset.Text");

				DialogResult dlgResult = MessageBox.Show(message, 
				                                         caption,
				                                         MessageBoxButtons.YesNo,
				                                         MessageBoxIcon.Warning,
				                                         MessageBoxDefaultButton.Button2);
				
				if (dlgResult == DialogResult.Yes) {
					// Only recorded here; the settings change on the next Apply, through
					// FlushData.
					incrementValue = (long)counterNumericUpDown.Value;
				}
			}
		}
		#endregion
		
		#region	DisposeInit derived Stuff
		protected override void Dispose(bool disposing)
		{
			// Designer components are only released on an explicit dispose, not from a finaliser.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.TabControl settingsTabControl;
		private System.Windows.Forms.TabPage generalTabPage;
		private System.Windows.Forms.TabPage alternateNamingTabPage;
		private System.Windows.Forms.GroupBox counterGroupBox;
		/// <summary>
		/// This checkbox, the path text box and the path label are created disabled and hidden, and
		/// nothing shown enables them.
		/// </summary>
		private System.Windows.Forms.CheckBox externalCounterCheckBox;
		private System.Windows.Forms.TextBox externalCounterPathTextBox;
		private System.Windows.Forms.Label externalCounterPathLabel;
		private System.Windows.Forms.Button counterResetButton;
		/// <summary>
		/// Edits the counter's new value, which only takes effect through the reset button and a
		/// confirmed dialog.
		/// </summary>
		private System.Windows.Forms.NumericUpDown counterNumericUpDown;
		private System.Windows.Forms.Label labelCounter;
		private FileNamerUserControl fileNamerUserControl;		
		private System.Windows.Forms.CheckBox automaticResetCheckBox;
		private System.Windows.Forms.NumericUpDown automaticResetMinNumericUpDown;
		private System.Windows.Forms.NumericUpDown automaticResetMaxNumericUpDown;
		private System.Windows.Forms.Label counterMaxLabel;
		private System.Windows.Forms.Label counterMinLabel;

		/// <summary>
		/// Same control type as fileNamerUserControl, placed on the alternate naming tab and filled
		/// from FileNamerAlt.
		/// </summary>
		private FileNamerUserControl fileNamerErrorUserControl;
		
		/// <summary>
		/// Builds the two tab pages, each holding one naming control, and the counter group below
		/// them, and wires the reset button to CounterResetButtonClick; the three numeric controls
		/// share one maximum.
		/// </summary>
		private void InitializeComponent()
		{
			this.settingsTabControl = new System.Windows.Forms.TabControl();
			this.generalTabPage = new System.Windows.Forms.TabPage();
			this.alternateNamingTabPage = new System.Windows.Forms.TabPage();
			this.counterGroupBox = new System.Windows.Forms.GroupBox();
			this.automaticResetMaxNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.counterMaxLabel = new System.Windows.Forms.Label();
			this.automaticResetCheckBox = new System.Windows.Forms.CheckBox();
			this.externalCounterCheckBox = new System.Windows.Forms.CheckBox();
			this.externalCounterPathTextBox = new System.Windows.Forms.TextBox();
			this.externalCounterPathLabel = new System.Windows.Forms.Label();
			this.counterResetButton = new System.Windows.Forms.Button();
			this.automaticResetMinNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.counterNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.counterMinLabel = new System.Windows.Forms.Label();
			this.labelCounter = new System.Windows.Forms.Label();
			this.fileNamerUserControl = new FileNamerUserControl();
			this.fileNamerErrorUserControl = new FileNamerUserControl();
			this.settingsTabControl.SuspendLayout();
			this.generalTabPage.SuspendLayout();
			this.alternateNamingTabPage.SuspendLayout();
			this.counterGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.automaticResetMaxNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.automaticResetMinNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.counterNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// settingsTabControl
			// 
			this.settingsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.settingsTabControl.Controls.Add(this.generalTabPage);
			this.settingsTabControl.Controls.Add(this.alternateNamingTabPage);
			this.settingsTabControl.Location = new System.Drawing.Point(3, 3);
			this.settingsTabControl.Name = "settingsTabControl";
			this.settingsTabControl.SelectedIndex = 0;
			this.settingsTabControl.Size = new System.Drawing.Size(668, 282);
			this.settingsTabControl.TabIndex = 35;
			// 
			// generalTabPage
			// 
			this.generalTabPage.BackColor = System.Drawing.SystemColors.Control;
			this.generalTabPage.Controls.Add(this.fileNamerUserControl);
			this.generalTabPage.Location = new System.Drawing.Point(4, 22);
			this.generalTabPage.Name = "generalTabPage";
			this.generalTabPage.Size = new System.Drawing.Size(660, 286);
			this.generalTabPage.TabIndex = 0;
			// 
			// alternateNamingTabPage
			// 
			this.alternateNamingTabPage.BackColor = System.Drawing.SystemColors.Control;
			this.alternateNamingTabPage.Controls.Add(this.fileNamerErrorUserControl);
			this.alternateNamingTabPage.Location = new System.Drawing.Point(4, 22);
			this.alternateNamingTabPage.Name = "alternateNamingTabPage";
			this.alternateNamingTabPage.Size = new System.Drawing.Size(660, 256);
			this.alternateNamingTabPage.TabIndex = 1;
			// 
			// counterGroupBox
			// 
			this.counterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.counterGroupBox.Controls.Add(this.automaticResetMaxNumericUpDown);
			this.counterGroupBox.Controls.Add(this.counterMaxLabel);
			this.counterGroupBox.Controls.Add(this.automaticResetCheckBox);
			this.counterGroupBox.Controls.Add(this.externalCounterCheckBox);
			this.counterGroupBox.Controls.Add(this.externalCounterPathTextBox);
			this.counterGroupBox.Controls.Add(this.externalCounterPathLabel);
			this.counterGroupBox.Controls.Add(this.counterResetButton);
			this.counterGroupBox.Controls.Add(this.automaticResetMinNumericUpDown);
			this.counterGroupBox.Controls.Add(this.counterNumericUpDown);
			this.counterGroupBox.Controls.Add(this.counterMinLabel);
			this.counterGroupBox.Controls.Add(this.labelCounter);
			this.counterGroupBox.Location = new System.Drawing.Point(3, 292);
			this.counterGroupBox.Name = "counterGroupBox";
			this.counterGroupBox.Size = new System.Drawing.Size(666, 127);
			this.counterGroupBox.TabIndex = 37;
			this.counterGroupBox.TabStop = false;
			// 
			// automaticResetMaxNumericUpDown
			// 
			this.automaticResetMaxNumericUpDown.Location = new System.Drawing.Point(105, 97);
			this.automaticResetMaxNumericUpDown.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
			this.automaticResetMaxNumericUpDown.Name = "automaticResetMaxNumericUpDown";
			this.automaticResetMaxNumericUpDown.Size = new System.Drawing.Size(129, 20);
			this.automaticResetMaxNumericUpDown.TabIndex = 14;
			// 
			// counterMaxLabel
			// 
			this.counterMaxLabel.Location = new System.Drawing.Point(12, 97);
			this.counterMaxLabel.Name = "counterMaxLabel";
			this.counterMaxLabel.Size = new System.Drawing.Size(87, 17);
			this.counterMaxLabel.TabIndex = 13;
			this.counterMaxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// automaticResetCheckBox
			// 
			this.automaticResetCheckBox.Location = new System.Drawing.Point(10, 41);
			this.automaticResetCheckBox.Name = "automaticResetCheckBox";
			this.automaticResetCheckBox.Size = new System.Drawing.Size(528, 24);
			this.automaticResetCheckBox.TabIndex = 12;
			this.automaticResetCheckBox.UseVisualStyleBackColor = true;
			// 
			// externalCounterCheckBox
			// 
			this.externalCounterCheckBox.Enabled = false;
			this.externalCounterCheckBox.Location = new System.Drawing.Point(10, 133);
			this.externalCounterCheckBox.Name = "externalCounterCheckBox";
			this.externalCounterCheckBox.Size = new System.Drawing.Size(280, 22);
			this.externalCounterCheckBox.TabIndex = 11;
			this.externalCounterCheckBox.Visible = false;
			// 
			// externalCounterPathTextBox
			// 
			this.externalCounterPathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.externalCounterPathTextBox.Enabled = false;
			this.externalCounterPathTextBox.Location = new System.Drawing.Point(94, 161);
			this.externalCounterPathTextBox.Name = "externalCounterPathTextBox";
			this.externalCounterPathTextBox.Size = new System.Drawing.Size(566, 20);
			this.externalCounterPathTextBox.TabIndex = 10;
			this.externalCounterPathTextBox.Visible = false;
			// 
			// externalCounterPathLabel
			// 
			this.externalCounterPathLabel.Enabled = false;
			this.externalCounterPathLabel.Location = new System.Drawing.Point(7, 160);
			this.externalCounterPathLabel.Name = "externalCounterPathLabel";
			this.externalCounterPathLabel.Size = new System.Drawing.Size(83, 25);
			this.externalCounterPathLabel.TabIndex = 9;
			this.externalCounterPathLabel.Visible = false;
			// 
			// counterResetButton
			// 
			this.counterResetButton.Location = new System.Drawing.Point(130, 14);
			this.counterResetButton.Name = "counterResetButton";
			this.counterResetButton.Size = new System.Drawing.Size(231, 21);
			this.counterResetButton.TabIndex = 8;
			this.counterResetButton.Click += new System.EventHandler(this.CounterResetButtonClick);
			// 
			// automaticResetMinNumericUpDown
			// 
			this.automaticResetMinNumericUpDown.Location = new System.Drawing.Point(105, 71);
			this.automaticResetMinNumericUpDown.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
			this.automaticResetMinNumericUpDown.Name = "automaticResetMinNumericUpDown";
			this.automaticResetMinNumericUpDown.Size = new System.Drawing.Size(129, 20);
			this.automaticResetMinNumericUpDown.TabIndex = 7;
			// 
			// counterNumericUpDown
			// 
			this.counterNumericUpDown.Location = new System.Drawing.Point(91, 14);
			this.counterNumericUpDown.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
			this.counterNumericUpDown.Name = "counterNumericUpDown";
			this.counterNumericUpDown.Size = new System.Drawing.Size(38, 20);
			this.counterNumericUpDown.TabIndex = 7;
			// 
			// counterMinLabel
			// 
			this.counterMinLabel.Location = new System.Drawing.Point(12, 71);
			this.counterMinLabel.Name = "counterMinLabel";
			this.counterMinLabel.Size = new System.Drawing.Size(87, 17);
			this.counterMinLabel.TabIndex = 6;
			this.counterMinLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelCounter
			// 
			this.labelCounter.Location = new System.Drawing.Point(6, 16);
			this.labelCounter.Name = "labelCounter";
			this.labelCounter.Size = new System.Drawing.Size(87, 17);
			this.labelCounter.TabIndex = 6;
			this.labelCounter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fileNamerUserControl
			// 
			this.fileNamerUserControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.fileNamerUserControl.Location = new System.Drawing.Point(0, 0);
			this.fileNamerUserControl.Name = "fileNamerUserControl";
			this.fileNamerUserControl.Size = new System.Drawing.Size(660, 258);
			this.fileNamerUserControl.TabIndex = 2;
			// 
			// fileNamerErrorUserControl
			// 
			this.fileNamerErrorUserControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.fileNamerErrorUserControl.Location = new System.Drawing.Point(0, 0);
			this.fileNamerErrorUserControl.Name = "fileNamerErrorUserControl";
			this.fileNamerErrorUserControl.Size = new System.Drawing.Size(660, 256);
			this.fileNamerErrorUserControl.TabIndex = 2;
			// 
			// FileNamerSettingsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.counterGroupBox);
			this.Controls.Add(this.settingsTabControl);
			this.Name = "FileNamerSettingsPage";
			this.Size = new System.Drawing.Size(678, 432);
			this.settingsTabControl.ResumeLayout(false);
			this.generalTabPage.ResumeLayout(false);
			this.alternateNamingTabPage.ResumeLayout(false);
			this.counterGroupBox.ResumeLayout(false);
			this.counterGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.automaticResetMaxNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.automaticResetMinNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.counterNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
