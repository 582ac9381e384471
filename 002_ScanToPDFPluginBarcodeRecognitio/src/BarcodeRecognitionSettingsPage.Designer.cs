namespace ScanToPDF.Plugin.BarcodeRecognition
{
	partial class BarcodeRecognitionSettingsPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.disableCheckBox = new System.Windows.Forms.CheckBox();
			this.bcOptionsTabControl = new System.Windows.Forms.TabControl();
			this.bcParamsTabPage = new System.Windows.Forms.TabPage();
			this.onTimeoutProceedWithLabel = new System.Windows.Forms.Label();
			this.onTimeoutProceedWithComboBox = new System.Windows.Forms.ComboBox();
			this.timeoutNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.labelTimeOut = new System.Windows.Forms.Label();
			this.errorCheckCheckBox = new System.Windows.Forms.CheckBox();
			this.barcodeDirectionComboBox = new System.Windows.Forms.CheckedListBox();
			this.labelBarCodeDirection = new System.Windows.Forms.Label();
			this.barcodeTypeComboBox = new System.Windows.Forms.CheckedListBox();
			this.labelBarcodeTypes = new System.Windows.Forms.Label();
			this.noRequestedLabel = new System.Windows.Forms.Label();
			this.noRequestedNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.regexCaptureTabPage = new System.Windows.Forms.TabPage();
			this.regexCaptureTextBox = new System.Windows.Forms.TextBox();
			this.actionScriptTabPage = new System.Windows.Forms.TabPage();
			this.actionScriptTextBox = new Vallator.Gui.SyntaxHighlighter.SyntaxRichTextBox();
			this.advancedTabPage = new System.Windows.Forms.TabPage();
			this.advancedOptions = new System.Windows.Forms.GroupBox();
			this.thresholdFixedRadioButton = new System.Windows.Forms.RadioButton();
			this.thresholdAutomaticRadioButton = new System.Windows.Forms.RadioButton();
			this.cbSharp = new System.Windows.Forms.CheckBox();
			this.quietZoneSizeLabel = new System.Windows.Forms.Label();
			this.cbDilate = new System.Windows.Forms.CheckBox();
			this.cbErode = new System.Windows.Forms.CheckBox();
			this.quietZoneSizeComboBox = new System.Windows.Forms.ComboBox();
			this.cbDespeckle = new System.Windows.Forms.CheckBox();
			this.granularityNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.labelGranularity = new System.Windows.Forms.Label();
			this.advancedModeButton = new System.Windows.Forms.Button();
			this.thresholdAdaptiveRadioButton = new System.Windows.Forms.RadioButton();
			this.bcOptionsTabControl.SuspendLayout();
			this.bcParamsTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeoutNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.noRequestedNumericUpDown)).BeginInit();
			this.regexCaptureTabPage.SuspendLayout();
			this.actionScriptTabPage.SuspendLayout();
			this.advancedTabPage.SuspendLayout();
			this.advancedOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.granularityNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// disableCheckBox
			// 
			this.disableCheckBox.Location = new System.Drawing.Point(6, 5);
			this.disableCheckBox.Name = "disableCheckBox";
			this.disableCheckBox.Size = new System.Drawing.Size(342, 17);
			this.disableCheckBox.TabIndex = 6;
			this.disableCheckBox.UseVisualStyleBackColor = true;
			this.disableCheckBox.CheckedChanged += new System.EventHandler(this.disableCheckBox_CheckedChanged);
			// 
			// bcOptionsTabControl
			// 
			this.bcOptionsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.bcOptionsTabControl.Controls.Add(this.bcParamsTabPage);
			this.bcOptionsTabControl.Controls.Add(this.regexCaptureTabPage);
			this.bcOptionsTabControl.Controls.Add(this.actionScriptTabPage);
			this.bcOptionsTabControl.Controls.Add(this.advancedTabPage);
			this.bcOptionsTabControl.Location = new System.Drawing.Point(3, 28);
			this.bcOptionsTabControl.Name = "bcOptionsTabControl";
			this.bcOptionsTabControl.SelectedIndex = 0;
			this.bcOptionsTabControl.Size = new System.Drawing.Size(696, 355);
			this.bcOptionsTabControl.TabIndex = 8;
			// 
			// bcParamsTabPage
			// 
			this.bcParamsTabPage.BackColor = System.Drawing.SystemColors.Control;
			this.bcParamsTabPage.Controls.Add(this.onTimeoutProceedWithLabel);
			this.bcParamsTabPage.Controls.Add(this.onTimeoutProceedWithComboBox);
			this.bcParamsTabPage.Controls.Add(this.timeoutNumericUpDown);
			this.bcParamsTabPage.Controls.Add(this.labelTimeOut);
			this.bcParamsTabPage.Controls.Add(this.errorCheckCheckBox);
			this.bcParamsTabPage.Controls.Add(this.barcodeDirectionComboBox);
			this.bcParamsTabPage.Controls.Add(this.labelBarCodeDirection);
			this.bcParamsTabPage.Controls.Add(this.barcodeTypeComboBox);
			this.bcParamsTabPage.Controls.Add(this.labelBarcodeTypes);
			this.bcParamsTabPage.Controls.Add(this.noRequestedLabel);
			this.bcParamsTabPage.Controls.Add(this.noRequestedNumericUpDown);
			this.bcParamsTabPage.Location = new System.Drawing.Point(4, 22);
			this.bcParamsTabPage.Name = "bcParamsTabPage";
			this.bcParamsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.bcParamsTabPage.Size = new System.Drawing.Size(688, 329);
			this.bcParamsTabPage.TabIndex = 0;
			// 
			// onTimeoutProceedWithLabel
			// 
			this.onTimeoutProceedWithLabel.Location = new System.Drawing.Point(234, 274);
			this.onTimeoutProceedWithLabel.Name = "onTimeoutProceedWithLabel";
			this.onTimeoutProceedWithLabel.Size = new System.Drawing.Size(158, 18);
			this.onTimeoutProceedWithLabel.TabIndex = 54;
			this.onTimeoutProceedWithLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// onTimeoutProceedWithComboBox
			// 
			this.onTimeoutProceedWithComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.onTimeoutProceedWithComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.onTimeoutProceedWithComboBox.Location = new System.Drawing.Point(398, 272);
			this.onTimeoutProceedWithComboBox.Name = "onTimeoutProceedWithComboBox";
			this.onTimeoutProceedWithComboBox.Size = new System.Drawing.Size(284, 21);
			this.onTimeoutProceedWithComboBox.TabIndex = 9;
			// 
			// timeoutNumericUpDown
			// 
			this.timeoutNumericUpDown.Location = new System.Drawing.Point(172, 273);
			this.timeoutNumericUpDown.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
			this.timeoutNumericUpDown.Name = "timeoutNumericUpDown";
			this.timeoutNumericUpDown.Size = new System.Drawing.Size(59, 20);
			this.timeoutNumericUpDown.TabIndex = 8;
			// 
			// labelTimeOut
			// 
			this.labelTimeOut.Location = new System.Drawing.Point(6, 276);
			this.labelTimeOut.Name = "labelTimeOut";
			this.labelTimeOut.Size = new System.Drawing.Size(161, 41);
			this.labelTimeOut.TabIndex = 51;
			// 
			// errorCheckCheckBox
			// 
			this.errorCheckCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.errorCheckCheckBox.Location = new System.Drawing.Point(175, 145);
			this.errorCheckCheckBox.Name = "errorCheckCheckBox";
			this.errorCheckCheckBox.Size = new System.Drawing.Size(505, 21);
			this.errorCheckCheckBox.TabIndex = 2;
			// 
			// barcodeDirectionComboBox
			// 
			this.barcodeDirectionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.barcodeDirectionComboBox.CheckOnClick = true;
			this.barcodeDirectionComboBox.Location = new System.Drawing.Point(172, 172);
			this.barcodeDirectionComboBox.Name = "barcodeDirectionComboBox";
			this.barcodeDirectionComboBox.Size = new System.Drawing.Size(510, 64);
			this.barcodeDirectionComboBox.TabIndex = 3;
			// 
			// labelBarCodeDirection
			// 
			this.labelBarCodeDirection.Location = new System.Drawing.Point(6, 172);
			this.labelBarCodeDirection.Name = "labelBarCodeDirection";
			this.labelBarCodeDirection.Size = new System.Drawing.Size(161, 20);
			this.labelBarCodeDirection.TabIndex = 47;
			// 
			// barcodeTypeComboBox
			// 
			this.barcodeTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.barcodeTypeComboBox.CheckOnClick = true;
			this.barcodeTypeComboBox.Location = new System.Drawing.Point(172, 1);
			this.barcodeTypeComboBox.MultiColumn = true;
			this.barcodeTypeComboBox.Name = "barcodeTypeComboBox";
			this.barcodeTypeComboBox.Size = new System.Drawing.Size(510, 139);
			this.barcodeTypeComboBox.TabIndex = 1;
			// 
			// labelBarcodeTypes
			// 
			this.labelBarcodeTypes.Location = new System.Drawing.Point(6, 3);
			this.labelBarcodeTypes.Name = "labelBarcodeTypes";
			this.labelBarcodeTypes.Size = new System.Drawing.Size(161, 20);
			this.labelBarcodeTypes.TabIndex = 45;
			// 
			// noRequestedLabel
			// 
			this.noRequestedLabel.Location = new System.Drawing.Point(6, 247);
			this.noRequestedLabel.Name = "noRequestedLabel";
			this.noRequestedLabel.Size = new System.Drawing.Size(161, 20);
			this.noRequestedLabel.TabIndex = 48;
			this.noRequestedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// noRequestedNumericUpDown
			// 
			this.noRequestedNumericUpDown.Location = new System.Drawing.Point(172, 247);
			this.noRequestedNumericUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.noRequestedNumericUpDown.Name = "noRequestedNumericUpDown";
			this.noRequestedNumericUpDown.Size = new System.Drawing.Size(60, 20);
			this.noRequestedNumericUpDown.TabIndex = 4;
			// 
			// regexCaptureTabPage
			// 
			this.regexCaptureTabPage.Controls.Add(this.regexCaptureTextBox);
			this.regexCaptureTabPage.Location = new System.Drawing.Point(4, 22);
			this.regexCaptureTabPage.Name = "regexCaptureTabPage";
			this.regexCaptureTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.regexCaptureTabPage.Size = new System.Drawing.Size(688, 329);
			this.regexCaptureTabPage.TabIndex = 1;
			// 
			// regexCaptureTextBox
			// 
			this.regexCaptureTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.regexCaptureTextBox.Location = new System.Drawing.Point(3, 3);
			this.regexCaptureTextBox.Multiline = true;
			this.regexCaptureTextBox.Name = "regexCaptureTextBox";
			this.regexCaptureTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.regexCaptureTextBox.Size = new System.Drawing.Size(682, 323);
			this.regexCaptureTextBox.TabIndex = 1;
			// 
			// actionScriptTabPage
			// 
			this.actionScriptTabPage.Controls.Add(this.actionScriptTextBox);
			this.actionScriptTabPage.Location = new System.Drawing.Point(4, 22);
			this.actionScriptTabPage.Name = "actionScriptTabPage";
			this.actionScriptTabPage.Size = new System.Drawing.Size(688, 329);
			this.actionScriptTabPage.TabIndex = 2;
			this.actionScriptTabPage.UseVisualStyleBackColor = true;
			// 
			// actionScriptTextBox
			// 
			this.actionScriptTextBox.AcceptsTab = true;
			this.actionScriptTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.actionScriptTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.actionScriptTextBox.Location = new System.Drawing.Point(0, 0);
			this.actionScriptTextBox.Name = "actionScriptTextBox";
			this.actionScriptTextBox.Size = new System.Drawing.Size(688, 329);
			this.actionScriptTextBox.TabIndex = 2;
			this.actionScriptTextBox.Text = "";
			// 
			// advancedTabPage
			// 
			this.advancedTabPage.BackColor = System.Drawing.SystemColors.Control;
			this.advancedTabPage.Controls.Add(this.advancedOptions);
			this.advancedTabPage.Controls.Add(this.advancedModeButton);
			this.advancedTabPage.Location = new System.Drawing.Point(4, 22);
			this.advancedTabPage.Name = "advancedTabPage";
			this.advancedTabPage.Size = new System.Drawing.Size(688, 329);
			this.advancedTabPage.TabIndex = 3;
			// 
			// advancedOptions
			// 
			this.advancedOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.advancedOptions.Controls.Add(this.thresholdAdaptiveRadioButton);
			this.advancedOptions.Controls.Add(this.thresholdFixedRadioButton);
			this.advancedOptions.Controls.Add(this.thresholdAutomaticRadioButton);
			this.advancedOptions.Controls.Add(this.cbSharp);
			this.advancedOptions.Controls.Add(this.quietZoneSizeLabel);
			this.advancedOptions.Controls.Add(this.cbDilate);
			this.advancedOptions.Controls.Add(this.cbErode);
			this.advancedOptions.Controls.Add(this.quietZoneSizeComboBox);
			this.advancedOptions.Controls.Add(this.cbDespeckle);
			this.advancedOptions.Controls.Add(this.granularityNumericUpDown);
			this.advancedOptions.Controls.Add(this.labelGranularity);
			this.advancedOptions.Location = new System.Drawing.Point(175, 7);
			this.advancedOptions.Name = "advancedOptions";
			this.advancedOptions.Size = new System.Drawing.Size(507, 281);
			this.advancedOptions.TabIndex = 55;
			this.advancedOptions.TabStop = false;
			this.advancedOptions.Visible = false;
			// 
			// thresholdFixedRadioButton
			// 
			this.thresholdFixedRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.thresholdFixedRadioButton.Location = new System.Drawing.Point(10, 251);
			this.thresholdFixedRadioButton.Name = "thresholdFixedRadioButton";
			this.thresholdFixedRadioButton.Size = new System.Drawing.Size(490, 24);
			this.thresholdFixedRadioButton.TabIndex = 57;
			this.thresholdFixedRadioButton.TabStop = true;
			this.thresholdFixedRadioButton.UseVisualStyleBackColor = true;
			// 
			// thresholdAutomaticRadioButton
			// 
			this.thresholdAutomaticRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.thresholdAutomaticRadioButton.Location = new System.Drawing.Point(11, 187);
			this.thresholdAutomaticRadioButton.Name = "thresholdAutomaticRadioButton";
			this.thresholdAutomaticRadioButton.Size = new System.Drawing.Size(490, 24);
			this.thresholdAutomaticRadioButton.TabIndex = 55;
			this.thresholdAutomaticRadioButton.TabStop = true;
			this.thresholdAutomaticRadioButton.UseVisualStyleBackColor = true;
			// 
			// cbSharp
			// 
			this.cbSharp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSharp.Location = new System.Drawing.Point(10, 64);
			this.cbSharp.Name = "cbSharp";
			this.cbSharp.Size = new System.Drawing.Size(491, 19);
			this.cbSharp.TabIndex = 12;
			this.cbSharp.UseVisualStyleBackColor = true;
			// 
			// quietZoneSizeLabel
			// 
			this.quietZoneSizeLabel.Location = new System.Drawing.Point(7, 154);
			this.quietZoneSizeLabel.Name = "quietZoneSizeLabel";
			this.quietZoneSizeLabel.Size = new System.Drawing.Size(160, 21);
			this.quietZoneSizeLabel.TabIndex = 54;
			this.quietZoneSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbDilate
			// 
			this.cbDilate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDilate.Location = new System.Drawing.Point(10, 15);
			this.cbDilate.Name = "cbDilate";
			this.cbDilate.Size = new System.Drawing.Size(491, 19);
			this.cbDilate.TabIndex = 10;
			this.cbDilate.UseVisualStyleBackColor = true;
			// 
			// cbErode
			// 
			this.cbErode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbErode.Location = new System.Drawing.Point(10, 91);
			this.cbErode.Name = "cbErode";
			this.cbErode.Size = new System.Drawing.Size(491, 19);
			this.cbErode.TabIndex = 14;
			this.cbErode.UseVisualStyleBackColor = true;
			// 
			// quietZoneSizeComboBox
			// 
			this.quietZoneSizeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.quietZoneSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.quietZoneSizeComboBox.ItemHeight = 13;
			this.quietZoneSizeComboBox.Location = new System.Drawing.Point(174, 154);
			this.quietZoneSizeComboBox.Name = "quietZoneSizeComboBox";
			this.quietZoneSizeComboBox.Size = new System.Drawing.Size(327, 21);
			this.quietZoneSizeComboBox.TabIndex = 7;
			// 
			// cbDespeckle
			// 
			this.cbDespeckle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDespeckle.Location = new System.Drawing.Point(10, 39);
			this.cbDespeckle.Name = "cbDespeckle";
			this.cbDespeckle.Size = new System.Drawing.Size(491, 19);
			this.cbDespeckle.TabIndex = 11;
			this.cbDespeckle.UseVisualStyleBackColor = true;
			// 
			// granularityNumericUpDown
			// 
			this.granularityNumericUpDown.Location = new System.Drawing.Point(174, 120);
			this.granularityNumericUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.granularityNumericUpDown.Name = "granularityNumericUpDown";
			this.granularityNumericUpDown.Size = new System.Drawing.Size(59, 20);
			this.granularityNumericUpDown.TabIndex = 15;
			// 
			// labelGranularity
			// 
			this.labelGranularity.Location = new System.Drawing.Point(8, 120);
			this.labelGranularity.Name = "labelGranularity";
			this.labelGranularity.Size = new System.Drawing.Size(161, 20);
			this.labelGranularity.TabIndex = 46;
			this.labelGranularity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// advancedModeButton
			// 
			this.advancedModeButton.Location = new System.Drawing.Point(9, 12);
			this.advancedModeButton.Name = "advancedModeButton";
			this.advancedModeButton.Size = new System.Drawing.Size(161, 23);
			this.advancedModeButton.TabIndex = 56;
			this.advancedModeButton.UseVisualStyleBackColor = true;
			this.advancedModeButton.Click += new System.EventHandler(this.advancedModeButton_Click);
			// 
			// thresholdAdaptiveRadioButton
			// 
			this.thresholdAdaptiveRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.thresholdAdaptiveRadioButton.Location = new System.Drawing.Point(11, 219);
			this.thresholdAdaptiveRadioButton.Name = "thresholdAdaptiveRadioButton";
			this.thresholdAdaptiveRadioButton.Size = new System.Drawing.Size(490, 24);
			this.thresholdAdaptiveRadioButton.TabIndex = 56;
			this.thresholdAdaptiveRadioButton.TabStop = true;
			this.thresholdAdaptiveRadioButton.UseVisualStyleBackColor = true;
			// 
			// BarcodeRecognitionSettingsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.bcOptionsTabControl);
			this.Controls.Add(this.disableCheckBox);
			this.Name = "BarcodeRecognitionSettingsPage";
			this.Size = new System.Drawing.Size(707, 386);
			this.bcOptionsTabControl.ResumeLayout(false);
			this.bcParamsTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timeoutNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.noRequestedNumericUpDown)).EndInit();
			this.regexCaptureTabPage.ResumeLayout(false);
			this.regexCaptureTabPage.PerformLayout();
			this.actionScriptTabPage.ResumeLayout(false);
			this.advancedTabPage.ResumeLayout(false);
			this.advancedOptions.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.granularityNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox disableCheckBox;
		private System.Windows.Forms.TabControl bcOptionsTabControl;
		private System.Windows.Forms.TabPage bcParamsTabPage;
		private System.Windows.Forms.CheckBox errorCheckCheckBox;
		private System.Windows.Forms.CheckedListBox barcodeDirectionComboBox;
		private System.Windows.Forms.Label labelBarCodeDirection;
		private System.Windows.Forms.CheckedListBox barcodeTypeComboBox;
		private System.Windows.Forms.Label labelBarcodeTypes;
		private System.Windows.Forms.Label noRequestedLabel;
		private System.Windows.Forms.NumericUpDown noRequestedNumericUpDown;
		private System.Windows.Forms.TabPage regexCaptureTabPage;
		private System.Windows.Forms.TextBox regexCaptureTextBox;
		private System.Windows.Forms.TabPage actionScriptTabPage;
		private Vallator.Gui.SyntaxHighlighter.SyntaxRichTextBox actionScriptTextBox;
		private System.Windows.Forms.NumericUpDown timeoutNumericUpDown;
		private System.Windows.Forms.Label labelTimeOut;
		private System.Windows.Forms.Label onTimeoutProceedWithLabel;
		private System.Windows.Forms.ComboBox onTimeoutProceedWithComboBox;
		private System.Windows.Forms.TabPage advancedTabPage;
		private System.Windows.Forms.GroupBox advancedOptions;
		private System.Windows.Forms.RadioButton thresholdFixedRadioButton;
		private System.Windows.Forms.RadioButton thresholdAutomaticRadioButton;
		private System.Windows.Forms.CheckBox cbSharp;
		private System.Windows.Forms.Label quietZoneSizeLabel;
		private System.Windows.Forms.CheckBox cbDilate;
		private System.Windows.Forms.CheckBox cbErode;
		private System.Windows.Forms.ComboBox quietZoneSizeComboBox;
		private System.Windows.Forms.CheckBox cbDespeckle;
		private System.Windows.Forms.NumericUpDown granularityNumericUpDown;
		private System.Windows.Forms.Label labelGranularity;
		private System.Windows.Forms.Button advancedModeButton;
		private System.Windows.Forms.RadioButton thresholdAdaptiveRadioButton;


	}
}
