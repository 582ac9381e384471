/*
 * Builds the dialog in code from the document's event arguments and the save options: one radio
 * button per enabled AppendChoice, laid out 28 pixels apart, with a page number box beside
 * InsertAfterPage. Checking a button runs ChoiceChanged, which enables that box only for
 * InsertAfterPage; after ShowDialog the caller reads AppendChoice and InsertAfterPageNumber.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ScanToPDF.Plugin;

namespace ScanToPDF
{
    /// <summary>
    /// Asked when the output file exists already and its format takes several pages: insert the
    /// new pages at the start, at the end or after a page, or overwrite the file. Only the
    /// choices enabled in the save options are offered.
    /// </summary>
    public class FileAppendDialog : Form
    {
        private Label fileLabel;
        private readonly List<RadioButton> choiceButtons = new List<RadioButton>();
        private NumericUpDown pageNumberUpDown;
        private Button okButton;
        private Button cancelButton;

        public FileAppendDialog(DocumentJobEventArgs evArgs, SaveOptionsDefinition saveOptionsDefinition)
        {
            var localiser = evArgs.ScanToPDFInstance.Localiser;
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            fileLabel = new Label();
            fileLabel.Text = evArgs.Document.OutputFilePath;
            fileLabel.AutoEllipsis = true;
            fileLabel.Location = new Point(12, 12);
            fileLabel.Size = new Size(360, 20);
            Controls.Add(fileLabel);

            // Rows start at 40 and grow by 28: with three choices offered, y ends at 124, the
            // buttons sit at 132 and the client area is 168 high.
            int y = 40;
            foreach (AppendChoice choice in Enum.GetValues(typeof(AppendChoice)))
            {
                // AppendChoicesEnabled is a bit mask of the AppendChoice values.
                if ((saveOptionsDefinition.AppendChoicesEnabled & (int)choice) == 0)
                {
                    // A choice whose value is 0 is never offered, since masking with 0 always
                    // gives 0.
                    continue;
                }
                var radioButton = new RadioButton();
                radioButton.Text = localiser.ResourceString("AppendChoice." + choice.ToString() + ".DisplayString");
                radioButton.Tag = choice;
                // Checked is set before the CheckedChanged handler is attached, so this first
                // check does not run ChoiceChanged.
                radioButton.Checked = (choice == evArgs.Document.AppendChoice);
                radioButton.Location = new Point(12, y);
                radioButton.Size = new Size(250, 24);
                radioButton.CheckedChanged += new EventHandler(ChoiceChanged);
                choiceButtons.Add(radioButton);
                Controls.Add(radioButton);

                if (choice == AppendChoice.InsertAfterPage)
                {
                    pageNumberUpDown = new NumericUpDown();
                    pageNumberUpDown.Minimum = 0;
                    pageNumberUpDown.Maximum = int.MaxValue;
                    // Clamped to 0 because setting a Value below Minimum throws
                    // ArgumentOutOfRangeException.
                    pageNumberUpDown.Value = Math.Max(0, evArgs.Document.InsertionPageNumber);
                    pageNumberUpDown.Location = new Point(270, y);
                    pageNumberUpDown.Size = new Size(100, 20);
                    Controls.Add(pageNumberUpDown);
                }
                y += 28;
            }
            // When the document's own choice is not among those offered, the first shown one is
            // checked, so a choice is checked whenever any is offered.
            if (choiceButtons.Count > 0 && !choiceButtons.Exists(b => b.Checked))
            {
                choiceButtons[0].Checked = true;
            }
            // Sets the page number box's starting enabled state, which the checks above may not
            // have done.
            ChoiceChanged(this, EventArgs.Empty);

            okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(216, y + 8);

            cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(297, y + 8);

            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(384, y + 44);
        }

        private void ChoiceChanged(object sender, EventArgs e)
        {
            if (pageNumberUpDown != null)
            {
                // Reads the checked choice rather than the sender, since CheckedChanged fires for
                // the button being unchecked as well.
                pageNumberUpDown.Enabled = (AppendChoice == AppendChoice.InsertAfterPage);
            }
        }

        /// <summary>
        /// The choice that is checked.
        /// </summary>
        public AppendChoice AppendChoice
        {
            get
            {
                var checkedButton = choiceButtons.Find(b => b.Checked);
                // OverWrite when nothing is checked, as when the save options enable no choice.
                return checkedButton != null ? (AppendChoice)checkedButton.Tag : AppendChoice.OverWrite;
            }
        }

        /// <summary>
        /// The page after which the new pages go, read with InsertAfterPage.
        /// </summary>
        public int InsertAfterPageNumber
        {
            // 0 when InsertAfterPage is not offered; the cast cannot overflow since Maximum is
            // int.MaxValue.
            get { return pageNumberUpDown != null ? (int)pageNumberUpDown.Value : 0; }
        }
    }
}
