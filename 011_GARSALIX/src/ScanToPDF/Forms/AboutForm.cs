/*
 * Builds the about and licence dialog entirely in code, with fixed pixel positions and no designer
 * file. The constructor lays out the controls, fills the licence area through ShowLicence and
 * lists the visible plug-ins. The activate button turns a typed key into a module, validates it
 * against the licence's serial number and adds it to the licence object passed in by the caller.
 * It then writes the licence file and calls ShowLicence again, so the lists show the new
 * activation.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;

namespace ScanToPDF
{
    /// <summary>
    /// About box and licence screen: product and version, the serial number of this machine, the
    /// licence's edition and activations, the loaded plug-ins, and the entry of an activation key.
    /// In maintenance mode (the key activation launcher) it is the only window shown.
    /// </summary>
    public class AboutForm : Form
    {
        /// <summary>
        /// Gives access to the resourcer, the localiser, the error message box and the core that
        /// saves the licence file.
        /// </summary>
        private readonly MainFrame mainFrame;
        private readonly ScanToPDFLicence licence;
        private readonly IScanToPDFPlugInCollection plugIns;
        private readonly bool maintenanceMode;

        private Label productLabel;
        private Label serialLabel;
        private TextBox serialTextBox;
        private Label licenceLabel;
        private ListBox activationsListBox;
        private ListBox plugInsListBox;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label keyLabel;
        private TextBox keyTextBox;
        private Button activateButton;
        private Button closeButton;

        public AboutForm(MainFrame mainFrame, ScanToPDFLicence licence, IScanToPDFPlugInCollection plugIns, bool maintenanceMode)
        {
            this.mainFrame = mainFrame;
            this.licence = licence;
            this.plugIns = plugIns;
            this.maintenanceMode = maintenanceMode;

            Text = mainFrame.Resourcer.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // In maintenance mode this dialog is the only window, so it needs a taskbar button and
            // is centred on the screen rather than on a parent.
            ShowInTaskbar = maintenanceMode;
            StartPosition = maintenanceMode ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
            ClientSize = new Size(480, 430);

            productLabel = new Label();
            productLabel.Location = new Point(12, 12);
            productLabel.Size = new Size(456, 20);
            productLabel.Font = new Font(Font, FontStyle.Bold);
            productLabel.Text = string.Format("{0} {1}", mainFrame.Resourcer.ProductName, Assembly.GetExecutingAssembly().GetName().Version);

            serialLabel = new Label();
            serialLabel.Location = new Point(12, 40);
            serialLabel.Size = new Size(100, 20);
            serialLabel.Text = "Serial number:";

            serialTextBox = new TextBox();
            serialTextBox.Location = new Point(112, 38);
            serialTextBox.Size = new Size(356, 20);
            serialTextBox.ReadOnly = true;

            licenceLabel = new Label();
            licenceLabel.Location = new Point(12, 66);
            licenceLabel.Size = new Size(456, 20);

            activationsListBox = new ListBox();
            activationsListBox.Location = new Point(12, 90);
            activationsListBox.Size = new Size(456, 95);

            plugInsListBox = new ListBox();
            plugInsListBox.Location = new Point(12, 192);
            plugInsListBox.Size = new Size(456, 95);

            nameLabel = new Label();
            nameLabel.Location = new Point(12, 300);
            nameLabel.Size = new Size(100, 20);
            nameLabel.Text = "Name:";

            nameTextBox = new TextBox();
            nameTextBox.Location = new Point(112, 298);
            nameTextBox.Size = new Size(356, 20);

            keyLabel = new Label();
            keyLabel.Location = new Point(12, 328);
            keyLabel.Size = new Size(100, 20);
            keyLabel.Text = "Activation key:";

            keyTextBox = new TextBox();
            keyTextBox.Location = new Point(112, 326);
            keyTextBox.Size = new Size(356, 20);

            activateButton = new Button();
            activateButton.Location = new Point(112, 356);
            activateButton.Size = new Size(100, 24);
            activateButton.Text = "Activate";
            activateButton.Click += new EventHandler(activateButton_Click);

            closeButton = new Button();
            closeButton.Location = new Point(393, 396);
            closeButton.Text = "OK";
            // When the form is shown modally, this DialogResult closes it without any click
            // handler.
            closeButton.DialogResult = DialogResult.OK;

            Controls.AddRange(new Control[] { productLabel, serialLabel, serialTextBox, licenceLabel, activationsListBox,
                plugInsListBox, nameLabel, nameTextBox, keyLabel, keyTextBox, activateButton, closeButton });
            // Close is both the accept and the cancel button, so Enter, even while typing in the
            // key box, closes the dialog rather than activating the key.
            AcceptButton = closeButton;
            CancelButton = closeButton;

            // Must run after the controls above are created, because it writes into them.
            ShowLicence();
            if (plugIns != null)
            {
                // Each value is cast to ScanToPDFPlugIn by the foreach, so the collection must
                // hold only that type.
                foreach (ScanToPDFPlugIn plugIn in plugIns.Values)
                {
                    if (plugIn.Visible)
                    {
                        plugInsListBox.Items.Add(string.Format("{0}  ({1})", plugIn.Name, plugIn.AssemblyPath));
                    }
                }
            }
        }

        private void ShowLicence()
        {
            // Cleared before the null check, so with no licence the list is empty and the serial
            // number and licence text stay blank.
            activationsListBox.Items.Clear();
            if (licence == null)
            {
                return;
            }
            serialTextBox.Text = licence.SerialNo;
            string state = licence.Edition.ToString();
            if (licence.Edition == ScanToPDFEdition.Demo)
            {
                // A demo shows its days left, for example "Demo (12)"; this can be negative once
                // the key has expired.
                state += string.Format(" ({0})", licence.DaysRemaining);
            }
            licenceLabel.Text = string.Format("{0}  {1}", licence.LicenceeName, state);
            foreach (ScanToPDFModule module in licence.DisplayActivationModules)
            {
                activationsListBox.Items.Add(string.Format("{0}  {1}", module.LicenseeName, module.ModuleActivation));
            }
        }

        /// <summary>
        /// A typed key becomes a module of the licence if it is valid for this serial number; an
        /// invalid key is refused with the invalid-licence message and not kept. An accepted key is
        /// saved in the licence file.
        /// </summary>
        private void activateButton_Click(object sender, EventArgs e)
        {
            string key = keyTextBox.Text.Trim();
            // An empty key, or one the licence already holds, is ignored without any message.
            if (licence == null || key.Length == 0 || licence.ContainsKey(key))
            {
                return;
            }
            // The module is built with the licence's own serial number, so IsValidKey accepts only
            // a key issued for this serial number that has not expired.
            var module = new ScanToPDFModule(licence, licence.SerialNo, nameTextBox.Text.Trim(), key, licence.TodaysDateSymb);
            if (!module.IsValidKey)
            {
                mainFrame.MessageBoxError(this, mainFrame.Localiser.ResourceString("Licence.Invalid.Warning.Text"));
                return;
            }
            licence.Add(key, module);
            licence.Consolidate();

            string msg;
            var core = mainFrame.ScanToPDFCore;
            // The local path is tried only when saving to the global path fails. If both fail, msg
            // holds the error from the local attempt only.
            if (!core.SaveLicenceData(core.GlobalLicenceFilePath, out msg) &&
                !core.SaveLicenceData(core.LocalLicenceFilePath, out msg))
            {
                mainFrame.MessageBoxError(this, msg);
            }
            // Runs even when both saves failed; the accepted module then stays in the in-memory
            // licence and is shown, although it is not on disk.
            keyTextBox.Text = string.Empty;
            ShowLicence();
        }
    }
}
