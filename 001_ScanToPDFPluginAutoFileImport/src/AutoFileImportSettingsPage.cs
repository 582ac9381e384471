/*
 * Builds and runs the Options-dialog page that edits the auto file import settings of the plugin
 * object passed to the constructor. The constructor creates the controls and takes the settings
 * object from that plugin. OnInit then fills the texts and enum pick lists with localised strings,
 * copies the settings into the controls with LoadData, and sets which controls are enabled. On OK,
 * OnApply copies the controls back into the same settings object with FlushData and hands it to
 * the plugin to save. Three dictionaries map each enum value to its display text and feed the
 * host's LoadListControl, which fills the combo boxes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using ScanToPDF;
using Vallator.Core;
using Vallator.Core.Localisation;

namespace ScanToPDF.Plugin.AutoFileImport {

    /// <summary>
    /// Provide the page in the Options-dialog for switching AutoFileImport options on and off.
    /// </summary>
    public class AutoFileImportSettingsPage : Vallator.Gui.OptionsDialog.PropertyPage
                                                    , IScanToPDFPropertyPage, ILocalisable 
    {
    #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private GroupBox      backupGroupBox;
        private Button        cmdBrowseForFolderButton;
        private TextBox       backupFolderTextBox;
        private CheckBox      autoCreateFolderCheckBox;
        private Label         labelBackupFolder;
        private CheckBox      deleteFilesFromSourceFolderCheckBox;
        /// <summary>
        /// Accepts 1 to 3600 and starts at 30. Only the timer operating mode enables it.
        /// </summary>
        private NumericUpDown IntervalUpDown;
        private CheckBox      autoStartAtStartup;
        private ComboBox      operatingModeComboBox;
        private Label         labelInterval;
        private Label         labelOperatingMode;
        private ComboBox      copyModeComboBox;
        private Label         labelCopyMode;
        private GroupBox      fileImportGroupBox;
        private CheckBox      subFoldersCheckBox;
        private TextBox       fileFilterTextBox;
        private Label         labelFilter;
        private Label         labelMaxNumberOfFiles;
        /// <summary>
        /// Accepts 0 to 10000 and starts at 999.
        /// </summary>
        private NumericUpDown maxNumberOfFilesNnumericUpDown;
        private CheckBox      fileSortAscendingCheckBox;
        private ComboBox      sortFileModeComboBox;
        private Label         labelSortFiles;
        private Button        cmdBrowseCaptureFolder;
        private Vallator.Gui.Intellisense.IntelliTextBox importFolderTextBox;
        private GroupBox      modeGroupBox;
        /// <summary>
        /// Accepts 0 to 3600 and starts at 2. The neighbouring skipIfCannotAccessNumericUpDown has
        /// the same range and starts at 0.
        /// </summary>
        private NumericUpDown fileAccessElapsedNumericUpDown;
        private Label         fileAccessElapsedLabel;
        private NumericUpDown skipIfCannotAccessNumericUpDown;
        private Label         skipIfCannotAccessLabel;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three group boxes: mode at the top, file import in the middle, backup at the
        /// bottom. Both browse buttons share CmdBrowseForFolderButtonClick, and the copy-mode combo
        /// box uses the operating-mode handler, so a change in either combo box runs
        /// RefreshButtons.
        /// </summary>
        private void InitializeComponent() {
            this.backupGroupBox = new GroupBox();
            this.copyModeComboBox = new ComboBox();
            this.cmdBrowseForFolderButton = new Button();
            this.backupFolderTextBox = new TextBox();
            this.autoCreateFolderCheckBox = new CheckBox();
            this.labelCopyMode = new Label();
            this.labelBackupFolder = new Label();
            this.deleteFilesFromSourceFolderCheckBox = new CheckBox();
            this.operatingModeComboBox = new ComboBox();
            this.IntervalUpDown = new NumericUpDown();
            this.labelInterval = new Label();
            this.labelOperatingMode = new Label();
            this.autoStartAtStartup = new CheckBox();
            this.fileImportGroupBox = new GroupBox();
            this.subFoldersCheckBox = new CheckBox();
            this.fileFilterTextBox = new TextBox();
            this.labelFilter = new Label();
            this.labelMaxNumberOfFiles = new Label();
            this.maxNumberOfFilesNnumericUpDown = new NumericUpDown();
            this.fileSortAscendingCheckBox = new CheckBox();
            this.sortFileModeComboBox = new ComboBox();
            this.labelSortFiles = new Label();
            this.cmdBrowseCaptureFolder = new Button();
            this.importFolderTextBox = new Vallator.Gui.Intellisense.IntelliTextBox();
            this.modeGroupBox = new GroupBox();
            this.fileAccessElapsedNumericUpDown = new NumericUpDown();
            this.fileAccessElapsedLabel = new Label();
            this.skipIfCannotAccessLabel = new Label();
            this.skipIfCannotAccessNumericUpDown = new NumericUpDown();
            this.backupGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IntervalUpDown)).BeginInit();
            this.fileImportGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxNumberOfFilesNnumericUpDown)).BeginInit();
            this.modeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileAccessElapsedNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.skipIfCannotAccessNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // backupGroupBox
            // 
            this.backupGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.backupGroupBox.Controls.Add(this.copyModeComboBox);
            this.backupGroupBox.Controls.Add(this.cmdBrowseForFolderButton);
            this.backupGroupBox.Controls.Add(this.backupFolderTextBox);
            this.backupGroupBox.Controls.Add(this.autoCreateFolderCheckBox);
            this.backupGroupBox.Controls.Add(this.labelCopyMode);
            this.backupGroupBox.Controls.Add(this.labelBackupFolder);
            this.backupGroupBox.Controls.Add(this.deleteFilesFromSourceFolderCheckBox);
            this.backupGroupBox.Location = new System.Drawing.Point(3, 313);
            this.backupGroupBox.Name = "backupGroupBox";
            this.backupGroupBox.Size = new System.Drawing.Size(568, 146);
            this.backupGroupBox.TabIndex = 44;
            this.backupGroupBox.TabStop = false;
            // 
            // copyModeComboBox
            // 
            this.copyModeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.copyModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.copyModeComboBox.FormattingEnabled = true;
            this.copyModeComboBox.Location = new System.Drawing.Point(183, 73);
            this.copyModeComboBox.Name = "copyModeComboBox";
            this.copyModeComboBox.Size = new System.Drawing.Size(379, 21);
            this.copyModeComboBox.TabIndex = 3;
            this.copyModeComboBox.SelectedIndexChanged += new EventHandler(this.operatingModeComboBox_SelectedIndexChanged);
            // 
            // cmdBrowseForFolderButton
            // 
            this.cmdBrowseForFolderButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdBrowseForFolderButton.Location = new System.Drawing.Point(452, 19);
            this.cmdBrowseForFolderButton.Name = "cmdBrowseForFolderButton";
            this.cmdBrowseForFolderButton.Size = new System.Drawing.Size(112, 20);
            this.cmdBrowseForFolderButton.TabIndex = 1;
            this.cmdBrowseForFolderButton.Click += new EventHandler(this.CmdBrowseForFolderButtonClick);
            // 
            // backupFolderTextBox
            // 
            this.backupFolderTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.backupFolderTextBox.Location = new System.Drawing.Point(183, 19);
            this.backupFolderTextBox.Name = "backupFolderTextBox";
            this.backupFolderTextBox.Size = new System.Drawing.Size(267, 20);
            this.backupFolderTextBox.TabIndex = 0;
            // 
            // autoCreateFolderCheckBox
            // 
            this.autoCreateFolderCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.autoCreateFolderCheckBox.Location = new System.Drawing.Point(183, 47);
            this.autoCreateFolderCheckBox.Name = "autoCreateFolderCheckBox";
            this.autoCreateFolderCheckBox.Size = new System.Drawing.Size(379, 20);
            this.autoCreateFolderCheckBox.TabIndex = 2;
            // 
            // labelCopyMode
            // 
            this.labelCopyMode.Location = new System.Drawing.Point(6, 72);
            this.labelCopyMode.Name = "labelCopyMode";
            this.labelCopyMode.Size = new System.Drawing.Size(171, 20);
            this.labelCopyMode.TabIndex = 48;
            this.labelCopyMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelBackupFolder
            // 
            this.labelBackupFolder.Location = new System.Drawing.Point(7, 19);
            this.labelBackupFolder.Name = "labelBackupFolder";
            this.labelBackupFolder.Size = new System.Drawing.Size(170, 20);
            this.labelBackupFolder.TabIndex = 48;
            this.labelBackupFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // deleteFilesFromSourceFolderCheckBox
            // 
            this.deleteFilesFromSourceFolderCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.deleteFilesFromSourceFolderCheckBox.Location = new System.Drawing.Point(183, 111);
            this.deleteFilesFromSourceFolderCheckBox.Name = "deleteFilesFromSourceFolderCheckBox";
            this.deleteFilesFromSourceFolderCheckBox.Size = new System.Drawing.Size(379, 21);
            this.deleteFilesFromSourceFolderCheckBox.TabIndex = 4;
            // 
            // operatingModeComboBox
            // 
            this.operatingModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.operatingModeComboBox.FormattingEnabled = true;
            this.operatingModeComboBox.Location = new System.Drawing.Point(182, 55);
            this.operatingModeComboBox.Name = "operatingModeComboBox";
            this.operatingModeComboBox.Size = new System.Drawing.Size(267, 21);
            this.operatingModeComboBox.TabIndex = 6;
            this.operatingModeComboBox.SelectedIndexChanged += new EventHandler(this.operatingModeComboBox_SelectedIndexChanged);
            // 
            // IntervalUpDown
            // 
            this.IntervalUpDown.Location = new System.Drawing.Point(183, 88);
            this.IntervalUpDown.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.IntervalUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.IntervalUpDown.Name = "IntervalUpDown";
            this.IntervalUpDown.Size = new System.Drawing.Size(61, 20);
            this.IntervalUpDown.TabIndex = 7;
            this.IntervalUpDown.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // labelInterval
            // 
            this.labelInterval.Location = new System.Drawing.Point(6, 88);
            this.labelInterval.Name = "labelInterval";
            this.labelInterval.Size = new System.Drawing.Size(171, 20);
            this.labelInterval.TabIndex = 48;
            this.labelInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelOperatingMode
            // 
            this.labelOperatingMode.Location = new System.Drawing.Point(5, 54);
            this.labelOperatingMode.Name = "labelOperatingMode";
            this.labelOperatingMode.Size = new System.Drawing.Size(171, 20);
            this.labelOperatingMode.TabIndex = 48;
            this.labelOperatingMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // autoStartAtStartup
            // 
            this.autoStartAtStartup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.autoStartAtStartup.Location = new System.Drawing.Point(182, 19);
            this.autoStartAtStartup.Name = "autoStartAtStartup";
            this.autoStartAtStartup.Size = new System.Drawing.Size(384, 21);
            this.autoStartAtStartup.TabIndex = 5;
            // 
            // fileImportGroupBox
            // 
            this.fileImportGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fileImportGroupBox.Controls.Add(this.subFoldersCheckBox);
            this.fileImportGroupBox.Controls.Add(this.fileFilterTextBox);
            this.fileImportGroupBox.Controls.Add(this.labelFilter);
            this.fileImportGroupBox.Controls.Add(this.labelMaxNumberOfFiles);
            this.fileImportGroupBox.Controls.Add(this.maxNumberOfFilesNnumericUpDown);
            this.fileImportGroupBox.Controls.Add(this.fileSortAscendingCheckBox);
            this.fileImportGroupBox.Controls.Add(this.sortFileModeComboBox);
            this.fileImportGroupBox.Controls.Add(this.labelSortFiles);
            this.fileImportGroupBox.Controls.Add(this.cmdBrowseCaptureFolder);
            this.fileImportGroupBox.Controls.Add(this.importFolderTextBox);
            this.fileImportGroupBox.Location = new System.Drawing.Point(3, 155);
            this.fileImportGroupBox.Name = "fileImportGroupBox";
            this.fileImportGroupBox.Size = new System.Drawing.Size(572, 152);
            this.fileImportGroupBox.TabIndex = 45;
            this.fileImportGroupBox.TabStop = false;
            // 
            // subFoldersCheckBox
            // 
            this.subFoldersCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.subFoldersCheckBox.Location = new System.Drawing.Point(330, 50);
            this.subFoldersCheckBox.Name = "subFoldersCheckBox";
            this.subFoldersCheckBox.Size = new System.Drawing.Size(236, 24);
            this.subFoldersCheckBox.TabIndex = 41;
            this.subFoldersCheckBox.UseVisualStyleBackColor = true;
            // 
            // fileFilterTextBox
            // 
            this.fileFilterTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fileFilterTextBox.Location = new System.Drawing.Point(147, 50);
            this.fileFilterTextBox.Name = "fileFilterTextBox";
            this.fileFilterTextBox.Size = new System.Drawing.Size(176, 20);
            this.fileFilterTextBox.TabIndex = 40;
            // 
            // labelFilter
            // 
            this.labelFilter.Location = new System.Drawing.Point(9, 50);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Size = new System.Drawing.Size(137, 23);
            this.labelFilter.TabIndex = 39;
            // 
            // labelMaxNumberOfFiles
            // 
            this.labelMaxNumberOfFiles.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelMaxNumberOfFiles.Location = new System.Drawing.Point(3, 118);
            this.labelMaxNumberOfFiles.Name = "labelMaxNumberOfFiles";
            this.labelMaxNumberOfFiles.Size = new System.Drawing.Size(468, 20);
            this.labelMaxNumberOfFiles.TabIndex = 38;
            // 
            // maxNumberOfFilesNnumericUpDown
            // 
            this.maxNumberOfFilesNnumericUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.maxNumberOfFilesNnumericUpDown.Location = new System.Drawing.Point(477, 118);
            this.maxNumberOfFilesNnumericUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.maxNumberOfFilesNnumericUpDown.Name = "maxNumberOfFilesNnumericUpDown";
            this.maxNumberOfFilesNnumericUpDown.Size = new System.Drawing.Size(85, 20);
            this.maxNumberOfFilesNnumericUpDown.TabIndex = 16;
            this.maxNumberOfFilesNnumericUpDown.Value = new decimal(new int[] { 999, 0, 0, 0 });
            // 
            // fileSortAscendingCheckBox
            // 
            this.fileSortAscendingCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.fileSortAscendingCheckBox.Location = new System.Drawing.Point(329, 80);
            this.fileSortAscendingCheckBox.Name = "fileSortAscendingCheckBox";
            this.fileSortAscendingCheckBox.Size = new System.Drawing.Size(237, 20);
            this.fileSortAscendingCheckBox.TabIndex = 15;
            // 
            // sortFileModeComboBox
            // 
            this.sortFileModeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sortFileModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.sortFileModeComboBox.Location = new System.Drawing.Point(147, 80);
            this.sortFileModeComboBox.MaxDropDownItems = 15;
            this.sortFileModeComboBox.Name = "sortFileModeComboBox";
            this.sortFileModeComboBox.Size = new System.Drawing.Size(176, 21);
            this.sortFileModeComboBox.TabIndex = 13;
            // 
            // labelSortFiles
            // 
            this.labelSortFiles.Location = new System.Drawing.Point(6, 80);
            this.labelSortFiles.Name = "labelSortFiles";
            this.labelSortFiles.Size = new System.Drawing.Size(136, 23);
            this.labelSortFiles.TabIndex = 35;
            this.labelSortFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmdBrowseCaptureFolder
            // 
            this.cmdBrowseCaptureFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdBrowseCaptureFolder.Location = new System.Drawing.Point(417, 22);
            this.cmdBrowseCaptureFolder.Name = "cmdBrowseCaptureFolder";
            this.cmdBrowseCaptureFolder.Size = new System.Drawing.Size(149, 23);
            this.cmdBrowseCaptureFolder.TabIndex = 11;
            this.cmdBrowseCaptureFolder.Click += new EventHandler(this.CmdBrowseForFolderButtonClick);
            // 
            // importFolderTextBox
            // 
            this.importFolderTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.importFolderTextBox.Location = new System.Drawing.Point(6, 23);
            this.importFolderTextBox.Name = "importFolderTextBox";
            this.importFolderTextBox.Size = new System.Drawing.Size(405, 20);
            this.importFolderTextBox.TabIndex = 10;
            // 
            // modeGroupBox
            // 
            this.modeGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.modeGroupBox.Controls.Add(this.autoStartAtStartup);
            this.modeGroupBox.Controls.Add(this.labelOperatingMode);
            this.modeGroupBox.Controls.Add(this.operatingModeComboBox);
            this.modeGroupBox.Controls.Add(this.skipIfCannotAccessNumericUpDown);
            this.modeGroupBox.Controls.Add(this.skipIfCannotAccessLabel);
            this.modeGroupBox.Controls.Add(this.fileAccessElapsedNumericUpDown);
            this.modeGroupBox.Controls.Add(this.fileAccessElapsedLabel);
            this.modeGroupBox.Controls.Add(this.IntervalUpDown);
            this.modeGroupBox.Controls.Add(this.labelInterval);
            this.modeGroupBox.Location = new System.Drawing.Point(3, 3);
            this.modeGroupBox.Name = "modeGroupBox";
            this.modeGroupBox.Size = new System.Drawing.Size(572, 146);
            this.modeGroupBox.TabIndex = 49;
            this.modeGroupBox.TabStop = false;
            // 
            // fileAccessElapsedNumericUpDown
            // 
            this.fileAccessElapsedNumericUpDown.Location = new System.Drawing.Point(183, 114);
            this.fileAccessElapsedNumericUpDown.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.fileAccessElapsedNumericUpDown.Name = "fileAccessElapsedNumericUpDown";
            this.fileAccessElapsedNumericUpDown.Size = new System.Drawing.Size(61, 20);
            this.fileAccessElapsedNumericUpDown.TabIndex = 7;
            this.fileAccessElapsedNumericUpDown.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // fileAccessElapsedLabel
            // 
            this.fileAccessElapsedLabel.Location = new System.Drawing.Point(6, 114);
            this.fileAccessElapsedLabel.Name = "fileAccessElapsedLabel";
            this.fileAccessElapsedLabel.Size = new System.Drawing.Size(171, 20);
            this.fileAccessElapsedLabel.TabIndex = 48;
            this.fileAccessElapsedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // skipIfCannotAccessLabel
            // 
            this.skipIfCannotAccessLabel.Location = new System.Drawing.Point(252, 114);
            this.skipIfCannotAccessLabel.Name = "skipIfCannotAccessLabel";
            this.skipIfCannotAccessLabel.Size = new System.Drawing.Size(219, 20);
            this.skipIfCannotAccessLabel.TabIndex = 48;
            this.skipIfCannotAccessLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // skipIfCannotAccessNumericUpDown
            // 
            this.skipIfCannotAccessNumericUpDown.Location = new System.Drawing.Point(477, 114);
            this.skipIfCannotAccessNumericUpDown.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.skipIfCannotAccessNumericUpDown.Name = "skipIfCannotAccessNumericUpDown";
            this.skipIfCannotAccessNumericUpDown.Size = new System.Drawing.Size(61, 20);
            this.skipIfCannotAccessNumericUpDown.TabIndex = 7;
            // 
            // AutoFileImportSettingsPage
            // 
            this.Controls.Add(this.modeGroupBox);
            this.Controls.Add(this.fileImportGroupBox);
            this.Controls.Add(this.backupGroupBox);
            this.Name = "AutoFileImportSettingsPage";
            this.Size = new System.Drawing.Size(582, 481);
            this.backupGroupBox.ResumeLayout(false);
            this.backupGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IntervalUpDown)).EndInit();
            this.fileImportGroupBox.ResumeLayout(false);
            this.fileImportGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxNumberOfFilesNnumericUpDown)).EndInit();
            this.modeGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fileAccessElapsedNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.skipIfCannotAccessNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
    #endregion

        private AutoFileImportSettings      editedSettings;
        /// <summary>
        /// The keys are fixed in the constructor with empty texts. LoadLanguageDependentResources
        /// replaces the texts, and the dictionaries then become the items of the matching combo
        /// boxes.
        /// </summary>
        private IDictionary<FileCompareMode, string> fileCompareModeKeyValueDictionary;
        private IDictionary<OperatingMode, string>   operatingModeKeyValueDictionary;
        private IDictionary<CopyMode, string>        copyModeKeyValueDictionary;

        #region IScanToPDFPropertyPage Members

            private PlugInMain plugInMain { get; set; }

            public override string DisplayName {
                // Falls back to an empty name when no plugin was supplied. The other members below
                // read plugInMain without that check.
                get { return (plugInMain==null) ? string.Empty : plugInMain.Name; }
            }
            ///<summary>Gets string containing the path to settings folder for the plugin.</summary>
            public string        SettingsFolder {
                get { return plugInMain.PlugInDataFolder; }
            }

            public bool          CanBeDocumentProfileDependent { get { return true; } }

            public bool          IsDocumentProfileDependent {
                get { return plugInMain.IsDocumentProfileDependent;  }
            }

            public EventHandler  RepondToGlobalOptionCheckChange {
                // Lets the host attach GlobalCheckChange to its own "global options" check box.
                get { return GlobalCheckChange; }
            }
            private void GlobalCheckChange(object sender, EventArgs e) {
                // A checked box means the global settings apply, so the plugin stops depending on
                // the document profile and reloads the profile.
                plugInMain.IsDocumentProfileDependent = !((CheckBox)sender).Checked;
                plugInMain.ReloadDocumentProfile();
            }

        #endregion

        /// <summary>
        /// public c'tor for AutoFileImportSettingsPage
        /// </summary>
        public AutoFileImportSettingsPage(PlugInMain plugInMain) {
            this.plugInMain = plugInMain;
            DataLoaded = false;
            DataChanged = false;

            // Each enum value starts with an empty display string until localised text arrives.
            // Without a localiser the lists show blank entries.
            fileCompareModeKeyValueDictionary = new Dictionary<FileCompareMode, string> {
                { FileCompareMode.None,                string.Empty },
                { FileCompareMode.Name,                string.Empty },
                { FileCompareMode.Size,                string.Empty },
                { FileCompareMode.CreationDate,        string.Empty },
                { FileCompareMode.LastAccessDate,      string.Empty }
            };

            operatingModeKeyValueDictionary = new Dictionary<OperatingMode,string> {
                {OperatingMode.None,    string.Empty },
                {OperatingMode.Watch,   string.Empty },
                {OperatingMode.Timer,   string.Empty }
            };

            copyModeKeyValueDictionary = new Dictionary<CopyMode, string> {
                {CopyMode.MakeUniqueFileNameUsingIncrementSuffix, string.Empty},
                {CopyMode.Overwrite, string.Empty}
            };

            // An exception while building the controls is discarded, so the constructor still sets
            // the image and the settings reference.
            try {InitializeComponent();} catch { }
            Image  = ResourceHelper.LoadBitmap(GetType(), "ScanToPDF.Plugin.AutoFileImport.Resources.AutoFileImport-48x48.png");        
            // FlushData writes into whatever object PlugInSettings returned here, and OnApply
            // passes that same object to SaveEditSettings.
            editedSettings = plugInMain.PlugInSettings;
        }

        /// <summary>
        /// The framework calls this member when the property page is created.
        /// </summary>
    	public override void OnInit() {
            // Localising first fills the dictionaries, so the combo boxes loaded by LoadData show
            // real texts rather than empty strings.
            LoadLanguageDependentResources(plugInMain.ScanToPDFInstance.Localiser);
            // A failure part way through loading leaves the page half filled; DataLoaded is then
            // cleared, so the half-filled controls are not flushed.
            try { LoadData(); } catch { DataLoaded = false; }
            // Runs after LoadData so the interval control's enabled state follows the loaded
            // operating mode.
            RefreshButtons();
        }

        /// <summary>
        /// Load language dependent resources from the language localisation files.
        /// </summary>
        ///<param name="localiser">The ILocaliser to use to access language-dependent resources.</param>
        public override void LoadLanguageDependentResources(ILocaliser localiser) {
            // The base class is called before the null check, so it still gets a null localiser.
            // The texts below are skipped in that case.
            base.LoadLanguageDependentResources(localiser);           
            if (localiser==null) return;
            modeGroupBox.Text      = localiser.ResourceString("AutoFileImport.ModeGroup.Text");
            autoStartAtStartup.Text= localiser.ResourceString("AutoFileImport.Autostart.Text");
            labelOperatingMode.Text= localiser.ResourceString("AutoFileImport.OperatingMode.Text");
            labelInterval.Text     = localiser.ResourceString("AutoFileImport.Interval.Text");

            // These texts must be set before the LoadListControl call that follows, which turns
            // the dictionary into the combo box items.
            operatingModeKeyValueDictionary[OperatingMode.None]   = localiser.ResourceString("AutoFileImport.ManualModeOption.Text");
            operatingModeKeyValueDictionary[OperatingMode.Watch]  = localiser.ResourceString("AutoFileImport.WatchModeOption.Text");
            operatingModeKeyValueDictionary[OperatingMode.Timer]  = localiser.ResourceString("AutoFileImport.TimerModeOption.Text");

            fileAccessElapsedLabel.Text    = localiser.ResourceString("AutoFileImport.FileAccessElapsed.Text");
            skipIfCannotAccessLabel.Text   = localiser.ResourceString("AutoFileImport.SkipIfNoAccess.Text");

            // The current selection is passed so that a language change keeps the chosen mode. On
            // the first call the box has no value yet, and CurrentEditOperatingMode falls back to
            // None.
            plugInMain.ScanToPDFInstance.LoadListControl<OperatingMode>(operatingModeComboBox    , operatingModeKeyValueDictionary, CurrentEditOperatingMode);

            // File Import
            fileImportGroupBox                    .Text = localiser.ResourceString("Dialog.Preferences.FileImport.Text");
            fileCompareModeKeyValueDictionary[FileCompareMode.None]                = localiser.ResourceString("FileCompareMode.None.DisplayString");
            fileCompareModeKeyValueDictionary[FileCompareMode.Name]                = localiser.ResourceString("FileCompareMode.Name.DisplayString");
    		fileCompareModeKeyValueDictionary[FileCompareMode.Size]                = localiser.ResourceString("FileCompareMode.Size.DisplayString");
    		fileCompareModeKeyValueDictionary[FileCompareMode.CreationDate]        = localiser.ResourceString("FileCompareMode.CreationDate.DisplayString");
    		fileCompareModeKeyValueDictionary[FileCompareMode.LastAccessDate]      = localiser.ResourceString("FileCompareMode.LastAccessDate.DisplayString");
            // Keeps the chosen sort mode across a language reload. With no value selected yet,
            // None is used.
            var selectedSortMode = FileCompareMode.None;
            if (sortFileModeComboBox.SelectedValue != null) selectedSortMode = (FileCompareMode)sortFileModeComboBox.SelectedValue;
            plugInMain.ScanToPDFInstance.LoadListControl<FileCompareMode>(sortFileModeComboBox, fileCompareModeKeyValueDictionary, selectedSortMode);

            fileSortAscendingCheckBox             .Text = localiser.ResourceString("Dialog.Preferences.GeneralTab.FileSortAscendingCheckBox.Text");
            labelSortFiles                        .Text = localiser.ResourceString("Dialog.Preferences.GeneralTab.LabelSortFiles.Text");
            cmdBrowseCaptureFolder                .Text = localiser.ResourceString("Dialog.Preferences.BrowseFolder.Text");
            labelMaxNumberOfFiles                 .Text = localiser.ResourceString("Dialog.Preferences.GeneralTab.LabelMaxNumberOfFiles.Text");
            labelFilter                           .Text = localiser.ResourceString("Dialog.Preferences.GeneralTab.FileFilter.Text");
            subFoldersCheckBox                    .Text = localiser.ResourceString("Dialog.Preferences.GeneralTab.Subfolders.Text");

            backupGroupBox.Text                  = localiser.ResourceString("AutoFileImport.Backup.Text");
            labelBackupFolder.Text               = localiser.ResourceString("AutoFileImport.BackupFolder.Text");
            cmdBrowseForFolderButton.Text        = localiser.ResourceString("Dialog.Preferences.BrowseFolder.Text");
            autoCreateFolderCheckBox.Text        = localiser.ResourceString("Standard.AutoCreateFolderText");
            deleteFilesFromSourceFolderCheckBox.Text = localiser.ResourceString("AutoFileImport.DeleteFilesFromSourceFolder.Text");

            labelCopyMode.Text                   = localiser.ResourceString("AutoFileImport.CopyMode.Text");
            copyModeKeyValueDictionary[CopyMode.MakeUniqueFileNameUsingIncrementSuffix]  
                                                 = localiser.ResourceString("AutoFileImport.CopyModeMakeUniqueFileNameUsingIncrementSuffix.Text");
            copyModeKeyValueDictionary[CopyMode.Overwrite]  
                                                 = localiser.ResourceString("AutoFileImport.CopyModeOverwrite.Text");

            // Like the operating mode, the current copy mode is kept, falling back to making
            // unique names when nothing is selected.
            plugInMain.ScanToPDFInstance.LoadListControl<CopyMode>(copyModeComboBox         , copyModeKeyValueDictionary         , CurrentEditCopyMode);
        }

        /// <summary>
        /// Runs each time the page becomes active, so the help topics are registered for this page
        /// every time.
        /// </summary>
        public override void OnSetActive() { plugInMain.ScanToPDFInstance.InitialiseHelpTopics(this); }

        ///<summary>The framework calls this member when the user selects OK in the page.</summary>
        public override void OnApply() {
            // Without a completed load, the controls still hold designer defaults. Flushing is
            // skipped so those defaults do not overwrite the settings. The settings object is
            // still passed to SaveEditSettings either way.
            if (DataLoaded) FlushData();
            plugInMain.SaveEditSettings(editedSettings);
        }

        private bool DataLoaded { get; set; }
        private bool DataChanged { get; set; }

        /// <summary>
        /// Indicates whether the form has been activated.
        /// </summary>
        public bool ShouldFlush {get { return DataLoaded;}}

        /// <summary>
        /// indicates whether data in the form has been changed.
        /// </summary>
        public bool ShouldSave {get { return DataChanged; }}

        /// <summary>
        /// load data from the edited settings into the form
        /// </summary>
        public void    LoadData() {
            // This is set before any control is filled, so ShouldFlush reports true even if
            // loading throws part way through, until OnInit clears it on failure.
            DataLoaded = true;
            importFolderTextBox                 .Text = editedSettings.ImportSourceDefinition.Folder;
            // The stored sort mode becomes the selected item.
            plugInMain.ScanToPDFInstance.LoadListControl<FileCompareMode>(sortFileModeComboBox, fileCompareModeKeyValueDictionary, editedSettings.ImportSourceDefinition.FileSortMode);
            fileSortAscendingCheckBox         .Checked = editedSettings.ImportSourceDefinition.AscendingSort;
            // A stored count above 10000 or below 0 also throws here, leaving every later control
            // unloaded.
            maxNumberOfFilesNnumericUpDown      .Value = editedSettings.ImportSourceDefinition.MaxNumberOfFilesToImport;
            fileFilterTextBox                    .Text = editedSettings.ImportSourceDefinition.FileFilter;
            subFoldersCheckBox                .Checked = editedSettings.ImportSourceDefinition.ImportSubFolders;

            // The unresolved form of the backup folder is shown, so the user edits the text as
            // stored rather than an expanded path.
            backupFolderTextBox                  .Text = editedSettings.UnresolvedBackupFolder;
            autoCreateFolderCheckBox.Checked           = editedSettings.AutoCreateFolder;             
            deleteFilesFromSourceFolderCheckBox.Checked = editedSettings.DeleteFilesFromSourceFolder;

            plugInMain.ScanToPDFInstance.LoadListControl<OperatingMode>(operatingModeComboBox    , operatingModeKeyValueDictionary, editedSettings.OperatingMode);
            plugInMain.ScanToPDFInstance.LoadListControl<CopyMode>(copyModeComboBox         , copyModeKeyValueDictionary, editedSettings.CopyMode);

            // OnInit calls RefreshButtons after LoadData, which sets Enabled again from the mode
            // selected in the combo box.
            IntervalUpDown.Enabled                     = editedSettings.OperatingModeIsManual;
            // An out-of-range interval is ignored here, so the control keeps its previous value.
            // For example, a stored 0 leaves the designer default of 30, and a later FlushData
            // saves 30.
            try {IntervalUpDown.Value                  = editedSettings.ImportTimerInterval;} catch { }
            autoStartAtStartup.Checked                 = editedSettings.AutoStartOnStartup;
            // No guard here, unlike the interval: a stored value above 3600 or below 0 throws.
            // OnInit swallows the exception, so the controls after it keep their designer defaults,
            // and the page is then not flushed.
            fileAccessElapsedNumericUpDown.Value       = editedSettings.FileAccessElapsed;
            skipIfCannotAccessNumericUpDown.Value      = editedSettings.SkipFileIfNoAccessFor;
        }

        /// <summary>
        /// retrieve data from the form and save in the instance of <see cref="AutoFileImportSettings"/> used to save values to disk.
        /// </summary>
        public void    FlushData() {
            // Set on every flush whether or not a value differs, so ShouldSave is true after any
            // apply of a loaded page.
            DataChanged = true;
            editedSettings.ImportSourceDefinition.Folder                  = importFolderTextBox.Text;
            // The enum casts unbox SelectedValue, so they rely on LoadListControl having bound
            // each combo box with a selected enum value.
            editedSettings.ImportSourceDefinition.FileSortMode            = (FileCompareMode)sortFileModeComboBox.SelectedValue;
            editedSettings.ImportSourceDefinition.AscendingSort       = fileSortAscendingCheckBox.Checked;
            // The casts from decimal drop any fraction. The controls use no decimal places, so
            // their values are whole numbers anyway.
            editedSettings.ImportSourceDefinition.MaxNumberOfFilesToImport   = (int)maxNumberOfFilesNnumericUpDown.Value;
            editedSettings.ImportSourceDefinition.FileFilter              = fileFilterTextBox.Text;
            editedSettings.ImportSourceDefinition.ImportSubFolders              = subFoldersCheckBox.Checked;

            editedSettings.UnresolvedBackupFolder        = backupFolderTextBox.Text;
            editedSettings.OperatingMode                 = (OperatingMode)operatingModeComboBox.SelectedValue;
            editedSettings.CopyMode                      = (CopyMode)copyModeComboBox.SelectedValue;
            editedSettings.AutoCreateFolder              = autoCreateFolderCheckBox.Checked;           
            editedSettings.DeleteFilesFromSourceFolder   = deleteFilesFromSourceFolderCheckBox.Checked;

            editedSettings.ImportTimerInterval           = (int)IntervalUpDown.Value;
            editedSettings.AutoStartOnStartup            = autoStartAtStartup.Checked;
            editedSettings.FileAccessElapsed             = (int)fileAccessElapsedNumericUpDown.Value;
            editedSettings.SkipFileIfNoAccessFor         = (int)skipIfCannotAccessNumericUpDown.Value;
        }

    #region Event Handlers 
        private void CmdBrowseForFolderButtonClick(object sender, EventArgs e) {
            // Both browse buttons use this handler: the capture-folder button fills the import
            // folder, and any other sender fills the backup folder.
            if (sender == cmdBrowseCaptureFolder)
                BrowseForFolder(plugInMain.ScanToPDFInstance.Localiser.ResourceString("Dialog.BrowseForFolder.ChooseScanFolder"), importFolderTextBox);
            else
                BrowseForFolder(plugInMain.ScanToPDFInstance.Localiser.ResourceString("Dialog.BrowseForFolder.ChooseSaveFolder"), backupFolderTextBox);
        }

        private void operatingModeComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            RefreshButtons();
        }

        private void BrowseForFolder(string caption, TextBox textBox) {
            // The dialog opens at the path already typed in the box.
            var folderBrowserDialog = new FolderBrowserDialog{
                SelectedPath = textBox.Text
            ,   Description  = caption
            };
            // Cancelling leaves the text box unchanged.
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                textBox.Text = folderBrowserDialog.SelectedPath;
        }
    #endregion
    #region Internal Properties
        private OperatingMode CurrentEditOperatingMode {
            get {
                var operatingMode = OperatingMode.None;
                // Unboxing a null or non-enum SelectedValue throws. The exception is swallowed, so
                // an empty box reads as None.
                try { operatingMode = (OperatingMode)operatingModeComboBox.SelectedValue; } catch { }
                return operatingMode;
            }
        }

        private CopyMode CurrentEditCopyMode {
            get {
                var copyMode = CopyMode.MakeUniqueFileNameUsingIncrementSuffix;
                // Same fallback as the operating mode, with the unique-file-name copy mode as the
                // default.
                try { copyMode = (CopyMode)copyModeComboBox.SelectedValue; } catch { }
                return copyMode;
            }
        }

        private void RefreshButtons() {
            // Only the timer mode uses an interval, so the interval control is enabled for Timer
            // and disabled for None and Watch.
            IntervalUpDown.Enabled      = CurrentEditOperatingMode == OperatingMode.Timer;
        }

        bool IScanToPDFPropertyPage.IsDisposed {
            // Explicit interface member that reports the control's own disposed state to the host.
            get { return base.IsDisposed; }
        }
    #endregion
    }
}
