/*
 * A Windows Forms panel that edits one FileNamer. LoadFromFilenamer copies the settings into the
 * controls, and SaveToFilenamer copies them back. Both combo boxes are filled through the host's
 * LoadListControl from dictionaries keyed by enum value. The display texts in those dictionaries
 * start empty until LoadLanguageDependentResources fills them and rebuilds the lists, keeping the
 * current selection. The isErrorCase flag passed at load time picks a shorter on-error list
 * without ErrorCase. The public plugInMain field must be set before loading, localising, browsing
 * or pattern autocomplete run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ScanToPDF;
using Vallator.Core.Localisation;
using Vallator.Gui.Intellisense;

namespace ScanToPDF.Plugin.FileNamer
{
    public class FileNamerUserControl : UserControl, ILocalisable
    {
        /// <summary>
        /// Set by LoadFromFilenamer and read again whenever the language is reloaded, so both list
        /// rebuilds use the same set of on-error options.
        /// </summary>
        private bool isErrorCase = false;
        /// <summary>
        /// A public delegate field raised from onErrorProceedWithComboBox_SelectedIndexChanged with
        /// the combo box as sender; while null, selection changes are not forwarded.
        /// </summary>
        public EventHandler OnErrorProceedWithSelectedIndexChanged;
        private CheckBox onlySubFoldersCheckBox;
        private Label labelFileFormat;
        private CheckBox autoCreateFolderCheckBox;
        private Button cmdBrowseForFolderButton;
        private IntelliTextBox fileFormatTextBox;
        private CheckBox showFileSaveDialogCheckBox;
        private CheckBox showAppendChoiceDialogCheckBox;
        private Label labelAppendChoice;
        private ComboBox appendChoiceComboBox;
        /// <summary>
        /// The keys set in the constructor decide which choices appear in the list; localisation
        /// only replaces their display texts.
        /// </summary>
        private IDictionary<AppendChoice, string> appendChoiceKeyValueDictionary;
        private Label postFormatLabel;
        private IntelliTextBox postFormatIntelliTextBox;
        private CheckBox postFormattingCheckBox;
        private ComboBox onErrorProceedWithComboBox;
        private Label onErrorProceedWithLabel;
        /// <summary>
        /// The full list of on-error actions, used when isErrorCase is false.
        /// </summary>
        private IDictionary<ProceedWithAction, string> onErrorProceedWithActionValueDictionary;
        /// <summary>
        /// The same list without ErrorCase, used when isErrorCase is true.
        /// </summary>
        private IDictionary<ProceedWithAction, string> onErrorProceedWithAction2ValueDictionary;

        /// <summary>
        /// Assigned from outside after construction; the methods that reach the host use it without
        /// a null check.
        /// </summary>
        public PlugInMain plugInMain;

        public FileNamerUserControl()
        {
            // The dictionaries are built with empty texts before InitializeComponent, so they
            // exist before any load or localisation call fills the combo boxes.
            this.appendChoiceKeyValueDictionary = new Dictionary<AppendChoice, string>();
            this.appendChoiceKeyValueDictionary.Add(AppendChoice.InsertAtStart, string.Empty);
            this.appendChoiceKeyValueDictionary.Add(AppendChoice.InsertAfterPage, string.Empty);
            this.appendChoiceKeyValueDictionary.Add(AppendChoice.InsertAtEnd, string.Empty);
            this.appendChoiceKeyValueDictionary.Add(AppendChoice.OverWrite, string.Empty);

            this.onErrorProceedWithActionValueDictionary = new Dictionary<ProceedWithAction, string>();
            this.onErrorProceedWithActionValueDictionary.Add(ProceedWithAction.ErrorCase, string.Empty);
            this.onErrorProceedWithActionValueDictionary.Add(ProceedWithAction.SaveAsDialog, string.Empty);
            this.onErrorProceedWithActionValueDictionary.Add(ProceedWithAction.CancelSave, string.Empty);

            this.onErrorProceedWithAction2ValueDictionary = new Dictionary<ProceedWithAction, string>();
            this.onErrorProceedWithAction2ValueDictionary.Add(ProceedWithAction.SaveAsDialog, string.Empty);
            this.onErrorProceedWithAction2ValueDictionary.Add(ProceedWithAction.CancelSave, string.Empty);

            this.InitializeComponent();
        }


        /// <summary>
        /// Lays out the controls. Both pattern boxes share PopulateList for autocomplete, the
        /// post-format checkbox toggles its text box, and the browse button writes into
        /// fileFormatTextBox.
        /// </summary>
        private void InitializeComponent()
        {
            this.showFileSaveDialogCheckBox = new System.Windows.Forms.CheckBox();
            this.cmdBrowseForFolderButton = new System.Windows.Forms.Button();
            this.autoCreateFolderCheckBox = new System.Windows.Forms.CheckBox();
            this.labelFileFormat = new System.Windows.Forms.Label();
            this.onlySubFoldersCheckBox = new System.Windows.Forms.CheckBox();
            this.showAppendChoiceDialogCheckBox = new System.Windows.Forms.CheckBox();
            this.labelAppendChoice = new System.Windows.Forms.Label();
            this.appendChoiceComboBox = new System.Windows.Forms.ComboBox();
            this.postFormatLabel = new System.Windows.Forms.Label();
            this.postFormattingCheckBox = new System.Windows.Forms.CheckBox();
            this.onErrorProceedWithComboBox = new System.Windows.Forms.ComboBox();
            this.onErrorProceedWithLabel = new System.Windows.Forms.Label();
            this.postFormatIntelliTextBox = new global::Vallator.Gui.Intellisense.IntelliTextBox();
            this.fileFormatTextBox = new global::Vallator.Gui.Intellisense.IntelliTextBox();
            this.SuspendLayout();
            // 
            // showFileSaveDialogCheckBox
            // 
            this.showFileSaveDialogCheckBox.Location = new System.Drawing.Point(168, 34);
            this.showFileSaveDialogCheckBox.Name = "showFileSaveDialogCheckBox";
            this.showFileSaveDialogCheckBox.Size = new System.Drawing.Size(470, 18);
            this.showFileSaveDialogCheckBox.TabIndex = 2;
            // 
            // cmdBrowseForFolderButton
            // 
            this.cmdBrowseForFolderButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmdBrowseForFolderButton.Location = new System.Drawing.Point(526, 8);
            this.cmdBrowseForFolderButton.Name = "cmdBrowseForFolderButton";
            this.cmdBrowseForFolderButton.Size = new System.Drawing.Size(112, 20);
            this.cmdBrowseForFolderButton.TabIndex = 14;
            this.cmdBrowseForFolderButton.Click += new System.EventHandler(this.CmdBrowseForFolderButtonClick);
            // 
            // autoCreateFolderCheckBox
            // 
            this.autoCreateFolderCheckBox.Location = new System.Drawing.Point(168, 82);
            this.autoCreateFolderCheckBox.Name = "autoCreateFolderCheckBox";
            this.autoCreateFolderCheckBox.Size = new System.Drawing.Size(470, 18);
            this.autoCreateFolderCheckBox.TabIndex = 4;
            // 
            // labelFileFormat
            // 
            this.labelFileFormat.Location = new System.Drawing.Point(6, 8);
            this.labelFileFormat.Name = "labelFileFormat";
            this.labelFileFormat.Size = new System.Drawing.Size(161, 18);
            this.labelFileFormat.TabIndex = 20;
            this.labelFileFormat.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // onlySubFoldersCheckBox
            // 
            this.onlySubFoldersCheckBox.Location = new System.Drawing.Point(168, 58);
            this.onlySubFoldersCheckBox.Name = "onlySubFoldersCheckBox";
            this.onlySubFoldersCheckBox.Size = new System.Drawing.Size(470, 18);
            this.onlySubFoldersCheckBox.TabIndex = 3;
            // 
            // showAppendChoiceDialogCheckBox
            // 
            this.showAppendChoiceDialogCheckBox.Location = new System.Drawing.Point(168, 129);
            this.showAppendChoiceDialogCheckBox.Name = "showAppendChoiceDialogCheckBox";
            this.showAppendChoiceDialogCheckBox.Size = new System.Drawing.Size(470, 20);
            this.showAppendChoiceDialogCheckBox.TabIndex = 6;
            // 
            // labelAppendChoice
            // 
            this.labelAppendChoice.Location = new System.Drawing.Point(7, 103);
            this.labelAppendChoice.Name = "labelAppendChoice";
            this.labelAppendChoice.Size = new System.Drawing.Size(160, 21);
            this.labelAppendChoice.TabIndex = 23;
            this.labelAppendChoice.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // appendChoiceComboBox
            // 
            this.appendChoiceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.appendChoiceComboBox.Location = new System.Drawing.Point(168, 102);
            this.appendChoiceComboBox.Name = "appendChoiceComboBox";
            this.appendChoiceComboBox.Size = new System.Drawing.Size(188, 21);
            this.appendChoiceComboBox.TabIndex = 5;
            // 
            // postFormatLabel
            // 
            this.postFormatLabel.Location = new System.Drawing.Point(6, 188);
            this.postFormatLabel.Name = "postFormatLabel";
            this.postFormatLabel.Size = new System.Drawing.Size(156, 18);
            this.postFormatLabel.TabIndex = 20;
            this.postFormatLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // postFormattingCheckBox
            // 
            this.postFormattingCheckBox.Location = new System.Drawing.Point(169, 153);
            this.postFormattingCheckBox.Name = "postFormattingCheckBox";
            this.postFormattingCheckBox.Size = new System.Drawing.Size(470, 20);
            this.postFormattingCheckBox.TabIndex = 7;
            this.postFormattingCheckBox.CheckedChanged += new System.EventHandler(this.postFormattingCheckBox_CheckedChanged);
            // 
            // onErrorProceedWithComboBox
            // 
            this.onErrorProceedWithComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.onErrorProceedWithComboBox.Location = new System.Drawing.Point(168, 224);
            this.onErrorProceedWithComboBox.Name = "onErrorProceedWithComboBox";
            this.onErrorProceedWithComboBox.Size = new System.Drawing.Size(188, 21);
            this.onErrorProceedWithComboBox.TabIndex = 5;
            this.onErrorProceedWithComboBox.SelectedIndexChanged += new System.EventHandler(this.onErrorProceedWithComboBox_SelectedIndexChanged);
            // 
            // onErrorProceedWithLabel
            // 
            this.onErrorProceedWithLabel.Location = new System.Drawing.Point(7, 225);
            this.onErrorProceedWithLabel.Name = "onErrorProceedWithLabel";
            this.onErrorProceedWithLabel.Size = new System.Drawing.Size(160, 21);
            this.onErrorProceedWithLabel.TabIndex = 23;
            this.onErrorProceedWithLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // postFormatIntelliTextBox
            // 
            this.postFormatIntelliTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.postFormatIntelliTextBox.Location = new System.Drawing.Point(168, 188);
            this.postFormatIntelliTextBox.Name = "postFormatIntelliTextBox";
            this.postFormatIntelliTextBox.Size = new System.Drawing.Size(470, 20);
            this.postFormatIntelliTextBox.TabIndex = 3;
            this.postFormatIntelliTextBox.PopulateList += new EventHandler<PopulateListEventArgs>(this.PopulateList);
            // 
            // fileFormatTextBox
            // 
            this.fileFormatTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.fileFormatTextBox.Location = new System.Drawing.Point(168, 8);
            this.fileFormatTextBox.Name = "fileFormatTextBox";
            this.fileFormatTextBox.Size = new System.Drawing.Size(352, 20);
            this.fileFormatTextBox.TabIndex = 1;
            this.fileFormatTextBox.PopulateList += new EventHandler<PopulateListEventArgs>(this.PopulateList);
            // 
            // FileNamerUserControl
            // 
            this.Controls.Add(this.postFormattingCheckBox);
            this.Controls.Add(this.showAppendChoiceDialogCheckBox);
            this.Controls.Add(this.onErrorProceedWithLabel);
            this.Controls.Add(this.labelAppendChoice);
            this.Controls.Add(this.onErrorProceedWithComboBox);
            this.Controls.Add(this.appendChoiceComboBox);
            this.Controls.Add(this.autoCreateFolderCheckBox);
            this.Controls.Add(this.showFileSaveDialogCheckBox);
            this.Controls.Add(this.onlySubFoldersCheckBox);
            this.Controls.Add(this.cmdBrowseForFolderButton);
            this.Controls.Add(this.postFormatIntelliTextBox);
            this.Controls.Add(this.postFormatLabel);
            this.Controls.Add(this.fileFormatTextBox);
            this.Controls.Add(this.labelFileFormat);
            this.Name = "FileNamerUserControl";
            this.Size = new System.Drawing.Size(642, 255);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #region ILocalisable Members

        /// <summary>
        /// Load the current chosen language's resources
        /// </summary>
        public void LoadLanguageDependentResources(ILocaliser localiser)
        {
            // With a null localiser, no texts are set and neither list is rebuilt.
            if (localiser != null)
            {
                this.onlySubFoldersCheckBox.Text = localiser.ResourceString("Dialog.Preferences.OptionsTab.OnlySubFoldersCheckBox.Text");
                this.labelFileFormat.Text = localiser.ResourceString("FileNamer.FileFormat.Text");
                this.autoCreateFolderCheckBox.Text = localiser.ResourceString("Standard.AutoCreateFolderText");

                this.showFileSaveDialogCheckBox.Text = localiser.ResourceString("FileNamer.ShowFileSaveDialogCheck.Text");
                this.cmdBrowseForFolderButton.Text = localiser.ResourceString("Dialog.Preferences.BrowseFolder.Text");

                this.labelAppendChoice.Text = localiser.ResourceString("Dialog.Preferences.OptionsTab.LabelAppendChoice.Text");
                this.showAppendChoiceDialogCheckBox.Text = localiser.ResourceString("Dialog.Preferences.OptionsTab.ShowAppendChoiceDialog.Text");
                this.postFormattingCheckBox.Text = localiser.ResourceString("FileNamer.PostFormatOption.Text");
                this.postFormatLabel.Text = localiser.ResourceString("FileNamer.PostFormat.Text");

                this.appendChoiceKeyValueDictionary[AppendChoice.InsertAtStart] = localiser.ResourceString("AppendChoice.InsertAtStart.DisplayString");
                this.appendChoiceKeyValueDictionary[AppendChoice.InsertAfterPage] = localiser.ResourceString("AppendChoice.InsertAfterPage.DisplayString");
                this.appendChoiceKeyValueDictionary[AppendChoice.InsertAtEnd] = localiser.ResourceString("AppendChoice.InsertAtEnd.DisplayString");
                this.appendChoiceKeyValueDictionary[AppendChoice.OverWrite] = localiser.ResourceString("AppendChoice.OverWrite.DisplayString");

                // Keeps the current selection across the rebuild; falls back to InsertAtEnd when
                // nothing is selected or the selected value will not cast to AppendChoice.
                AppendChoice appendChoice = AppendChoice.InsertAtEnd;
                try
                {
                    if (appendChoiceComboBox.SelectedValue != null)
                    {
                        appendChoice = (AppendChoice)appendChoiceComboBox.SelectedValue;
                    }
                }
                catch
                {
                    //do nothing here
                }
                this.plugInMain.ScanToPDFInstance.LoadListControl<AppendChoice>(this.appendChoiceComboBox, this.appendChoiceKeyValueDictionary, appendChoice);

                this.onErrorProceedWithLabel.Text = localiser.ResourceString("FileNamer.ProceedWithActionLabel.Text");
                this.onErrorProceedWithActionValueDictionary[ProceedWithAction.ErrorCase] = localiser.ResourceString("FileNamer.ProceedWithAction.ErrorCase");
                this.onErrorProceedWithActionValueDictionary[ProceedWithAction.SaveAsDialog] = localiser.ResourceString("FileNamer.ProceedWithAction.SaveAsDialog");
                this.onErrorProceedWithActionValueDictionary[ProceedWithAction.CancelSave] = localiser.ResourceString("FileNamer.ProceedWithAction.CancelSave");
                this.onErrorProceedWithAction2ValueDictionary[ProceedWithAction.SaveAsDialog] = localiser.ResourceString("FileNamer.ProceedWithAction.SaveAsDialog");
                this.onErrorProceedWithAction2ValueDictionary[ProceedWithAction.CancelSave] = localiser.ResourceString("FileNamer.ProceedWithAction.CancelSave");

                // When nothing is selected, the fallback is SaveAsDialog in the error case,
                // because ErrorCase is not in that list; otherwise it is ErrorCase.
                ProceedWithAction onErrorProceedWithAction = isErrorCase ? ProceedWithAction.SaveAsDialog : ProceedWithAction.ErrorCase;
                try
                {
                    if (onErrorProceedWithComboBox.SelectedValue != null)
                    {
                        onErrorProceedWithAction = (ProceedWithAction)onErrorProceedWithComboBox.SelectedValue;
                    }
                }
                catch
                {
                    //do nothing here
                }
                // Rebuilds the list with the new texts, choosing the same dictionary that
                // LoadFromFilenamer used for this isErrorCase value.
                this.plugInMain.ScanToPDFInstance.LoadListControl<ProceedWithAction>(this.onErrorProceedWithComboBox, isErrorCase ? this.onErrorProceedWithAction2ValueDictionary : this.onErrorProceedWithActionValueDictionary, onErrorProceedWithAction);
            }
        }
        #endregion

        /// <summary>
        /// isErrorCase is stored first so that any later language reload rebuilds the same on-error
        /// list; EnableButtons runs last to match the post-format box to the loaded checkbox state.
        /// </summary>
        public void LoadFromFilenamer(FileNamer fNamer, bool isErrorCase)
        {
            this.isErrorCase = isErrorCase;

            this.onlySubFoldersCheckBox.Checked = fNamer.OnlySubFolders;
            this.showFileSaveDialogCheckBox.Checked = fNamer.ShowFileSaveDialog;
            this.autoCreateFolderCheckBox.Checked = fNamer.AutoCreateFolder;
            this.fileFormatTextBox.Text = fNamer.FileNameFormat;
            this.postFormattingCheckBox.Checked = fNamer.FileNamePostFormatEnabled;
            this.postFormatIntelliTextBox.Text = fNamer.FileNamePostFormat;
            this.showAppendChoiceDialogCheckBox.Checked = fNamer.ShowAppendChoiceDialog;
            this.plugInMain.ScanToPDFInstance.LoadListControl<AppendChoice>(this.appendChoiceComboBox, this.appendChoiceKeyValueDictionary, fNamer.AppendChoice);
            // Which dictionary is used decides whether ErrorCase can be chosen for this namer.
            this.plugInMain.ScanToPDFInstance.LoadListControl<ProceedWithAction>(this.onErrorProceedWithComboBox, isErrorCase ? this.onErrorProceedWithAction2ValueDictionary : this.onErrorProceedWithActionValueDictionary, fNamer.OnErrorProceedWith);

            this.EnableButtons();
        }


        /// <summary>
        /// Both combo boxes must have a selected value; a null SelectedValue cannot be unboxed into
        /// the enum properties and throws.
        /// </summary>
        public void SaveToFilenamer(FileNamer fNamer)
        {
            fNamer.OnlySubFolders = this.onlySubFoldersCheckBox.Checked;
            fNamer.ShowFileSaveDialog = this.showFileSaveDialogCheckBox.Checked;
            fNamer.AutoCreateFolder = this.autoCreateFolderCheckBox.Checked;
            fNamer.FileNameFormat = this.fileFormatTextBox.Text;

            fNamer.FileNamePostFormat = this.postFormatIntelliTextBox.Text;
            fNamer.FileNamePostFormatEnabled = this.postFormattingCheckBox.Checked;
            fNamer.AppendChoice = (AppendChoice)appendChoiceComboBox.SelectedValue;
            fNamer.ShowAppendChoiceDialog = this.showAppendChoiceDialogCheckBox.Checked;
            fNamer.OnErrorProceedWith = (ProceedWithAction)this.onErrorProceedWithComboBox.SelectedValue;
        }

        /// <summary>
        /// Get the proceed with action from the user control selection
        /// </summary>
        public ProceedWithAction OnErrorProceedWith
        {
            get
            {
                // Returned unchanged when nothing is selected, the value has another type, or
                // reading the selection throws.
                ProceedWithAction onErrorProceedWithAction = ProceedWithAction.SaveAsDialog;
                try
                {
                    if (onErrorProceedWithComboBox.SelectedValue != null)
                    {
                        object selectedObject = onErrorProceedWithComboBox.SelectedValue;
                        //If the dictionary has been doing things in its usual way it becomes
                        //the dictionaryEnum value
                        if (selectedObject is KeyValuePair<ProceedWithAction, string>)
                        {
                            onErrorProceedWithAction = ((KeyValuePair<ProceedWithAction, string>)selectedObject).Key;
                        }
                        else if (selectedObject is ProceedWithAction)
                        {
                            onErrorProceedWithAction = (ProceedWithAction)selectedObject;
                        }
                        //other wise it's either not a dictionary or not a value pair type dictionary
                        //in this case it's probably one of our enum values
                    }
                }
                catch
                {
                    //do nothing here
                }
                return onErrorProceedWithAction;
            }
        }

        private void EnableButtons()
        {
            // The post-format pattern can be edited only while its checkbox is ticked; this runs
            // on load and on every change of the checkbox.
            this.postFormatIntelliTextBox.Enabled = this.postFormattingCheckBox.Checked;
        }

        private void CmdBrowseForFolderButtonClick(object sender, EventArgs e)
        {
            // The dialog caption is the host's localised text, and the chosen folder goes into the
            // file format box.
            this.BrowseForFolder(this.plugInMain.ScanToPDFInstance.Localiser.ResourceString("Dialog.BrowseForFolder.ChooseSaveFolder"), this.fileFormatTextBox);
        }

        /// <summary>
        /// Brings up a dialog to browse for the folder 
        /// </summary>
        private void BrowseForFolder(string caption, TextBox textBox)
        {
            // The dialog opens at the box's current text, and an OK result replaces the whole
            // text, including any pattern, with the chosen folder path.
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.SelectedPath = textBox.Text;
            folderDialog.Description = caption;

            if (folderDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBox.Text = folderDialog.SelectedPath;
            }
        }

        private void PopulateList(object sender, PopulateListEventArgs e)
        {
            // Both pattern boxes offer the host's variable names as suggestions.
            e.Items = this.plugInMain.ScanToPDFInstance.VariableList.VariableNameList;
        }

        private void postFormattingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableButtons();
        }

        private void onErrorProceedWithComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Forwards the event only while a listener is attached; a null check guards the call.
            if (OnErrorProceedWithSelectedIndexChanged != null)
            {
                OnErrorProceedWithSelectedIndexChanged(sender, e);
            }
        }
    }
}
