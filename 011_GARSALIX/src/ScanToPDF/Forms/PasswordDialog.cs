/*
 * Builds a small modal form in code that shows the protected file's name and a masked text box
 * filled in with the password from the progress event; OK or Cancel set the dialog result and
 * close it, and Password then gives what was typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Vallator.ToolKit.PDF;

namespace ScanToPDF
{
    /// <summary>
    /// Asks for the password of a protected PDF file while the output document is built.
    /// </summary>
    public class PasswordDialog : Form
    {
        private Label fileLabel;
        private TextBox passwordTextBox;
        private Button okButton;
        private Button cancelButton;

        public PasswordDialog(PDFProgressEventArgs e)
        {
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);

            fileLabel = new Label();
            // AutoEllipsis cuts a long path to the 336-pixel label width and marks the cut with an
            // ellipsis.
            fileLabel.Text = e.FileName;
            fileLabel.AutoEllipsis = true;
            fileLabel.Location = new Point(12, 12);
            fileLabel.Size = new Size(336, 20);

            passwordTextBox = new TextBox();
            passwordTextBox.UseSystemPasswordChar = true;
            // Filled in with the password already in the event, so OK alone passes it back
            // unchanged.
            passwordTextBox.Text = e.Password;
            passwordTextBox.Location = new Point(12, 40);
            passwordTextBox.Size = new Size(336, 20);

            okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(192, 75);

            cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(273, 75);

            Controls.AddRange(new Control[] { fileLabel, passwordTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public string Password
        {
            // Read after the dialog closes; the text box still holds its text then, as ShowDialog
            // only hides the form, it does not dispose it.
            get { return passwordTextBox.Text; }
        }
    }
}
