/*
 * A settings panel that edits the save folder, file name format and three option flags of a
 * FileNamer. LoadFromFilenamer copies the values into the controls and SaveToFilenamer copies them
 * back. Nothing reaches the FileNamer in between, so edits are kept only if SaveToFilenamer is
 * called. Captions come from LoadLanguageDependentStuff, which reads resources through the
 * PlugInMain field, so that field must be set first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ScanToPDF.Plugin.FileNamer
{
	/// <summary>
	/// The FileNamer UserControl
	/// </summary>
	public class FileNamerUserControl : System.Windows.Forms.UserControl
	{
		#region Local Vars
		/// <summary>
		/// Owning plugin instance; GetResourceString is called on this field, so leaving it null
		/// makes LoadLanguageDependentStuff throw.
		/// </summary>
		public PlugInMain PlugInMain = null;

		#endregion

		#region Default Constructor
		public FileNamerUserControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		#region Private Variable Declarations
		private System.Windows.Forms.CheckBox onlySubFoldersCheckBox;
		private System.Windows.Forms.Label labelFileFormat;
		private System.Windows.Forms.TextBox saveFolderTextBox;
		private System.Windows.Forms.CheckBox autoCreateFolderCheckBox;
		private System.Windows.Forms.Button cmdBrowseForFolderButton;
		private System.Windows.Forms.Label labelSaveFolder;
		private System.Windows.Forms.TextBox fileFormatTextBox;
		private System.Windows.Forms.CheckBox showFileSaveDialogCheckBox;
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Controls sit at fixed pixel positions. The tab order runs: save folder text box, browse
		/// button, subfolders box, auto-create box, format text box, save dialog box.
		/// </summary>
		private void InitializeComponent()
		{
			this.showFileSaveDialogCheckBox = new System.Windows.Forms.CheckBox();
			this.fileFormatTextBox = new System.Windows.Forms.TextBox();
			this.labelSaveFolder = new System.Windows.Forms.Label();
			this.cmdBrowseForFolderButton = new System.Windows.Forms.Button();
			this.autoCreateFolderCheckBox = new System.Windows.Forms.CheckBox();
			this.saveFolderTextBox = new System.Windows.Forms.TextBox();
			this.labelFileFormat = new System.Windows.Forms.Label();
			this.onlySubFoldersCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// showFileSaveDialogCheckBox
			// 
			this.showFileSaveDialogCheckBox.Location = new System.Drawing.Point(168, 112);
			this.showFileSaveDialogCheckBox.Name = "showFileSaveDialogCheckBox";
			this.showFileSaveDialogCheckBox.Size = new System.Drawing.Size(352, 18);
			this.showFileSaveDialogCheckBox.TabIndex = 18;
			// 
			// fileFormatTextBox
			// 
			this.fileFormatTextBox.Location = new System.Drawing.Point(168, 80);
			this.fileFormatTextBox.Name = "fileFormatTextBox";
			this.fileFormatTextBox.Size = new System.Drawing.Size(352, 21);
			this.fileFormatTextBox.TabIndex = 17;
			this.fileFormatTextBox.Text = "";
			// 
			// labelSaveFolder
			// 
			this.labelSaveFolder.Location = new System.Drawing.Point(8, 8);
			this.labelSaveFolder.Name = "labelSaveFolder";
			this.labelSaveFolder.Size = new System.Drawing.Size(160, 18);
			this.labelSaveFolder.TabIndex = 19;
			this.labelSaveFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmdBrowseForFolderButton
			// 
			this.cmdBrowseForFolderButton.Location = new System.Drawing.Point(408, 8);
			this.cmdBrowseForFolderButton.Name = "cmdBrowseForFolderButton";
			this.cmdBrowseForFolderButton.Size = new System.Drawing.Size(112, 20);
			this.cmdBrowseForFolderButton.TabIndex = 14;
			this.cmdBrowseForFolderButton.Click += new System.EventHandler(this.CmdBrowseForFolderButtonClick);
			// 
			// autoCreateFolderCheckBox
			// 
			this.autoCreateFolderCheckBox.Location = new System.Drawing.Point(168, 56);
			this.autoCreateFolderCheckBox.Name = "autoCreateFolderCheckBox";
			this.autoCreateFolderCheckBox.Size = new System.Drawing.Size(352, 18);
			this.autoCreateFolderCheckBox.TabIndex = 16;
			// 
			// saveFolderTextBox
			// 
			this.saveFolderTextBox.Location = new System.Drawing.Point(168, 8);
			this.saveFolderTextBox.Name = "saveFolderTextBox";
			this.saveFolderTextBox.Size = new System.Drawing.Size(240, 21);
			this.saveFolderTextBox.TabIndex = 13;
			this.saveFolderTextBox.Text = "";
			// 
			// labelFileFormat
			// 
			this.labelFileFormat.Location = new System.Drawing.Point(8, 80);
			this.labelFileFormat.Name = "labelFileFormat";
			this.labelFileFormat.Size = new System.Drawing.Size(160, 18);
			this.labelFileFormat.TabIndex = 20;
			this.labelFileFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// onlySubFoldersCheckBox
			// 
			this.onlySubFoldersCheckBox.Location = new System.Drawing.Point(168, 32);
			this.onlySubFoldersCheckBox.Name = "onlySubFoldersCheckBox";
			this.onlySubFoldersCheckBox.Size = new System.Drawing.Size(352, 18);
			this.onlySubFoldersCheckBox.TabIndex = 15;
			// 
			// FileNamerUserControl
			// 
			this.Controls.Add(this.autoCreateFolderCheckBox);
			this.Controls.Add(this.showFileSaveDialogCheckBox);
			this.Controls.Add(this.onlySubFoldersCheckBox);
			this.Controls.Add(this.cmdBrowseForFolderButton);
			this.Controls.Add(this.fileFormatTextBox);
			this.Controls.Add(this.labelFileFormat);
			this.Controls.Add(this.saveFolderTextBox);
			this.Controls.Add(this.labelSaveFolder);
			this.Name = "FileNamerUserControl";
			this.Size = new System.Drawing.Size(524, 135);
			this.ResumeLayout(false);

		}
		#endregion

		#region Load Language Dependent Stuff
		public void LoadLanguageDependentStuff()
		{
			// Plugin-specific captions use the plugin's own resource keys, while the subfolders
			// box and browse button reuse keys from the host application's preferences dialog.
			this.labelSaveFolder.Text=PlugInMain.GetResourceString("Settings.SaveFolder.Text");
			this.onlySubFoldersCheckBox.Text=PlugInMain.ScanToPDFInstance.ResourceString("Dialog.Preferences.OptionsTab.OnlySubFoldersCheckBox.Text");
			this.labelFileFormat.Text=PlugInMain.GetResourceString("Settings.FileFormat.Text");
			this.autoCreateFolderCheckBox.Text=PlugInMain.GetResourceString("Settings.AutoCreateFolderCheck.Text");
			this.showFileSaveDialogCheckBox.Text=PlugInMain.GetResourceString("Settings.ShowFileSaveDialogCheck.Text");
			this.cmdBrowseForFolderButton.Text=PlugInMain.ScanToPDFInstance.ResourceString("Dialog.Preferences.BrowseFolder.Text");
		}
		#endregion

		#region Load and Save to FileNamer
		#region LoadFromFileNamer
		/// <summary>
		/// Fills the controls from the FileNamer; its Active flag has no control here and is not
		/// shown.
		/// </summary>
		public void LoadFromFilenamer(FileNamer fNamer)
		{
			this.saveFolderTextBox.Text=fNamer.SaveFolder;
			this.onlySubFoldersCheckBox.Checked=fNamer.OnlySubFolders;
			this.showFileSaveDialogCheckBox.Checked=fNamer.ShowFileSaveDialog;
			this.autoCreateFolderCheckBox.Checked=fNamer.AutoCreateFolder;
			this.fileFormatTextBox.Text=fNamer.FileNameFormat;
		}
		#endregion
		#region SaveToFileNamer
		/// <summary>
		/// Copies the controls back; Active is left as it was. The format is stored exactly as
		/// typed, so typing the increment token here switches on the FileNamer's DoIncrement.
		/// </summary>
		public void SaveToFilenamer(FileNamer fNamer)
		{
			fNamer.SaveFolder=this.saveFolderTextBox.Text;
			fNamer.OnlySubFolders=this.onlySubFoldersCheckBox.Checked;
			fNamer.ShowFileSaveDialog=this.showFileSaveDialogCheckBox.Checked;
			fNamer.AutoCreateFolder=this.autoCreateFolderCheckBox.Checked;
			fNamer.FileNameFormat=this.fileFormatTextBox.Text;
		}
		#endregion
		#endregion

		#region EventHandlers
		#region CmdBrowseForFolderButtonClick
		private void CmdBrowseForFolderButtonClick(object sender, System.EventArgs e)
		{
			BrowseForFolder(PlugInMain.ScanToPDFInstance.ResourceString("Dialog.BrowseForFolder.ChooseSaveFolder"), saveFolderTextBox);
		}
		#endregion
		#endregion

		#region BrowseForFolder
		private void BrowseForFolder(string caption, System.Windows.Forms.TextBox textBox)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = textBox.Text;
			dialog.Description = caption;
			// The text box changes only on OK, so cancelling keeps whatever path was typed.
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				textBox.Text = dialog.SelectedPath;
			}
		}
		#endregion
	}
}
